using UnityEngine;

/// <summary>
/// For voice controls where the arg after a prefix is an unknown word
/// </summary>
public abstract class PlayerVoiceArgAction : ScriptableObject
{
    /// <summary>
    /// Returns true when it has built its own interaction; false lets the argument fall through to
    /// normal object phrase matching.
    /// </summary>
    public abstract bool useCustomInteraction(string arg, PlayerVoiceController controller, out Scenario.ActionResponsePair interaction);
}

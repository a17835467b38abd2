/*
 * Turns a spoken argument that is not a known object name into a read-text interaction built at
 * runtime. It creates a new ReadText action with one expression, whose words come from splitting
 * the argument, and pairs it with a fixed response. Each asset created here is registered on the
 * pair with addCleanupObj.
 */
using UnityEngine;

[CreateAssetMenu]
public class PlayerVoiceArgActionReadThisNotUnderstand : PlayerVoiceArgAction
{

    public InteractionResponse response;
    public CharacterActionPackage actionPackage;
    public char[] splitChars = new char[0];
    
    public override bool useCustomInteraction(string arg, PlayerVoiceController controller, out Scenario.ActionResponsePair interaction)
    {
        interaction = new Scenario.ActionResponsePair();
        // If the whole argument matches an object name, false is returned so the caller handles it
        // as an ordinary object phrase.
        if (PlayerVoiceController.findObject(arg, controller.gameHandler.getCurrentScenario().responseList) >= 0)
        {
            return false;
        }
        interaction.response = response;
        interaction.action = CreateInstance<InteractionAction>();
        interaction.action.actionType = InteractionAction.ActionType.ReadText;
        InteractionAction.Expression expr = new InteractionAction.Expression();
        expr.characterActionPackage = actionPackage;
        // An empty splitChars array splits on whitespace, so "12 34" gives two words.
        string[] split = arg.Split(splitChars);
        expr.readMessage = new AlienLanguageWord[split.Length];
        for (int i = 0; i < split.Length; ++i)
        {
            AlienLanguageWord word = CreateInstance<AlienLanguageWord>();
            word.message = split[i].Trim();
            expr.readMessage[i] = word;
            interaction.addCleanupObj(word);
        }
        interaction.action.expressions = new InteractionAction.Expression[1];
        interaction.action.expressions[0] = expr;
        interaction.addCleanupObj(interaction.action);
        return true;
    }
}

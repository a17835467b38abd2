/*
 * Data asset giving a character action's mood, animation trigger and lock time.
 */
using UnityEngine;

[CreateAssetMenu]
public class CharacterActionPackage : ScriptableObject {

    public ActionCharacter.Mood mood;
    public string animationTrigger = string.Empty;
    public float actionLockDuration = 0;

}

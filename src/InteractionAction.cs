using UnityEngine;

[CreateAssetMenu]
public class InteractionAction : ScriptableObject
{

    public enum ActionType
    {
        ShowObject,
        PlayAudio,
        ReadText,
        Cheats
    }

    public ActionType actionType;

    public string actionName;
    public Sprite displayImage;

    [System.Serializable]
    public struct Expression
    {
        public CharacterActionPackage characterActionPackage;
        public AlienLanguageWord[] readMessage;
        /// <summary>
        /// Appended after a single space to the subtitle of the spoken message.
        /// </summary>
        public string subtitleSuffix; // letters shown after a character's message has been read out to the user
    }

    public Expression[] expressions = new Expression[0];
}

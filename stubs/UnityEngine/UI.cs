// A plain stand-in for the Unity engine's UI: nothing is drawn; a new text or colour is printed.
namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        Color value = new Color(1, 1, 1, 1);

        public Color color
        {
            get => value;
            set
            {
                this.value = value;
                Player.print(gameObject.name + " colour " + value);
            }
        }
    }

    public class Text : Graphic
    {
        string value = string.Empty;

        /// <summary>A new text is printed while its object is shown.</summary>
        public string text
        {
            get => value;
            set
            {
                this.value = value;
                if (gameObject.activeSelf) { Player.print(gameObject.name + ": " + value.Replace("\n", " / ")); }
            }
        }
    }

    public class Image : Graphic
    {
        public Sprite overrideSprite { get; set; }
    }

    public class InputField : MonoBehaviour
    {
        public delegate char OnValidateInput(string text, int charIndex, char addedChar);

        public OnValidateInput onValidateInput;
        public string text { get; set; } = string.Empty;

        /// <summary>Types one character at the end; it is dropped when validation returns '\0'.</summary>
        public void Type(char addedChar)
        {
            if (onValidateInput != null) { addedChar = onValidateInput(text, text.Length, addedChar); }
            if (addedChar != '\0') { text += addedChar; }
        }
    }
}

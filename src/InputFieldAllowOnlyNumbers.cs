/*
 * Limits an InputField to digits and, when allowSpace is set, to single spaces between them.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(InputField))]
public class InputFieldAllowOnlyNumbers : MonoBehaviour
{
    public bool allowSpace = false;

    InputField field;

    void Awake()
    {
        field = GetComponent<InputField>();
        field.onValidateInput = onValidateInput;
    }

    char onValidateInput(string text, int charIndex, char addedChar)
    {
        if (char.IsNumber(addedChar))
        {
            return addedChar;
        }
        else if (allowSpace && addedChar == ' ' && charIndex > 0 && text[charIndex - 1] != ' ')
        {
            return addedChar;
        }
        // Returning the null character makes the field drop the typed character. A space after
        // "12" is kept, but a leading or doubled space is dropped.
        return '\0';
    }
}

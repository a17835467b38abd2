/*
 * Asset holding one word of message text, with static helpers that join an array of words using
 * single spaces.
 */
using UnityEngine;

[CreateAssetMenu]
public class AlienLanguageWord : ScriptableObject
{

    public string message = string.Empty;

    public static string getMessage(AlienLanguageWord[] words)
    {
        string str = string.Empty;
        for (int i = 0; i < words.Length; ++i)
        {
            str += words[i].message + " ";
        }
        if (str.Length > 0)
        {
            // Drops the trailing space, so "12" and "3" give "12 3"; an empty array gives an empty
            // string.
            str = str.Substring(0, str.Length - 1);
        }
        return str;
    }
    
    public static string getNonTranslatedMessage(AlienLanguageWord[] words)
    {
        string str = string.Empty;
        for (int i = 0; i < words.Length; ++i)
        {
            // Uses each asset's name instead of its message.
            str += words[i].name + " ";
        }
        if (str.Length > 0)
        {
            str = str.Substring(0, str.Length - 1);
        }
        return str;
    }
}

/*
 * Builds the argument from an input field's current text, applying each synonym replacement in
 * array order before wrapping the result in prefix and suffix.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class VoiceActionArgumentUIText : VoiceActionArgumentFetcher
{
	public InputField text;
	public string prefix = string.Empty;
	public string suffix = string.Empty;
	
	public PlayerVoiceController.Synonym [] synonyms = new PlayerVoiceController.Synonym[] {};

	public override string fetchArgument()
	{
		string processedText = text.text;
		for( int i = 0; i < synonyms.Length; i++ )
		{
			// Replacements chain, so a later synonym sees the output of earlier ones, and each
			// replaces every occurrence, including inside longer words.
			processedText = processedText.Replace( synonyms[ i ].word, synonyms[ i ].replacement );
		}
		return prefix + processedText + suffix;
	}
}

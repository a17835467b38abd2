/*
 * Tests single scripts on bare game objects without a Host: the number field's input rule, joining
 * alien words, the text-field argument, and finding objects and interactions by name. xUnit builds
 * a new instance for each test, so the constructor calls Player.Reset before every one. The
 * assembly attribute stops test classes, GameTests included, from running in parallel, since
 * Player's log is static.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Rules of the scripts that need no scene.
public class RuleTests
{
    public RuleTests()
    {
        Player.Reset();
    }

    /// <summary>
    /// Types one character at a time through InputField.Type, so each one passes onValidateInput;
    /// setting text directly would skip the rule.
    /// </summary>
    static void typeInto(InputField field, string text)
    {
        foreach (char c in text) { field.Type(c); }
    }

    /// <summary>
    /// Builds an action asset with only its type and name set.
    /// </summary>
    static InteractionAction action(InteractionAction.ActionType type, string name)
    {
        InteractionAction a = ScriptableObject.CreateInstance<InteractionAction>();
        a.actionType = type;
        a.actionName = name;
        return a;
    }

    [Fact]
    public void NumberFieldTakesDigitsAndSingleSpacesOnly()
    {
        InputField field = new GameObject("Field").AddComponent<InputField>();
        InputFieldAllowOnlyNumbers rule = field.gameObject.AddComponent<InputFieldAllowOnlyNumbers>();
        rule.allowSpace = true;
        // Steps the engine once, so the rule is active before any typing.
        Player.Step(0.05f);

        // The leading space and the letter are dropped, the double space becomes one, and the
        // trailing space stays: "12 3 ".
        typeInto(field, " 1a2  3 ");
        Assert.Equal("12 3 ", field.text);

        rule.allowSpace = false;
        field.text = string.Empty;
        typeInto(field, "4 5");
        Assert.Equal("45", field.text);
    }

    [Fact]
    public void WordsJoinWithSingleSpaces()
    {
        AlienLanguageWord[] words = { Scene.word("apple", "12"), Scene.word("pie", "3") };
        // Messages join the numbers and untranslated messages join the names, each with single
        // spaces; an empty array gives an empty string.
        Assert.Equal("12 3", AlienLanguageWord.getMessage(words));
        Assert.Equal("apple pie", AlienLanguageWord.getNonTranslatedMessage(words));
        Assert.Equal(string.Empty, AlienLanguageWord.getMessage(new AlienLanguageWord[0]));
        Assert.Equal(string.Empty, AlienLanguageWord.getNonTranslatedMessage(new AlienLanguageWord[0]));
    }

    [Fact]
    public void FieldArgumentAppliesSynonymsInOrderThenPrefixAndSuffix()
    {
        GameObject go = new GameObject("Field");
        VoiceActionArgumentUIText argument = go.AddComponent<VoiceActionArgumentUIText>();
        argument.text = go.AddComponent<InputField>();
        argument.text.text = "1 2";
        // Synonyms run in order over the whole text: "1 2" becomes "2 2" and then "3 3"; prefix
        // and suffix are added afterwards, so the 1 in the prefix is left as it is.
        argument.synonyms = new[]
        {
            new PlayerVoiceController.Synonym { word = "1", replacement = "2" },
            new PlayerVoiceController.Synonym { word = "2", replacement = "3" },
        };
        argument.prefix = "1:";
        argument.suffix = "!";
        Assert.Equal("1:3 3!", argument.fetchArgument());
    }

    [Fact]
    public void FindObjectIgnoresCaseAndTakesTheFirstMatch()
    {
        Scenario.ActionResponsePair[] objects =
        {
            new Scenario.ActionResponsePair { action = action(InteractionAction.ActionType.PlayAudio, "music") },
            new Scenario.ActionResponsePair { action = action(InteractionAction.ActionType.ShowObject, "Apple") },
            new Scenario.ActionResponsePair { action = action(InteractionAction.ActionType.ReadText, "apple") },
        };
        // Case is ignored and the action type does not matter: "Apple" at index 1 wins over
        // "apple" at 2, and a missing name gives -1.
        Assert.Equal(1, PlayerVoiceController.findObject("APPLE", objects));
        Assert.Equal(-1, PlayerVoiceController.findObject("pear", objects));
    }

    [Fact]
    public void FindInteractionNeedsTypeAndNameElseFallback()
    {
        Scenario scenario = new GameObject("Scenario").AddComponent<Scenario>();
        InteractionAction apple = action(InteractionAction.ActionType.ShowObject, "apple");
        InteractionAction puzzled = action(InteractionAction.ActionType.ShowObject, "?");
        scenario.fallbackInteraction = new Scenario.ActionResponsePair { action = puzzled };
        // With no response list the fallback is returned; afterwards a match needs both the type
        // and the name.
        Assert.Same(puzzled, scenario.findInteraction(InteractionAction.ActionType.ShowObject, "apple").action);

        scenario.responseList = new[] { new Scenario.ActionResponsePair { action = apple } };
        Assert.Same(apple, scenario.findInteraction(InteractionAction.ActionType.ShowObject, "apple").action);
        Assert.Same(puzzled, scenario.findInteraction(InteractionAction.ActionType.PlayAudio, "apple").action);
        Assert.Same(puzzled, scenario.findInteraction(InteractionAction.ActionType.ShowObject, "pear").action);
    }
}

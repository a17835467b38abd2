/*
 * Turns push-to-talk speech into game interactions. Holding any mic key starts a dictation
 * recognizer, and each final result is lowercased, rewritten by the synonym list and then parsed.
 * Parsing first tries an argument phrase, which yields either a ready interaction or a rewritten
 * prefix-plus-argument phrase, and then an object phrase made of a prefix and exactly one object
 * name. A parsed interaction goes to GameHandler.performInteraction, and the text fader shows the
 * phrase in the success, blocked or failed colour. The mic and dictation flags on GameHandler
 * decide when the recognizer stops.
 */
using UnityEngine;
using UnityEngine.Windows.Speech;
using UnityEngine.UI;

public class PlayerVoiceController : MonoBehaviour
{

#region VoiceActionTypes
    [System.Serializable]
    public class VoiceArgumentAction
    {
        /// <summary>
        /// Whole phrases that trigger this action; the entire spoken phrase must equal one of them,
        /// ignoring case.
        /// </summary>
        public string[] phrases = new string[0];
        public VoiceActionArgumentFetcher argument;
        public PlayerVoiceArgAction optionalArgEvaluator;
        /// <summary>
        /// Joined with a space in front of the fetched argument when no evaluator takes over, so
        /// "read" and "12" give "read 12".
        /// </summary>
        public string prefix = string.Empty;
    }

    [System.Serializable]
    public class VoiceObjectAction
    {
        public InteractionAction.ActionType actionType;
        /// <summary>
        /// Words that must come before the object name for objects of this actionType.
        /// </summary>
        public string[] prefixes = new string[0];
    }
#endregion

    public VoiceArgumentAction[] voiceArgumentActions = new VoiceArgumentAction[0];
    public VoiceObjectAction[] voiceObjectActions = new VoiceObjectAction[0];

    public GameHandler gameHandler;
    public TextFader textFader;

    public PlayRandomAudioClip micActiveAudioClips;
    public PlayRandomAudioClip micDeactiveAudioClips;

    /// <summary>
    /// Created only when speech recognition is supported; otherwise it stays null, which turns off
    /// Update's mic handling.
    /// </summary>
    private DictationRecognizer recognizer;

    public Color textFadeSuccessColor = Color.green;
    public Color textFadeBlockedColor = Color.yellow;
    public Color textFadeFailedColor = Color.red;

#region Cheats
    [System.Serializable]
    public struct Synonym
    {
        public string word;
        public string replacement;
    }
    /// <summary>
    /// Applied to each result in array order before parsing.
    /// </summary>
    public Synonym[] synonyms = new Synonym[0];

    public InteractionAction creditsAction;
    public InteractionAction cheatsAction;
    public Text cheatsText;
    public string cheatsOnText = string.Empty;
    public string cheatsOffText = string.Empty;
#endregion

    /// <summary>
    /// Any of these keys works as the push-to-talk key.
    /// </summary>
    public KeyCode[] micKeys = new KeyCode[0];

    public GameObject speechRecNotWorking;

    void Awake()
    {
        if (PhraseRecognitionSystem.isSupported)
        {
            recognizer = new DictationRecognizer(ConfidenceLevel.Low);
            // The long timeouts stop the recognizer from ending on silence while the key is held.
            recognizer.InitialSilenceTimeoutSeconds = 10000f;
            recognizer.AutoSilenceTimeoutSeconds = 10000f;
            recognizer.DictationHypothesis += dictationHypothesis;
            recognizer.DictationResult += dictationResult;
            speechRecNotWorking.SetActive(false);
        }
        else
        {
            speechRecNotWorking.SetActive(true);
        }
        // Needs gameHandler and its current scenario to be set already.
        updateCheatText();
    }

    void Update()
    {
        bool startKeyDown = false, startKeyUp = false;
        for (int i = 0; i < micKeys.Length; ++i)
        {
            startKeyDown |= Input.GetKeyDown(micKeys[i]);
        }
        for (int i = 0; i < micKeys.Length; ++i)
        {
            startKeyUp |= Input.GetKeyUp(micKeys[i]);
        }
        if (recognizer != null)
        {
            // The micIsHeld check means a second key press while one key is down does nothing.
            if (startKeyDown && !gameHandler.micIsHeld)
            {
                gameHandler.micIsHeld = true;
                recognizer.Start();
                if (micActiveAudioClips)
                {
                    micActiveAudioClips.playRandomClip();
                }
            }
            else if (startKeyUp && gameHandler.micIsHeld)
            {
                gameHandler.micIsHeld = false;
                if (!gameHandler.dictationInProgress) // wait until user is finished speaking before closing
                {
                    recognizer.Stop();
                }
                if (micDeactiveAudioClips)
                {
                    micDeactiveAudioClips.playRandomClip();
                }
            }
        }
    }

    void dictationResult(string text, ConfidenceLevel confidence)
    {
        text = text.ToLower();
        for (int i = 0; i < synonyms.Length; ++i)
        {
            // This is plain substring replacement, so each later synonym works on the output of
            // the earlier ones.
            text = text.Replace(synonyms[i].word, synonyms[i].replacement);
        }

        Scenario.ActionResponsePair action;
        PhraseResult result = handlePhrase(text, out action);

        if (result == PhraseResult.Success)
        {
            print("Action success: " + text + ", " + action.action.name);
            bool success = gameHandler.performInteraction(action);
            if (success)
            {
                // Custom handling runs only after GameHandler has accepted the interaction.
                handleCustomActions(action);
                if (textFader != null)
                {
                    textFader.show(text, textFadeSuccessColor);
                }
            }
            else
            {
                // A refused interaction is dropped by calling cleanup on the pair, which may hold
                // objects registered by an argument evaluator.
                action.cleanup();
                if (textFader != null)
                {
                    textFader.show(text, textFadeBlockedColor);
                }
            }
        }
        else
        {
            print("Action error: " + result.ToString() + ", " + text);
            if (textFader != null)
            {
                textFader.show(text, textFadeFailedColor);
            }
        }

        gameHandler.dictationInProgress = false;
        // Completes the stop that Update put off when the key was released in the middle of
        // speech.
        if (!gameHandler.micIsHeld)
        {
            recognizer.Stop();
        }
    }

    void dictationHypothesis(string text)
    {
        // Marks speech as underway, so releasing the key delays the stop and the camera stays away
        // from the desk.
        gameHandler.dictationInProgress = true;
    }

    void handleCustomActions(Scenario.ActionResponsePair interaction)
    {
        if (interaction.action == cheatsAction)
        {
            // Toggles between Hide and ShowAlways; any mode other than Hide, including ShowOnce,
            // goes to Hide.
            gameHandler.getCurrentScenario().translationDisplayMode = gameHandler.getCurrentScenario().translationDisplayMode == Scenario.TranslationDisplayMode.Hide ? Scenario.TranslationDisplayMode.ShowAlways : Scenario.TranslationDisplayMode.Hide;
            updateCheatText();
        }
        if (interaction.action == creditsAction)
        {
            // Credits show translations once, and only when they are hidden.
            if (gameHandler.getCurrentScenario().translationDisplayMode == Scenario.TranslationDisplayMode.Hide)
            {
                gameHandler.getCurrentScenario().translationDisplayMode = Scenario.TranslationDisplayMode.ShowOnce;
            }
        }
    }
    
    void updateCheatText()
    {
        if (cheatsText != null)
        {
            cheatsText.text = gameHandler.getCurrentScenario().translationDisplayMode != Scenario.TranslationDisplayMode.Hide ? cheatsOnText : cheatsOffText;
        }
    }

    void OnDestroy()
    {
        if (recognizer != null)
        {
            recognizer.Stop();
            recognizer.Dispose();
        }
    }

    /// <summary>
    /// Outcome of parsing a phrase; only Success comes with an interaction.
    /// </summary>
    public enum PhraseResult
    {
        Success,
        ErrorMultipleObjects,
        ErrorNoObjects,
        ErrorNoPrefix,
        Error
    }

    /// <summary>
    /// SuccessNewPhrase passes a rewritten phrase on to object parsing, while SuccessNewInteraction
    /// is final.
    /// </summary>
    enum ArgPhraseResult
    {
        SuccessNewPhrase,
        SuccessNewInteraction,
        Failure
    }

    PhraseResult handlePhrase(string phrase, out Scenario.ActionResponsePair interaction)
    {
        string newPhrase;
        ArgPhraseResult argRes = handleArgumentPhrase(phrase, out newPhrase, out interaction);
        if (argRes == ArgPhraseResult.SuccessNewInteraction)
        {
            return PhraseResult.Success;
        }
        else if (argRes == ArgPhraseResult.Failure)
        {
            // With no argument match, the original phrase goes to object parsing; otherwise the
            // rewritten phrase is used.
            newPhrase = phrase;
        }
        return handleObjectPhrase(newPhrase, out interaction);
    }

    ArgPhraseResult handleArgumentPhrase(string phrase, out string newPhrase, out Scenario.ActionResponsePair interaction)
    {
        newPhrase = string.Empty;
        interaction = new Scenario.ActionResponsePair() { action = null, response = null };
        phrase = phrase.ToLower().Trim();
        for (int i = 0; i < voiceArgumentActions.Length; ++i)
        {
            VoiceArgumentAction action = voiceArgumentActions[i];
            for (int j = 0; j < action.phrases.Length; ++j)
            {
                // The first configured phrase that matches wins.
                if (action.phrases[j].ToLower() == phrase.ToLower())
                {
                    string arg = action.argument.fetchArgument().Trim();
                    // An empty argument skips this phrase, and the search continues with the
                    // remaining phrases.
                    if (arg.Length > 0)
                    {
                        if (action.optionalArgEvaluator != null)
                        {
                            // When the evaluator declines, the prefix rewrite below still applies.
                            if (action.optionalArgEvaluator.useCustomInteraction(arg, this, out interaction))
                            {
                                return ArgPhraseResult.SuccessNewInteraction;
                            }
                        }
                        newPhrase = action.prefix + " " + arg;
                        return ArgPhraseResult.SuccessNewPhrase;
                    }
                }
            }
        }
        return ArgPhraseResult.Failure;
    }

    PhraseResult handleObjectPhrase(string phrase, out Scenario.ActionResponsePair interaction)
    {
        string[] words = phrase.Split(new char[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries); // remove whitespace
        Scenario.ActionResponsePair[] objects = gameHandler.getCurrentScenario().responseList;
        interaction = new Scenario.ActionResponsePair() { action = null, response = null };

        int[] wordIndex = new int[words.Length];
        int found = 0;
        int argBeginIndex = -1;
        for (int i = 0; i < words.Length; ++i)
        {
            wordIndex[i] = findObject(words[i], objects);
            if (wordIndex[i] >= 0)
            {
                ++found;
                // argBeginIndex holds the first word that names an object.
                if (argBeginIndex < 0)
                {
                    argBeginIndex = i;
                }
            }
        }

        if (found <= 0)
        {
            return PhraseResult.ErrorNoObjects;
        }

        // Matching words are counted, so naming the same object twice also gives this error.
        if (found > 1)
        {
            return PhraseResult.ErrorMultipleObjects;
        }

        string prefix = string.Empty;
        // Only the words before the object name form the prefix, and words after it are ignored.
        // "pick up key" gives the prefix "pick up", while "key" on its own gives ErrorNoPrefix.
        for (int i = 0; i < argBeginIndex; ++i)
        {
            if (i > 0) { prefix += " "; }
            prefix += words[i];
        }
        prefix = prefix.Trim().ToLower();
        if (prefix.Length == 0)
        {
            return PhraseResult.ErrorNoPrefix;
        }

        Scenario.ActionResponsePair action = objects[wordIndex[argBeginIndex]];
        for (int i = 0; i < voiceObjectActions.Length; ++i)
        {
            VoiceObjectAction voiceAction = voiceObjectActions[i];
            // Prefixes count only for the object's own action type, so "read" can be accepted for
            // ReadText objects and refused for ShowObject ones.
            if (voiceAction.actionType != action.action.actionType)
            {
                continue;
            }
            for (int j = 0; j < voiceAction.prefixes.Length; ++j)
            {
                if (voiceAction.prefixes[j].ToLower() == prefix)
                {
                    interaction = action;
                    return PhraseResult.Success;
                }
            }
        }
        // An object and a prefix were found, but no prefix list of the matching type contains that
        // prefix.
        return PhraseResult.Error;
    }

    public static int findObject(string word, Scenario.ActionResponsePair[] objects)
    {
        word = word.ToLower();
        for (int i = 0; i < objects.Length; ++i)
        {
            // Exact comparison ignoring case; the first object with that name wins.
            string objName = objects[i].action.actionName.ToLower();
            if (objName == word)
            {
                return i;
            }
        }
        return -1;
    }

    public void printText(string text)
    {
        print(text);
    }
}

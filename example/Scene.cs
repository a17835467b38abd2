// The scene, built in code the way the scene file would hold it: every object with its fields set
// before the first frame. Poses, delays and words are example values.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Mood = ActionCharacter.Mood;
using Type = InteractionAction.ActionType;

public sealed class Scene
{
    /// <summary>
    /// KeyCode here has only Space; this key is also the single entry of voice.micKeys, which
    /// Host.say holds down while words are heard.
    /// </summary>
    public const KeyCode micKey = KeyCode.Space;

    public readonly Camera camera;
    public readonly CameraFocus cameraFocus;
    public readonly GameHandler game;
    public readonly Scenario scenario;
    public readonly PlayerVoiceController voice;
    public readonly InputField numberField;
    public readonly ActionPreviewHandler previewHandler;
    /// <summary>
    /// Kept so previews() can leave it out, since the prefab is itself a live ActionPreview that
    /// FindObjectsOfType would list first.
    /// </summary>
    public readonly ActionPreview previewPrefab;
    /// <summary>
    /// Points at the same Text as the subtitles' lastSubtitleText, so callers can read the last
    /// subtitle without going through SubtitleSingleton.
    /// </summary>
    public readonly Text alienLog;
    /// <summary>
    /// The same Text given to voice.cheatsText.
    /// </summary>
    public readonly Text cheatsText;

    /// <summary>
    /// Components made here are not woken yet: Player.Step calls Awake on every new component in
    /// the first frame, which the Host constructor runs only after this returns, so every field set
    /// below is in place before any Awake, Start or Update.
    /// </summary>
    public Scene()
    {
        camera = add<Camera>("Camera");
        cameraFocus = camera.gameObject.AddComponent<CameraFocus>();
        // Host.status reports "desk" while the camera is less than half way from this pose to
        // windowPose; the two differ by (0, 0.2, 0.3), so a camera at (0, 1.3, -0.15) gives
        // exactly 0.5, which is not below 0.5 and so reads "window".
        cameraFocus.deskPose = pose("DeskPose", new Vector3(0, 1.2f, -0.3f), new Vector3(35, 0, 0));
        cameraFocus.windowPose = pose("WindowPose", new Vector3(0, 1.4f, 0), Vector3.zero);
        cameraFocus.deskFov = 50;
        cameraFocus.windowFov = 65;
        cameraFocus.transitionCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);
        cameraFocus.transitionSpeed = 2;

        ActionCharacter actor = character("Player", "Idle", new Color(0.5f, 0.8f, 1, 1));
        ActionCharacter subject = character("Alien", "Hover", new Color(0.6f, 1, 0.4f, 1));

        SubtitleSingleton subtitles = add<SubtitleSingleton>("Subtitles");
        subtitles.subtitleTextParent = add<Text>("Subtitle");
        subtitles.subtitleTextChild = add<Text>("SubtitleOutline");
        // Parenting only groups the outline under the subtitle for Instantiate and Destroy;
        // positions stay in world space.
        subtitles.subtitleTextChild.transform.parent = subtitles.subtitleTextParent.transform;
        subtitles.colorGraphic = subtitles.subtitleTextParent;
        // The chained assignment gives the subtitles and the alienLog field one and the same Text.
        subtitles.lastSubtitleText = alienLog = add<Text>("AlienLog");
        subtitles.titles = new[] { "The alien said:", "Heard from the alien:" };

        TextFader fader = add<TextFader>("Feedback");
        fader.canvasGroup = fader.gameObject.AddComponent<CanvasGroup>();
        Text feedbackText = add<Text>("FeedbackText");
        fader.texts = new[] { feedbackText };
        fader.colorGraphics = new Graphic[] { feedbackText };
        fader.showTime = 1.5f;

        // One sprite shared by four actions; the credits action gets null instead.
        Sprite blank = new Sprite { name = "blank" };
        CharacterActionPackage show = package(Mood.Neutral, "Show", 1), play = package(Mood.Neutral, "PlayMusic", 2);
        CharacterActionPackage read = package(Mood.Neutral, "Read", 0), wave = package(Mood.Neutral, "Wave", 0.5f);
        CharacterActionPackage happy = package(Mood.Happy, "Nod", 0.5f), puzzled = package(Mood.Confused, "Shrug", 0.5f);
        // One word asset reused in the apple and music responses, rather than two equal copies.
        AlienLanguageWord yes = word("yes", "31");
        InteractionAction apple, music, cheats, credits;

        scenario = add<Scenario>("Scenario");
        // The apple, music, cheats and credits actions are captured by assignment inside the
        // initializer so that the goals and voice fields below refer to the very same assets.
        scenario.responseList = new[]
        {
            pair(apple = action(Type.ShowObject, "apple", blank, say(show, word("apple", "12"))), say(happy, yes)),
            pair(music = action(Type.PlayAudio, "music", blank, say(play, word("music", "345"))), say(happy, word("joy", "52")), say(happy, yes)),
            pair(action(Type.ReadText, "42", blank, say(read, word("forty-two", "42"))), say(read, word("number", "70"))),
            pair(cheats = action(Type.Cheats, "cheats", blank, say(wave, word("secret", "67"))), say(happy, word("friend", "35"))),
            pair(credits = action(Type.Cheats, "credits", null, say(wave, word("thanks", "80"))), say(happy, word("goodbye", "21"))),
        };
        // The fallback pair has no action, only a response.
        scenario.fallbackInteraction = pair(null, say(puzzled, word("what", "00")));
        // Object equality here is by reference, so the fallback's own response instance is listed;
        // a fresh response with the same words would be a different object.
        scenario.ignoreSubtitleResponses = new[] { scenario.fallbackInteraction.response };
        scenario.goals = new[] { goal(apple, "Apple"), goal(music, "Gramophone") };
        scenario.translationDisplayMode = Scenario.TranslationDisplayMode.Hide;

        previewHandler = add<ActionPreviewHandler>("Previews");
        // Host.status counts a preview as raised once its moveTransform is more than half way from
        // the preview's own position to this pose.
        previewHandler.showPose = pose("PreviewShowPose", new Vector3(0, 1.3f, -0.1f), new Vector3(-60, 0, 0));
        previewPrefab = add<ActionPreview>("Preview");
        previewPrefab.nameLabel = previewPrefab.gameObject.AddComponent<Text>();
        previewPrefab.image = previewPrefab.gameObject.AddComponent<Image>();
        // When the prefab is copied with Instantiate, this reference points into the copied tree
        // and so is redirected to the copy's own preview, not the prefab.
        previewPrefab.gameObject.AddComponent<ActionPreviewHighlight>().preview = previewPrefab;
        // The card is parented under the prefab so Instantiate copies it along and moveTransform
        // in each copy points at that copy's card; left unparented, every copy would move the
        // prefab's card.
        previewPrefab.moveTransform = new GameObject("Card").transform;
        previewPrefab.moveTransform.parent = previewPrefab.transform;
        previewPrefab.transitionCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);
        previewPrefab.transitionSpeed = 3;
        previewPrefab.namePrefix = "[";
        previewPrefab.nameSuffix = "]";
        previewHandler.actionPrefab = previewPrefab;
        previewHandler.actionPrefabAudio = sound("PreviewSound", "Preview");
        // Three points at the same height and depth, spread only along x.
        previewHandler.points = new[] { point(-0.4f), point(0), point(0.4f) };
        previewHandler.actionPreviewRotation = new Vector3(90, 0, 0);
        previewHandler.title = new GameObject("PreviewTitle").transform;
        previewHandler.titleAxis = pose("TitleAxis", new Vector3(-0.8f, 0.8f, 0.2f), new Vector3(0, 90, 0));
        previewHandler.titleAxisOffset = 0.3f;

        game = add<GameHandler>("Game");
        game.currentScenario = scenario;
        game.cameraFocus = cameraFocus;
        game.previewHandler = previewHandler;
        game.actor = actor;
        game.subject = subject;
        game.interactionBeginDelay = 0.3f;
        game.interactionMessageDelay = 0.4f;
        game.interactionResponseDelay = 0.6f;
        game.interactionEndDelay = 0.5f;

        numberField = add<InputField>("NumberField");
        numberField.gameObject.AddComponent<InputFieldAllowOnlyNumbers>().allowSpace = true;
        VoiceActionArgumentUIText fieldArgument = numberField.gameObject.AddComponent<VoiceActionArgumentUIText>();
        fieldArgument.text = numberField;
        fieldArgument.synonyms = new[] { synonym("4 2", "42") };

        // Made as an asset, not a component, so it sits on no game object and the frame loop never
        // calls Awake, Start or Update on it.
        PlayerVoiceArgActionReadThisNotUnderstand readThis = ScriptableObject.CreateInstance<PlayerVoiceArgActionReadThisNotUnderstand>();
        readThis.response = response(say(puzzled, word("not", "06"), word("understood", "77")));
        readThis.actionPackage = read;
        readThis.splitChars = new[] { ' ' };

        voice = add<PlayerVoiceController>("Voice");
        voice.voiceObjectActions = new[]
        {
            prefixes(Type.ShowObject, "show", "show me"), prefixes(Type.PlayAudio, "play"),
            prefixes(Type.ReadText, "read"), prefixes(Type.Cheats, "enable", "roll"),
        };
        // Its arg "music" is the same string given as the music action's name and actionName, and
        // "play" below is one of PlayAudio's prefixes.
        VoiceActionArgumentStatic musicArgument = voice.gameObject.AddComponent<VoiceActionArgumentStatic>();
        musicArgument.arg = "music";
        voice.voiceArgumentActions = new[]
        {
            new PlayerVoiceController.VoiceArgumentAction { phrases = new[] { "read this" }, argument = fieldArgument, optionalArgEvaluator = readThis, prefix = "read" },
            new PlayerVoiceController.VoiceArgumentAction { phrases = new[] { "i want music" }, argument = musicArgument, prefix = "play" },
        };
        voice.synonyms = new[] { synonym("apples", "apple"), synonym("cheat codes", "cheats") };
        // Host.say reads micKeys[0], so this array needs at least one key; an empty one throws
        // IndexOutOfRangeException, which Host.run catches and answers with the usage line.
        voice.micKeys = new[] { micKey };
        voice.gameHandler = game;
        voice.textFader = fader;
        // Each loads the .wav files under Resources/MicOn or Resources/MicOff beside the program;
        // with no such folder the clip array is empty.
        voice.micActiveAudioClips = sound("MicOn", "MicOn");
        voice.micDeactiveAudioClips = sound("MicOff", "MicOff");
        voice.cheatsAction = cheats;
        voice.creditsAction = credits;
        voice.cheatsText = cheatsText = add<Text>("CheatsText");
        voice.cheatsOnText = "Cheats on: translations shown";
        voice.cheatsOffText = "Cheats off";
        voice.speechRecNotWorking = new GameObject("SpeechRecognitionNotWorking");
        voice.speechRecNotWorking.SetActive(false);
    }

    /// <summary>The previews laid on the desk, in order; the prefab is not one of them.</summary>
    public ActionPreview[] previews()
    {
        // FindObjectsOfType skips destroyed objects and keeps creation order, so the index Host's
        // hover and leave take counts laid previews from the first one made.
        List<ActionPreview> laid = new List<ActionPreview>(Object.FindObjectsOfType<ActionPreview>());
        // List.Remove uses Object.Equals, which compares references, so only the prefab itself is
        // dropped.
        laid.Remove(previewPrefab);
        return laid.ToArray();
    }

    /// <summary>
    /// The new game object comes with its Transform; T is added second and stays unwoken until the
    /// next frame.
    /// </summary>
    static T add<T>(string name) where T : Component => new GameObject(name).AddComponent<T>();

    static Transform pose(string name, Vector3 position, Vector3 euler)
    {
        Transform t = new GameObject(name).transform;
        t.position = position;
        t.rotation = Quaternion.Euler(euler);
        return t;
    }

    Transform point(float x) => pose("PreviewPoint", new Vector3(x, 0.8f, 0.2f), Vector3.zero);

    static ActionCharacter character(string name, string defaultAnimation, Color subtitleColor)
    {
        ActionCharacter c = add<ActionCharacter>(name);
        c.audioSource = c.gameObject.AddComponent<AudioSource>();
        c.animator = c.gameObject.AddComponent<Animator>();
        c.languageAssetPath = "AlienLanguage";
        c.defaultMood = Mood.Neutral;
        c.defaultAnimation = defaultAnimation;
        c.subtitleColor = subtitleColor;
        return c;
    }

    static PlayRandomAudioClip sound(string name, string resourcePath)
    {
        PlayRandomAudioClip player = add<PlayRandomAudioClip>(name);
        player.audioSource = player.gameObject.AddComponent<AudioSource>();
        player.audioClips = Resources.LoadAll<AudioClip>(resourcePath);
        return player;
    }

    static CharacterActionPackage package(Mood mood, string animationTrigger, float actionLockDuration)
    {
        CharacterActionPackage p = ScriptableObject.CreateInstance<CharacterActionPackage>();
        p.mood = mood;
        p.animationTrigger = animationTrigger;
        p.actionLockDuration = actionLockDuration;
        return p;
    }

    /// <summary>A word asset is named by its meaning; its message is what is spoken.</summary>
    public static AlienLanguageWord word(string meaning, string message)
    {
        // The asset name holds the meaning and message the spoken string, so logs show the meaning
        // while the message is what gets said.
        AlienLanguageWord w = ScriptableObject.CreateInstance<AlienLanguageWord>();
        w.name = meaning;
        w.message = message;
        return w;
    }

    static InteractionAction.Expression say(CharacterActionPackage package, params AlienLanguageWord[] words)
    {
        // The suffix is set to an empty string rather than left null.
        return new InteractionAction.Expression { characterActionPackage = package, readMessage = words, subtitleSuffix = string.Empty };
    }

    static InteractionResponse response(params InteractionAction.Expression[] expressions)
    {
        // Each call makes a new asset, so two calls with the same expressions yield distinct
        // responses.
        InteractionResponse r = ScriptableObject.CreateInstance<InteractionResponse>();
        r.expressions = expressions;
        return r;
    }

    static InteractionAction action(Type type, string name, Sprite image, InteractionAction.Expression expression)
    {
        InteractionAction a = ScriptableObject.CreateInstance<InteractionAction>();
        // The one name serves as both the asset name and the actionName.
        a.name = name;
        a.actionType = type;
        a.actionName = name;
        a.displayImage = image;
        a.expressions = new[] { expression };
        return a;
    }

    static Scenario.ActionResponsePair pair(InteractionAction action, params InteractionAction.Expression[] answer)
    {
        // A null action is allowed, as in the fallback pair.
        return new Scenario.ActionResponsePair { action = action, response = response(answer) };
    }

    static Scenario.Goal goal(InteractionAction trigger, string spawnName)
    {
        // The spawn object is made at once, so it exists and is active from the first frame.
        return new Scenario.Goal { trigger = trigger, spawnObject = new GameObject(spawnName) };
    }

    static PlayerVoiceController.VoiceObjectAction prefixes(Type type, params string[] prefixes)
    {
        return new PlayerVoiceController.VoiceObjectAction { actionType = type, prefixes = prefixes };
    }

    static PlayerVoiceController.Synonym synonym(string word, string replacement)
    {
        return new PlayerVoiceController.Synonym { word = word, replacement = replacement };
    }
}

using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.Windows.Speech;
using Xunit;
using Mode = Scenario.TranslationDisplayMode;

// The game as the example host builds and plays it, frame by frame on the engine stand-in.
public class GameTests
{
    /// <summary>
    /// xUnit builds a new GameTests instance for each test, so each test gets its own Host and
    /// scene.
    /// </summary>
    readonly Host host = new Host();
    Scene scene => host.scene;

    /// <summary>
    /// Returns the position of the first line containing the text, or -1; comparing two results
    /// tells which line was logged first.
    /// </summary>
    static int index(string text) => Player.log.FindIndex(l => l.Contains(text));
    /// <summary>
    /// Counts the lines containing the text anywhere in them.
    /// </summary>
    static int count(string text) => Player.log.FindAll(l => l.Contains(text)).Count;
    /// <summary>
    /// Graphic.color prints the object name, "colour" and the value, so tests check that this line
    /// ends with the expected colour.
    /// </summary>
    static string feedback() => Player.log.FindLast(l => l.Contains("FeedbackText colour"));

    /// <summary>
    /// Reads the time between the first character and the first ']': for "[2.5] x" the ']' sits at
    /// 4, so Substring(1, 3) gives "2.5"; the invariant culture keeps '.' as the decimal point on
    /// any machine.
    /// </summary>
    static float time(string text)
    {
        string line = Player.log[index(text)];
        return float.Parse(line.Substring(1, line.IndexOf(']') - 1), CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Counts the live objects of type T that match, for example the word objects carrying a given
    /// number.
    /// </summary>
    static int live<T>(Predicate<T> match) where T : UnityEngine.Object => Array.FindAll(UnityEngine.Object.FindObjectsOfType<T>(), match).Length;

    [Fact]
    public void SpokenCommandPlaysActionAndAnswer()
    {
        // An accepted phrase turns the feedback green.
        host.say("show apple");
        Assert.EndsWith(Color.green.ToString(), feedback());
        host.type("7 13");
        host.say("read this");
        // The apple interaction is still playing, so the request is turned away: yellow feedback,
        // no word object for 13, and no clip for 7 afterwards.
        Assert.EndsWith(Color.yellow.ToString(), feedback());
        Assert.Equal(0, live<AlienLanguageWord>(w => w.message == "13"));
        host.wait();
        Assert.True(index("Player animates Show") < index("Player plays 2"));
        Assert.True(index("Player plays 2") < index("Alien plays 3"));
        Assert.Equal(-1, index("Player plays 7"));
        host.say("dance now");
        Assert.EndsWith(Color.red.ToString(), feedback());
    }

    [Fact]
    public void ReadThisReadsTheTypedNumberOrTheActionItNames()
    {
        // The number field drops the 'x', leaving "7 13".
        host.type("7 1x3");
        Assert.Equal("7 13", scene.numberField.text);
        host.say("read this");
        // While it is read out, each number has a live word object.
        Assert.Equal(1, live<AlienLanguageWord>(w => w.message == "13"));
        host.wait();
        Assert.True(index("Subtitle: 7 13") < index("Subtitle: 06 77"));
        Assert.Equal(0, live<AlienLanguageWord>(w => w.message == "7" || w.message == "13"));
        // Reading typed text leaves the number of InteractionAction objects at five.
        Assert.Equal(5, UnityEngine.Object.FindObjectsOfType<InteractionAction>().Length);

        // "4 2" reads as the action named 42, so the success line carries that name.
        host.type("4 2");
        host.say("read this");
        Assert.True(index("Action success: read this, 42") >= 0);
        host.wait();
        // An empty field names nothing, giving ErrorNoObjects.
        host.type(string.Empty);
        host.say("read this");
        Assert.True(index("Action error: ErrorNoObjects, read this") >= 0);
    }

    [Fact]
    public void InteractionPlaysBothSidesWithTheDelaysAndGoalsInOrder()
    {
        host.say("play music");
        // Steps one frame at a time, so the start times are read as soon as the alien's hover
        // animation begins.
        while (index("Alien animates Hover") < 0) { host.runFor(Host.frameTime); }
        float actorStart = time("Player plays 3"), alienStart = time("Alien plays 5");
        // If success is logged at 1.0 s, the actor starts at 1.3, the alien at 1.3 + 2.25 + 0.6 =
        // 4.15, and its next clip at 4.15 + 1.4 + 0.4 = 5.95.
        Assert.Equal(time("Action success: play music") + 0.3f, actorStart, 3);
        Assert.Equal(actorStart + 3 * 0.75f + 0.6f, alienStart, 3);
        Assert.Equal(alienStart + 2 * 0.7f + 0.4f, time("Alien plays 3"), 3);
        // The interaction still blocks new actions 0.4 s later, and no longer does after a further
        // 0.2 s.
        host.runFor(0.4f);
        Assert.False(scene.game.canPerformAction());
        host.runFor(0.2f);
        Assert.True(scene.game.canPerformAction());
        // Playing music first spawns nothing; once the apple has been shown, the apple spawns
        // before the gramophone.
        Assert.Equal(-1, index("spawned Apple"));
        Assert.Equal(-1, index("spawned Gramophone"));

        host.say("show apple");
        host.wait();
        host.say("play music");
        host.wait();
        Assert.True(index("spawned Apple(Clone)") < index("spawned Gramophone(Clone)"));
    }

    [Fact]
    public void SubtitlesQueueAndOnlyTheAliensLinesAreLogged()
    {
        // The second subtitle waits out the first one's one-second duration.
        SubtitleSingleton.Instance.enqueueSubtitle("first", 1, Color.red, false);
        SubtitleSingleton.Instance.enqueueSubtitle("second", 1, Color.red, false);
        host.runFor(2);
        Assert.Equal(time("Subtitle: first") + 1, time("Subtitle: second"), 3);

        host.say("show apple");
        host.wait();
        // The actor's subtitle colour is applied before the alien's.
        Assert.True(index("Subtitle colour " + scene.game.actor.subtitleColor) < index("Subtitle colour " + scene.game.subject.subtitleColor));
        Assert.Contains(scene.alienLog.text, new[] { "The alien said:\n31", "Heard from the alien:\n31" });
        // Pear has no interaction of its own, so the fallback plays: its reply is subtitled, but
        // the alien log is emptied.
        scene.game.performInteraction(scene.scenario.findInteraction(InteractionAction.ActionType.ShowObject, "pear"));
        host.wait();
        Assert.True(index("Subtitle: 00") >= 0);
        Assert.Equal(string.Empty, scene.alienLog.text);

        // ShowAlways appends the translation; ShowOnce shows it a single time and then switches to
        // Hide, so the count goes from 1 to 2 and the third apple adds none.
        scene.scenario.translationDisplayMode = Mode.ShowAlways;
        host.say("show apple");
        host.wait();
        Assert.Equal(1, count("Subtitle: 12 (apple)"));
        scene.scenario.translationDisplayMode = Mode.ShowOnce;
        host.say("show apple");
        host.wait();
        Assert.Equal(Mode.Hide, scene.scenario.translationDisplayMode);
        host.say("show apple");
        host.wait();
        Assert.Equal(2, count("Subtitle: 12 (apple)"));
    }

    [Fact]
    public void CheatsToggleTranslationsAndCreditsShowThemOnce()
    {
        // Cheats switch translations between ShowAlways and Hide and update the cheats label.
        host.say("enable cheat codes");
        host.wait();
        Assert.Equal(Mode.ShowAlways, scene.scenario.translationDisplayMode);
        Assert.Equal(scene.voice.cheatsOnText, scene.cheatsText.text);
        host.say("roll credits");
        host.wait();
        Assert.Equal(Mode.ShowAlways, scene.scenario.translationDisplayMode);
        host.say("enable cheats");
        host.wait();
        Assert.Equal(Mode.Hide, scene.scenario.translationDisplayMode);
        Assert.Equal(scene.voice.cheatsOffText, scene.cheatsText.text);
        // With translations hidden, the credits set ShowOnce straight away and Hide again once
        // they end; under ShowAlways they leave the mode alone.
        host.say("roll credits");
        Assert.Equal(Mode.ShowOnce, scene.scenario.translationDisplayMode);
        host.wait();
        Assert.Equal(Mode.Hide, scene.scenario.translationDisplayMode);
    }

    [Fact]
    public void PreviewsLieOnTheDeskAndRiseOnHover()
    {
        ActionPreview[] previews = scene.previews();
        // Labels are the action names in brackets, in response-list order.
        Assert.Equal(new[] { "[apple]", "[music]", "[42]", "[cheats]" }, Array.ConvertAll(previews, p => p.nameLabel.text));
        // The fourth preview sits on points[2], and the title is offset from it along x by
        // titleAxisOffset.
        Transform last = scene.previewHandler.points[2];
        Assert.Equal(last.position, previews[3].transform.position);
        Assert.Equal(last.position.x + scene.previewHandler.titleAxisOffset, scene.previewHandler.title.position.x, 3);

        // Hovering raises preview 0 and plays the lift sound once; leaving lowers it without
        // another lift sound.
        Assert.Contains("raised: 0,", host.run("hover 0"));
        Assert.Equal(1, count("PreviewSound(Clone) plays lift"));
        Assert.Contains("raised: none,", host.run("leave 0"));
        Assert.Equal(1, count("PreviewSound(Clone) plays lift"));

        // An empty response list hides the title, and the full list shows it again.
        scene.previewHandler.setupActionPreview(new Scenario.ActionResponsePair[0]);
        Assert.False(scene.previewHandler.title.gameObject.activeSelf);
        scene.previewHandler.setupActionPreview(scene.scenario.responseList);
        Assert.True(scene.previewHandler.title.gameObject.activeSelf);
    }

    [Fact]
    public void CameraWatchesTheWindowWhileTheMicIsHeldOrAnActionPlays()
    {
        Assert.Contains("camera: desk (fov 50)", host.status());
        // Holding the mic key turns the camera to the window with a wider field of view.
        Input.Press(Scene.micKey);
        host.runFor(1);
        Assert.Contains("camera: window (fov 65)", host.status());
        // Delivers the phrase to every started recognizer, as if spoken while the key is held.
        DictationRecognizer.Hear("show apple");
        Input.Release(Scene.micKey);
        host.runFor(1);
        // The camera stays on the window while the action plays and returns to the desk once it
        // ends.
        Assert.Contains("camera: window (fov 65)", host.status());
        host.wait();
        Assert.Contains("camera: desk (fov 50)", host.status());
    }

    [Fact]
    public void WithoutSpeechTheNoticeShowsAndTheMicKeyDoesNothing()
    {
        PhraseRecognitionSystem.isSupported = false;
        try
        {
            // The Host is built after support is switched off, so the scene starts with the notice
            // showing.
            Host mute = new Host();
            Assert.True(mute.scene.voice.speechRecNotWorking.activeSelf);
            mute.say("show apple");
            // Without speech, no mic sound plays and no action or error is logged.
            Assert.Equal(-1, index("MicOn plays"));
            Assert.Equal(-1, index("Action"));
            Assert.Contains("camera: desk (fov 50)", mute.status());
        }
        finally
        {
            // Support is restored in finally, so later tests see it even when an assertion fails.
            PhraseRecognitionSystem.isSupported = true;
        }
    }

    [Fact]
    public void PhraseErrorsAreReported()
    {
        // An unknown word gives ErrorNoObjects, two object names give ErrorMultipleObjects, a name
        // with no verb gives ErrorNoPrefix, and a verb that does not fit the object gives Error.
        foreach (string phrase in new[] { "dance now", "show apple music", "apple", "play apple" })
        {
            host.say(phrase);
        }
        Assert.True(index("Action error: ErrorNoObjects, dance now") >= 0);
        Assert.True(index("Action error: ErrorMultipleObjects, show apple music") >= 0);
        Assert.True(index("Action error: ErrorNoPrefix, apple") >= 0);
        Assert.True(index("Action error: Error, play apple") >= 0);
    }

    [Fact]
    public void AlienMessageKeepsDigitsAndFallsBackToTheDefaultMood()
    {
        ActionCharacter actor = scene.game.actor;
        int lines = Player.log.Count;
        // An empty message takes no time and logs nothing, even after a second.
        Assert.Equal(0, actor.sayAlienMessage(ActionCharacter.Mood.Happy, string.Empty, string.Empty, true, false));
        host.runFor(1);
        Assert.Equal(lines, Player.log.Count);

        // The returned value is the time the message takes: a single "1" in Happy takes 0.2 + 0.5
        // s.
        Assert.Equal(0.2f + 0.5f, actor.sayAlienMessage(ActionCharacter.Mood.Happy, "1", string.Empty, true, false), 3);
        // Sad has no clips and 42 is no mood: both use Neutral, whose 0.25 s clips lack an 8.
        float neutral = 0.5f + 0.75f + 0.5f + 0.75f;
        Assert.Equal(neutral, actor.sayAlienMessage(ActionCharacter.Mood.Sad, "8ab1 2", string.Empty, true, false), 3);
        Assert.Equal(neutral, actor.sayAlienMessage((ActionCharacter.Mood)42, "8ab1 2", string.Empty, true, false), 3);
        host.wait();
        // Letters are dropped from the subtitle, so "8ab1 2" shows as "81 2"; the 1 is voiced
        // three times across the three messages.
        Assert.Equal(2, count("Subtitle: 81 2"));
        Assert.Equal(3, count("Player plays 1"));
    }

    [Fact]
    public void RandomClipSkipsWhilePlayingUnlessAllowed()
    {
        PlayRandomAudioClip micOn = scene.voice.micActiveAudioClips;
        // The second call comes while the first clip is still playing, so it is skipped.
        micOn.playRandomClip();
        micOn.playRandomClip();
        Assert.Equal(1, count("MicOn plays"));
        micOn.playIfAlreadyPlaying = true;
        micOn.playRandomClip();
        Assert.Equal(2, count("MicOn plays"));
    }

    [Fact]
    public void FeedbackStaysForItsShowTimeThenFades()
    {
        scene.voice.textFader.show("hello", Color.green);
        CanvasGroup group = scene.voice.textFader.canvasGroup;
        // The text keeps full alpha through its one-second show time, reaches 0.5 a second later
        // and 0 after another.
        host.runFor(1 + Host.frameTime);
        Assert.Equal(1, group.alpha);
        host.runFor(1);
        Assert.Equal(0.5f, group.alpha, 3);
        host.runFor(1);
        Assert.Equal(0, group.alpha);
    }
}

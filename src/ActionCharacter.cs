/*
 * Speaks a character's lines as sequences of per-character audio clips and drives its Animator.
 * Clip sets are loaded once from Resources, with one folder per Mood under languageAssetPath, and
 * are grouped by the first character of each clip name. sayAlienMessage filters the text, picks a
 * clip for each character and adds up the spoken length. It then starts a coroutine that plays the
 * clips with the same pauses and queues a subtitle lasting that length. performAction only fires
 * an animation trigger and returns how long the action holds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ActionCharacter : MonoBehaviour
{

    public AudioSource audioSource;
    public Animator animator;

    /// <summary>
    /// Resources path whose subfolders are named after the Mood values, such as
    /// languageAssetPath/Happy.
    /// </summary>
    public string languageAssetPath = string.Empty;

    public Mood defaultMood;
    /// <summary>
    /// Seconds of silence for a whitespace character or for a character that has no clip.
    /// </summary>
    public float languageBlankPauseLength = 0.5f;
    /// <summary>
    /// Silence added after each clip that plays.
    /// </summary>
    public float languageLetterPauseLength = 0.5f;

    public string defaultAnimation = string.Empty;

    public Color subtitleColor = new Color(1, 1, 1, 1);

    public enum Mood
    {
        Neutral,
        Happy,
        Sad,
        Angry,
        Confused,
        Scared,
        /// <summary>
        /// Count sentinel rather than a mood; it sizes the per-mood table and bounds the mood range
        /// checks.
        /// </summary>
        ENUM_END
    }

    /// <summary>
    /// Per-mood table indexed by (int)Mood; an entry stays null when that mood's folder holds no
    /// clips. It starts empty so setupAlienLanguage can tell that loading has not happened yet.
    /// </summary>
    Dictionary<char, List<AudioClip>>[] alienLanguageLetters = new Dictionary<char, List<AudioClip>>[0];

    /// <summary>
    /// The package's mood is not read here; only the trigger and the lock duration are used.
    /// </summary>
    public float performAction(CharacterActionPackage actions)
    {
        if (actions.animationTrigger.Length > 0)
        {
            playAnimationClip(actions.animationTrigger);
        }
        return actions.actionLockDuration;
    }

    void setupAlienLanguage()
    {
        // Loads at most once, because after the first call the array has ENUM_END entries.
        if (alienLanguageLetters.Length > 0) { return; }
        alienLanguageLetters = new Dictionary<char, List<AudioClip>>[(int)Mood.ENUM_END];
        for (int i = 0; i < (int)Mood.ENUM_END; ++i)
        {
            Mood mood = (Mood)i;
            string moodFolder = mood.ToString();
            alienLanguageLetters[i] = null;
            AudioClip[] clips = Resources.LoadAll<AudioClip>(languageAssetPath + "/" + moodFolder);
            if (clips.Length <= 0)
            {
                continue;
            }
            alienLanguageLetters[i] = new Dictionary<char, List<AudioClip>>();
            for (int j = 0; j < clips.Length; ++j)
            {
                // Clips are keyed by the first character of their asset name, so clips named 1a
                // and 1b both go into the list for '1', and one of them is picked at random each
                // time.
                char clipCharacter = clips[j].name[0];
                List<AudioClip> clipList;
                if (!alienLanguageLetters[i].TryGetValue(clipCharacter, out clipList))
                {
                    clipList = new List<AudioClip>();
                    alienLanguageLetters[i].Add(clipCharacter, clipList);
                }
                clipList.Add(clips[j]);
            }
        }
    }

    public float sayAlienMessage(Mood mood, string message, string subtitleSuffix, bool final, bool rememberSubtitles)
    {
        float len = 0;
        if (message.Length > 0)
        {
            setupAlienLanguage();
            int moodInt = (int)mood;
            // A mood outside the enum range falls back to defaultMood.
            if (moodInt < 0 || moodInt >= (int)Mood.ENUM_END)
            {
                moodInt = (int)defaultMood;
            }
            Dictionary<char, List<AudioClip>> letters = alienLanguageLetters[moodInt];
            // If the mood has no clips, defaultMood is tried instead; if that is null too, nothing
            // plays, no subtitle is queued and 0 is returned.
            if (letters == null && moodInt != (int)defaultMood)
            {
                moodInt = (int)defaultMood;
                letters = alienLanguageLetters[moodInt];
            }
            if (letters != null)
            {
                string filteredMessage = message; // keep only digits and whitespace
                for (int j = 0; j < filteredMessage.Length; ++j)
                {
                    if (!char.IsNumber(filteredMessage[j]) && !char.IsWhiteSpace(filteredMessage[j]))
                    {
                        // j-- makes the loop check the same index again after the removal, so "a1
                        // b" becomes "1 " (a 1 followed by a space).
                        filteredMessage = filteredMessage.Remove(j--, 1);
                    }
                }

                AudioClip[] messageClips = new AudioClip[filteredMessage.Length];
                for (int j = 0; j < filteredMessage.Length; ++j)
                {
                    char character = filteredMessage[j];
                    List<AudioClip> clipList = null;
                    // Null entries mark pauses for the coroutine.
                    if (char.IsWhiteSpace(character) || !letters.TryGetValue(character, out clipList))
                    {
                        messageClips[j] = null;
                        len += languageBlankPauseLength;
                    }
                    else
                    {
                        int clipIndex = Random.Range(0, clipList.Count);
                        messageClips[j] = clipList[clipIndex];
                        // len matches the coroutine's waits exactly; for example, clips of 0.3 s
                        // and 0.4 s with a 0.5 s letter pause give 0.8 + 0.9 = 1.7 s.
                        len += messageClips[j].length + languageLetterPauseLength;
                    }
                }

                StartCoroutine(sayAlienMessageOverTime(messageClips, final));
                if (SubtitleSingleton.Instance != null)
                {
                    // The subtitle shows the filtered text rather than the original message, and
                    // it lasts as long as the audio.
                    SubtitleSingleton.Instance.enqueueSubtitle(filteredMessage + (subtitleSuffix.Length > 0 ? " " + subtitleSuffix : string.Empty), len, subtitleColor, rememberSubtitles);
                }
            }
        }
        return len;
    }

    IEnumerator sayAlienMessageOverTime(AudioClip[] messageClips, bool final)
    {
        for (int i = 0; i < messageClips.Length; ++i)
        {
            if (messageClips[i] == null)
            {
                yield return new WaitForSeconds(languageBlankPauseLength);
            }
            else
            {
                audioSource.PlayOneShot(messageClips[i]);
                yield return new WaitForSeconds(messageClips[i].length + languageLetterPauseLength);
            }
        }
        // When final is set, the character returns to its default animation after the last wait
        // ends.
        if (final) { playDefaultAnimation(); }
    }

    public void playDefaultAnimation()
    {
        playAnimationClip(defaultAnimation);
    }

    void playAnimationClip(string triggerName)
    {
        // Without an Animator, triggers are skipped.
        if (animator != null)
        {
            animator.SetTrigger(triggerName);
        }
    }
}

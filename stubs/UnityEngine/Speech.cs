// A plain stand-in for the Unity engine's speech recognition: no microphone and no speech service;
// the host hands over the words a player would have spoken.
using System;
using System.Collections.Generic;

namespace UnityEngine.Windows.Speech
{
    public enum ConfidenceLevel
    {
        Low
    }

    public static class PhraseRecognitionSystem
    {
        public static bool isSupported { get; set; } = true;
    }

    public sealed class DictationRecognizer
    {
        internal static readonly List<DictationRecognizer> started = new List<DictationRecognizer>();
        readonly ConfidenceLevel confidence;

        public DictationRecognizer(ConfidenceLevel minimumConfidence)
        {
            confidence = minimumConfidence;
        }

        public float InitialSilenceTimeoutSeconds { get; set; }
        public float AutoSilenceTimeoutSeconds { get; set; }

        public event Action<string> DictationHypothesis;
        public event Action<string, ConfidenceLevel> DictationResult;

        public void Start()
        {
            if (!started.Contains(this)) { started.Add(this); }
        }

        public void Stop() => started.Remove(this);

        /// <summary>Lets go of the handlers; a disposed recognizer hears nothing.</summary>
        public void Dispose()
        {
            Stop();
            DictationHypothesis = null;
            DictationResult = null;
        }

        /// <summary>Every started recognizer hears the text: a hypothesis first, then the result.</summary>
        public static void Hear(string text)
        {
            foreach (DictationRecognizer r in started.ToArray())
            {
                r.DictationHypothesis?.Invoke(text);
                r.DictationResult?.Invoke(text, r.confidence);
            }
        }
    }
}

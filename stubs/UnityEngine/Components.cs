// A plain stand-in for the Unity engine: audio, animation, camera, resources, logging and the
// attributes the game's scripts use. No real sound plays; each clip played is printed.
using System;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        public float length { get; internal set; }
    }

    public sealed class AudioSource : Component
    {
        float playingUntil;

        /// <summary>True until the last clip started has had its length.</summary>
        public bool isPlaying => Time.time < playingUntil;

        public void PlayOneShot(AudioClip clip)
        {
            playingUntil = Time.time + clip.length;
            Player.print(gameObject.name + " plays " + clip.name);
        }
    }

    public sealed class Animator : Component
    {
        public void SetTrigger(string name) => Player.print(gameObject.name + " animates " + name);
    }

    public sealed class Camera : Component
    {
        public float fieldOfView { get; set; } = 60;
    }

    public sealed class CanvasGroup : Component
    {
        public float alpha { get; set; } = 1;
    }

    public sealed class Sprite : Object
    {
    }

    public static class Debug
    {
        public static void LogError(object message) => Player.print("error: " + message);
    }

    public static class Resources
    {
        /// <summary>
        /// The .wav files of Resources/&lt;path&gt; beside the program, sorted by name; a missing
        /// folder gives none.
        /// </summary>
        public static T[] LoadAll<T>(string path) where T : Object
        {
            string folder = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            if (!Directory.Exists(folder)) { return new T[0]; }
            string[] files = Directory.GetFiles(folder, "*.wav");
            Array.Sort(files, StringComparer.Ordinal);
            return Array.ConvertAll(files, f => (T)(Object)new AudioClip { name = Path.GetFileNameWithoutExtension(f), length = wavLength(File.ReadAllBytes(f)) });
        }

        // Seconds of sound: the data chunk's size over the byte rate of the fmt chunk.
        static float wavLength(byte[] wav)
        {
            int byteRate = 0, dataSize = 0;
            for (int p = 12; p + 8 <= wav.Length;)
            {
                string id = Encoding.ASCII.GetString(wav, p, 4);
                int size = BitConverter.ToInt32(wav, p + 4);
                if (id == "fmt ") { byteRate = BitConverter.ToInt32(wav, p + 16); }
                if (id == "data") { dataSize = size; }
                p += 8 + size + (size & 1);
            }
            return byteRate > 0 ? dataSize / (float)byteRate : 0;
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class RequireComponentAttribute : Attribute
    {
        public RequireComponentAttribute(Type requiredComponent)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspectorAttribute : Attribute
    {
    }
}

// A plain stand-in for the Unity engine: the player's frame loop, clock, keyboard and coroutines,
// and the one line it prints for each thing a player would see or hear. The host drives it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Windows.Speech;

namespace UnityEngine
{
    public static class Player
    {
        internal static readonly List<Object> objects = new List<Object>();
        static readonly List<Routine> routines = new List<Routine>();
        static int frame;

        /// <summary>Every line printed since the last Reset, stamped with Time.time.</summary>
        public static readonly List<string> log = new List<string>();

        public static bool pending => routines.Count > 0;

        /// <summary>Destroys every object and starts the clock, keys and recognizers afresh.</summary>
        public static void Reset()
        {
            foreach (GameObject go in Object.FindObjectsOfType<GameObject>())
            {
                Object.Destroy(go);
            }
            objects.Clear();
            routines.Clear();
            log.Clear();
            frame = 0;
            Time.time = 0;
            Input.clear();
            DictationRecognizer.started.Clear();
        }

        /// <summary>
        /// One frame: wakes new components, starts and updates those on active objects, resumes due
        /// coroutines, then advances the clock.
        /// </summary>
        public static void Step(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            Input.beginFrame();
            ++frame;
            List<Component> live = new List<Component>(Object.FindObjectsOfType<Component>());
            foreach (Component c in live)
            {
                if (!c.woken) { wake(c); }
            }
            foreach (Component c in live)
            {
                if (c.destroyed || !c.gameObject.active) { continue; }
                if (!c.started)
                {
                    c.started = true;
                    invoke(c, "Start");
                }
                invoke(c, "Update");
            }
            foreach (Routine r in routines.ToArray())
            {
                if (r.owner.destroyed || (r.due() && !r.advance()))
                {
                    routines.Remove(r);
                }
            }
            Time.time += deltaTime;
        }

        internal static void wake(Component c)
        {
            c.woken = true;
            invoke(c, "Awake");
        }

        internal static void invoke(Component c, string methodName)
        {
            for (Type t = c.GetType(); t != null; t = t.BaseType)
            {
                MethodInfo m = t.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (m != null)
                {
                    m.Invoke(c, null);
                    return;
                }
            }
        }

        internal static void startCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Routine r = new Routine { owner = owner, routine = routine };
            if (r.advance()) { routines.Add(r); }
        }

        internal static void print(string line)
        {
            line = "[" + Time.time.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture) + "] " + line;
            log.Add(line);
            Console.WriteLine(line);
        }

        sealed class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator routine;
            int yieldFrame;
            float until;

            // Nothing resumes in the frame it yielded in; a wait ends once its seconds have passed.
            public bool due() => frame > yieldFrame && Time.time + 1e-4f >= until;

            public bool advance()
            {
                if (!routine.MoveNext()) { return false; }
                yieldFrame = frame;
                until = routine.Current is WaitForSeconds w ? Time.time + w.seconds : 0;
                return true;
            }
        }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
    }

    public enum KeyCode
    {
        Space
    }

    /// <summary>A key pressed or released by the host is seen in the next frame only.</summary>
    public static class Input
    {
        static HashSet<KeyCode> down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        static HashSet<KeyCode> nextDown = new HashSet<KeyCode>(), nextUp = new HashSet<KeyCode>();

        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => up.Contains(key);

        public static void Press(KeyCode key) => nextDown.Add(key);
        public static void Release(KeyCode key) => nextUp.Add(key);

        internal static void beginFrame()
        {
            (down, nextDown) = (nextDown, down);
            (up, nextUp) = (nextUp, up);
            nextDown.Clear();
            nextUp.Clear();
        }

        internal static void clear()
        {
            down.Clear();
            up.Clear();
            nextDown.Clear();
            nextUp.Clear();
        }
    }
}

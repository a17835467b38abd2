// The example host: what Unity's player would do. It loads the scene, runs the frames on the
// engine stand-in's clock and turns typed lines into key presses, speech and mouse hovers.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.Windows.Speech;

public sealed class Host
{
    public const float frameTime = 0.05f;
    const string usage = "say <words> | type <text> | hover <n> | leave <n> | wait [seconds]";

    public readonly Scene scene;

    public Host()
    {
        Player.Reset();
        scene = new Scene();
        frame();
    }

    public static void Main()
    {
        Host host = new Host();
        Console.WriteLine(usage);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (Console.IsInputRedirected) { Console.WriteLine("> " + line); }
            Console.WriteLine(host.run(line));
        }
        host.wait();
        Console.WriteLine(host.status());
    }

    /// <summary>Carries out one typed line and returns the status line.</summary>
    public string run(string line)
    {
        string[] words = line.Trim().Split(' ', 2);
        string arg = words.Length > 1 ? words[1].Trim() : string.Empty;
        try
        {
            switch (words[0])
            {
                case "say": say(arg); break;
                case "type": type(arg); break;
                case "hover": mouse(arg, "OnMouseEnter"); break;
                case "leave": mouse(arg, "OnMouseExit"); break;
                case "wait":
                    if (arg.Length > 0) { runFor(float.Parse(arg, CultureInfo.InvariantCulture)); } else { wait(); }
                    break;
                default: return usage;
            }
        }
        catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException)
        {
            return usage;
        }
        return status();
    }

    /// <summary>Holds the first mic key while the words are heard, then lets go.</summary>
    public void say(string words)
    {
        KeyCode micKey = scene.voice.micKeys[0];
        Input.Press(micKey);
        runFor(0.5f);
        DictationRecognizer.Hear(words);
        Input.Release(micKey);
        runFor(0.5f);
    }

    public void type(string text)
    {
        scene.numberField.text = string.Empty;
        foreach (char c in text)
        {
            scene.numberField.Type(c);
        }
    }

    void mouse(string preview, string message)
    {
        scene.previews()[int.Parse(preview, CultureInfo.InvariantCulture)].gameObject.SendMessage(message);
        runFor(0.5f);
    }

    public void runFor(float seconds)
    {
        for (float end = Time.time + seconds - frameTime / 2; Time.time < end;)
        {
            frame();
        }
    }

    /// <summary>Runs until nothing is pending, then a second more so the camera and previews settle.</summary>
    public void wait()
    {
        while (Player.pending && Time.time < 600)
        {
            frame();
        }
        runFor(1);
    }

    static void frame() => Player.Step(frameTime);

    public string status()
    {
        CameraFocus focus = scene.cameraFocus;
        string view = along(scene.camera.transform.position, focus.deskPose.position, focus.windowPose.position) < 0.5f ? "desk" : "window";
        List<string> raised = new List<string>();
        ActionPreview[] previews = scene.previews();
        for (int i = 0; i < previews.Length; ++i)
        {
            if (along(previews[i].moveTransform.position, previews[i].transform.position, scene.previewHandler.showPose.position) > 0.5f)
            {
                raised.Add(i.ToString(CultureInfo.InvariantCulture));
            }
        }
        return string.Format(CultureInfo.InvariantCulture, "-- camera: {0} (fov {1:0}), raised: {2}, field: \"{3}\"",
            view, scene.camera.fieldOfView, raised.Count > 0 ? string.Join(" ", raised) : "none", scene.numberField.text);
    }

    /// <summary>How far a point has gone from one pose towards another: 0 at the first, 1 at the second.</summary>
    public static float along(Vector3 at, Vector3 from, Vector3 to)
    {
        return Vector3.Dot(at - from, to - from) / Vector3.Dot(to - from, to - from);
    }
}

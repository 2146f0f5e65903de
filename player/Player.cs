// The program's start: does the engine's part. It builds the scenes (Scenes.cs), runs the frames,
// turns each typed line into a click and closes the window at the end of input.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;

public static class Player
{
    /// <summary>
    /// Callbacks queued by After, each with the time it falls due. Frame runs and removes them, and
    /// Begin empties the list so callbacks from an earlier run never fire in a new one.
    /// </summary>
    static readonly List<(DateTime at, Action act)> timers = new List<(DateTime, Action)>();

    public static void Main() => Run(Console.In);

    /// <summary>Builds scene 0 and plays the lines of input; their end closes the window.</summary>
    public static void Run(TextReader input)
    {
        // Scene 0 is built before the reader thread starts, so the first line always finds a scene
        // to click in.
        Begin();
        var lines = new BlockingCollection<string>();
        // Input is read on its own thread so a blocking ReadLine never stops the frames.
        // CompleteAdding marks the end of input, and as a background thread it cannot keep the
        // process alive.
        new Thread(() =>
        {
            for (string line; (line = input.ReadLine()) != null;) lines.Add(line);
            lines.CompleteAdding();
        }) { IsBackground = true }.Start();
        // No line is taken before this time, though frames keep running. MinValue lets the first
        // line through at once.
        DateTime waitUntil = DateTime.MinValue;
        while (true)
        {
            Action click = null;
            if (DateTime.Now >= waitUntil)
            {
                if (lines.TryTake(out string line))
                {
                    string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                    // A line "wait 1.5" holds the next line back for 1.5 seconds; the invariant
                    // culture makes the dot always parse. Every other line, a bare "wait"
                    // included, becomes a click that Frame runs between Start and Update.
                    if (words.Length == 2 && words[0] == "wait") waitUntil = DateTime.Now.AddSeconds(double.Parse(words[1], CultureInfo.InvariantCulture));
                    else click = () => Do(line);
                }
                else if (lines.IsCompleted)
                {
                    // Reached only when input has ended and every line has been taken. Quit's
                    // answer is not used, so the end of input closes the window even if the game
                    // cancels.
                    Engine.Quit();
                    return;
                }
            }
            Frame(click);
            // A quit the game asked for runs OnApplicationQuit; if the game cancels it, play goes
            // on.
            if (Engine.QuitRequested && Engine.Quit()) return;
            Thread.Sleep(15);
        }
    }

    /// <summary>Registers the scenes and prefabs and loads scene 0.</summary>
    public static void Begin()
    {
        Scenes.Register();
        timers.Clear();
        Engine.LoadScene(0);
    }

    /// <summary>
    /// The act runs in the first Frame at or after the due time, after that frame's Update.
    /// </summary>
    public static void After(double seconds, Action act) => timers.Add((DateTime.Now.AddSeconds(seconds), act));

    public static void Frame(Action input = null)
    {
        Engine.Frame(input);
        // The due timers are copied out first, so an act may call After; a timer it adds waits for
        // a later frame.
        foreach (var timer in timers.Where(t => t.at <= DateTime.Now).ToList())
        {
            timers.Remove(timer);
            timer.act();
        }
    }

    /// <summary>Lets the frames run for that many seconds.</summary>
    public static void Wait(double seconds)
    {
        DateTime until = DateTime.Now.AddSeconds(seconds);
        // At least one frame runs, even for 0 or negative seconds.
        do { Frame(); Thread.Sleep(15); } while (DateTime.Now < until);
    }

    /// <summary>One click, "object[#k] member [value]": a component's public method, or a field or property set.</summary>
    public static void Do(string line)
    {
        // At most three words, so the value keeps its spaces: "Panel SetText a b" gives the value
        // "a b".
        string[] words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length < 2)
        {
            Console.WriteLine("unknown line: " + line);
            return;
        }
        string[] target = words[0].Split('#');
        // "name#k" picks the k-th object of that name, counting from 1 in Engine.Active order.
        // Without #k the first is taken, and a k of 0 or less finds none.
        int k = target.Length > 1 ? int.Parse(target[1]) : 1;
        // A button that shows an object reaches it while it is hidden.
        GameObject g = Engine.Active(words[1] == "SetActive").Where(o => o.name == target[0]).ElementAtOrDefault(k - 1);
        if (g == null)
        {
            Console.WriteLine("no active object named " + words[0]);
            return;
        }
        string value = words.Length > 2 ? words[2] : null;
        // Components are tried in the order they were added; the first with a fitting member takes
        // the click.
        foreach (Component c in g.GetComponents<Component>())
        {
            Type type = c.GetType();
            // A method must match by name and take one argument when a value is given, none
            // otherwise. Failing that, one taking a single PointerEventData is used, so pointer
            // handlers can be clicked.
            MethodInfo method = type.GetMethods(BindingFlags.Public | BindingFlags.Instance)
                .FirstOrDefault(m => m.Name == words[1] && m.GetParameters().Length == (value == null ? 0 : 1))
                ?? type.GetMethods(BindingFlags.Public | BindingFlags.Instance)
                .FirstOrDefault(m => m.Name == words[1] && m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType == typeof(PointerEventData));
            FieldInfo field = type.GetField(words[1], BindingFlags.Public | BindingFlags.Instance);
            PropertyInfo property = type.GetProperty(words[1], BindingFlags.Public | BindingFlags.Instance);
            try
            {
                if (method != null)
                {
                    ParameterInfo[] ps = method.GetParameters();
                    // A PointerEventData argument is a new empty one; any other argument is the
                    // value converted by Parse.
                    method.Invoke(c, ps.Length == 0 ? null : new[] { ps[0].ParameterType == typeof(PointerEventData) ? new PointerEventData() : Parse(value, ps[0].ParameterType) });
                    return;
                }
                if (value != null && field != null)
                {
                    field.SetValue(c, Parse(value, field.FieldType));
                    return;
                }
                if (value != null && property != null && property.CanWrite)
                {
                    property.SetValue(c, Parse(value, property.PropertyType));
                    return;
                }
            }
            catch (TargetInvocationException e)
            {
                // The exception the game's method threw is unwrapped and printed, and the line
                // ends there.
                Engine.Error(e.InnerException);
                return;
            }
            catch (FormatException e)
            {
                // A value Parse cannot read, such as "abc" for an int, is printed the same way.
                Engine.Error(e);
                return;
            }
        }
        // A button can also show or hide an object itself.
        if (words[1] == "SetActive" && bool.TryParse(value, out bool shown))
        {
            g.SetActive(shown);
            return;
        }
        Console.WriteLine(words[0] + " has no member " + words[1]);
    }

    /// <summary>
    /// Converts with the invariant culture: "2.5" gives 2.5 for a float, and "true" gives true for
    /// a bool.
    /// </summary>
    static object Parse(string value, Type type) => Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
}

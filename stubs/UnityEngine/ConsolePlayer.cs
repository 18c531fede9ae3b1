// The host's part of the engine stand-in: a console player in place of the phone. It loads the "PadsGame" scene,
// runs its frames and plays the commands read from standard input, one a line; `show` prints the screen.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public static class ConsolePlayer
{
    /// <summary>World units a character of the screen grid stands for.</summary>
    const float Cell = 0.4f;

    /// <summary>The time a person takes between two commands.</summary>
    const float Pause = 0.5f;

    const string Usage = "commands: touch X Y | drag X1 Y1 X2 Y2 | click NAME | key escape | wait SECONDS | show | quit";

    public static void Main()
    {
        Start();
        for (string line; !Engine.quit && (line = Console.ReadLine()) != null;) Run(line);
    }

    public static void Start()
    {
        Engine.quit = false;
        Engine.LoadScene("PadsGame");
        Wait(Pause);
    }

    public static void Run(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        float F(int i) => float.Parse(words[i], CultureInfo.InvariantCulture);
        try
        {
            switch (words.FirstOrDefault())
            {
                case "touch": Touch(F(1), F(2)); break;
                case "drag": Drag(F(1), F(2), F(3), F(4)); break;
                case "click": Click(words[1]); break;
                case "key" when words[1] == "escape": Escape(); break;
                case "wait": Wait(F(1)); break;
                case "show": Console.Write(Show()); break;
                case "quit": Engine.quit = true; break;
                default: Console.WriteLine(Usage); break;
            }
        }
        catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException)
        {
            Console.WriteLine(Usage);
        }
    }

    /// <summary>A short tap at a world point.</summary>
    public static void Touch(float x, float y)
    {
        Press(TouchPhase.Began, x, y);
        Press(TouchPhase.Ended, x, y);
        Wait(Pause);
    }

    /// <summary>Press, move, hold past a tap, release.</summary>
    public static void Drag(float x1, float y1, float x2, float y2)
    {
        float start = Time.time;
        Press(TouchPhase.Began, x1, y1);
        for (int i = 1; i <= 10; i++) Press(TouchPhase.Moved, x1 + (x2 - x1) * i / 10, y1 + (y2 - y1) * i / 10);
        while (Time.time - start < 0.4f) Press(TouchPhase.Stationary, x2, y2);
        Press(TouchPhase.Ended, x2, y2);
        Wait(Pause);
    }

    static Vector2 last;

    static void Press(TouchPhase phase, float x, float y)
    {
        Vector2 position = Camera.main.WorldToScreenPoint(new Vector3(x, y, 0f));
        Input.touches.Add(new UnityEngine.Touch { phase = phase, position = position, deltaPosition = phase == TouchPhase.Began ? new Vector2() : position - last });
        last = position;
        Engine.Frame();
        Input.touches.Clear();
    }

    /// <summary>Presses a Button by its GameObject's name.</summary>
    public static void Click(string name)
    {
        Button button = Engine.Objects.Where(o => o.name == name && o.activeInHierarchy).Select(o => o.GetComponent<Button>()).FirstOrDefault(b => b);
        if (!button) Console.WriteLine("no button " + name + " on the screen");
        else if (!button.interactable) Console.WriteLine(name + " can't be pressed");
        else button.onClick.Invoke();
        Wait(Pause);
    }

    public static void Escape()
    {
        Input.keys.Add(KeyCode.Escape);
        Engine.Frame();
        Input.keys.Clear();
        Wait(Pause);
    }

    public static void Wait(float seconds)
    {
        for (float end = Time.time + seconds; Time.time < end - 1e-4f && !Engine.quit;) Engine.Frame();
    }

    /// <summary>
    /// The sprites as a character grid, each visible sprite's first letter at its world position, with the
    /// world coordinates along the edges; then the active texts, buttons and the animator bools that are on.
    /// </summary>
    public static string Show()
    {
        var screen = new StringBuilder($"time {Time.time:0.00} s\n");
        var sprites = Engine.Objects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<SpriteRenderer>())
            .Where(r => r && r.enabled && r.sprite).Select(r => (x: (int)Math.Round(r.transform.position.x / Cell), y: (int)Math.Round(r.transform.position.y / Cell), c: r.sprite.name[0])).ToList();
        if (sprites.Any())
        {
            int left = sprites.Min(s => s.x), right = sprites.Max(s => s.x);
            var header = new StringBuilder(new string(' ', 9 + 2 * (right - left)));
            for (int x = left; x <= right; x++)
            {
                string label = (x * Cell).ToString("0.0", CultureInfo.InvariantCulture);
                if ((x % 4 + 4) % 4 == 2) header.Remove(4 + 2 * (x - left), 4).Insert(4 + 2 * (x - left), label.PadLeft(4));
            }
            screen.Append(header.ToString().TrimEnd()).Append('\n');
            for (int y = sprites.Max(s => s.y); y >= sprites.Min(s => s.y); y--)
            {
                var row = Enumerable.Repeat("  ", right - left + 1).ToArray();
                foreach (var s in sprites.Where(s => s.y == y)) row[s.x - left] = s.c + " ";
                screen.Append((y * Cell).ToString("0.0", CultureInfo.InvariantCulture).PadLeft(5)).Append(" |").Append(string.Concat(row).TrimEnd()).Append('\n');
            }
        }
        foreach (GameObject o in Engine.Objects.Where(o => o.activeInHierarchy))
        {
            if (o.GetComponent<Text>() is Text t && t) screen.Append($"text {o.name}: {t.text}\n");
            if (o.GetComponent<Button>() is Button b && b) screen.Append($"button {o.name} [{b.image?.sprite?.name}]{(b.interactable ? "" : " (can't be pressed)")}\n");
            if (o.GetComponent<Animator>() is Animator a && a && a.BoolsOn.Any()) screen.Append($"animator {o.name}: {string.Join(", ", a.BoolsOn)}\n");
        }
        return screen.ToString();
    }
}

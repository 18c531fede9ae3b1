using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Monetization;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the scene as the console player does, in a data folder of its own, and reads what it shows.</summary>
static class Game
{
    public static StringWriter Output = new StringWriter();

    /// <summary>
    /// Launches with a new data folder; a saved board is restored one second after the launch. Seed 1 rolls special
    /// pads in slots 3, 8 and 10 at the launch, which a restored board makes pads of a colour.
    /// </summary>
    public static void Launch(byte[] savedBoard = null, bool ads = true, int seed = 1)
    {
        Environment.SetEnvironmentVariable("UNITY_PLAYER_DATA", Path.Combine(Path.GetTempPath(), "pads-tests", Guid.NewGuid().ToString("N")));
        if (savedBoard != null)
        {
            File.WriteAllBytes(SaveFile, savedBoard);
            PlayerPrefs.SetInt("SavedGame", 1);
        }
        Relaunch(ads, seed);
    }

    /// <summary>The next run in the same data folder.</summary>
    public static void Relaunch(bool ads = true, int seed = 1)
    {
        UnityEngine.Random.InitState(seed);
        Monetization.Reset();
        Monetization.isSupported = ads;
        Engine.errors.Clear();
        Output = new StringWriter();
        Console.SetOut(Output);
        ConsolePlayer.Start();
    }

    /// <summary>Launches a saved board, waits for it to be restored and plays it.</summary>
    public static void Play(byte[] savedBoard, bool ads = true)
    {
        Launch(savedBoard, ads);
        ConsolePlayer.Wait(0.6f);
        ConsolePlayer.Click("Play");
    }

    public static string SaveFile => Path.Combine(Application.persistentDataPath, "SavedGameboard.pad");

    /// <summary>
    /// A saved board in Autosave's layout. Slots are given in order, "-" for a free one, the rest filled with red
    /// pads whose centre is set, which fit no other pad. A pad is its colour's letter (YRGS) and its cells, m[i, j]
    /// for the i-th then j-th index.
    /// </summary>
    public static byte[] Board(string slots, string basePad = "Y:000010000", string nextPad = "G:000010000",
        int score = 0, int level = 1, int yellow = 1, int red = 1, int green = 1)
    {
        string[] cells = slots.Split(' ', StringSplitOptions.RemoveEmptyEntries).Concat(Enumerable.Repeat("R:000010000", 24)).Take(24).ToArray();
        var data = new MemoryStream();
        var writer = new BinaryWriter(data);
        foreach (int value in new[] { score, level, yellow, red, green }) writer.Write(value);
        writer.Write(24);
        foreach (string cell in cells) writer.Write(cell == "-");
        writer.Write(24);
        foreach (string pad in cells.Append(nextPad).Append(basePad))
        {
            writer.Write(pad != "-");
            if (pad == "-") continue;
            writer.Write("YRGS".IndexOf(pad[0]));
            writer.Write(pad[0] == 'S');
            writer.Write(true);
            writer.Write(3);
            writer.Write(3);
            foreach (char bit in pad.Substring(2).PadRight(9, '0')) writer.Write(bit == '1');
        }
        return data.ToArray();
    }

    public static string Cells(Pad pad) => string.Concat(Enumerable.Range(0, 9).Select(i => pad.padMatrix[i / 3, i % 3] ? '1' : '0'));

    public static Vector3 SlotPosition(int slot) => Autosave.instance.slots[slot].transform.position;

    public static Vector3 BasePosition => PadSpawner.instance.basePad.transform.position;

    public static Pad PadIn(int slot) =>
        Autosave.instance.slots[slot].GetComponent<Slot>().pad is GameObject pad && pad ? pad.GetComponent<Pad>() : null;

    public static void Drag(Vector3 from, Vector3 to) => ConsolePlayer.Drag(from.x, from.y, to.x, to.y);

    public static void Touch(Vector3 at) => ConsolePlayer.Touch(at.x, at.y);

    public static GameObject Find(string name) => Engine.Objects.First(o => o.name == name);

    public static string Text(string name) => Find(name).GetComponent<Text>().text;

    public static string Sprite(string button) => Find(button).GetComponent<Button>().image.sprite.name;

    public static int Count(string name) => Engine.Objects.Count(o => o.name == name && o.activeInHierarchy);
}

/// <summary>Every test ends with no error thrown by the game's scripts.</summary>
public abstract class GameTest : IDisposable
{
    public void Dispose() => Assert.Empty(Engine.errors);
}

/*
 * Drives the game through whole scenes and checks each screen's state: the menu, autosave and
 * restore, reload, hints, game over, sound settings, sharing, links, theme sprites and camera
 * zoom. Each test starts with helpers such as Launch, Play or Relaunch, then feeds clicks,
 * touches, drags, escape presses and waits through ConsolePlayer. It reads results back from scene
 * objects, the singleton instances, PlayerPrefs, the save file and the Output log, where sounds,
 * ads, shares and opened links are written as text.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Monetization;
using UnityEngine.UI;
using Xunit;
using static Game;

/// <summary>The launch, the menu, saving, hints, game over and the other screens, from the start.</summary>
public class ScreenTests : GameTest
{
    [Fact]
    public void LaunchShowsTheMenuOverAFullBoardAtLevelOne()
    {
        Launch();
        Assert.True(GameManager.instance.menuAnimator.GetBool("ShowMenu"));
        Assert.False(Find("GameBoard").activeSelf);
        // Each of the 24 board slots must hold a pad, and no pad may sit in two slots.
        Assert.Equal(24, Enumerable.Range(0, 24).Select(PadIn).Where(p => p).Distinct().Count());
        // Two more pads carry the tag than the board's 24 slots hold.
        Assert.Equal(26, Engine.Objects.Count(o => o.CompareTag("_Pad")));
        Assert.Equal("1", Text("Level"));
        // The three colour targets together add up to one at level one.
        Assert.Equal(1, new[] { "YellowTarget", "RedTarget", "GreenTarget" }.Sum(t => int.Parse(Text(t))));
        Assert.True(Monetization.IsReady(AdsManager.instance.placementId));
        Assert.True(LeaderBoardManager.instance);
        // The fitted size works out as 7 × 0.5625 / 0.4615 ≈ 8.53 and is compared to three decimal
        // places.
        Assert.Equal(7f * (9f / 16f) / (1080f / 2340f), Camera.main.orthographicSize, 3);
        Assert.Equal("GOOD LUCK!", Text("HintText"));
        Assert.False(Find("Hint").GetComponent<Button>().interactable);

        // The hint stays locked and shows the greeting until this much time has passed.
        ConsolePlayer.Wait(4.6f);
        Assert.Equal("HINT", Text("HintText"));
        Assert.True(Find("Hint").GetComponent<Button>().interactable);
    }

    [Fact]
    public void PlayStartsOrContinuesThePauseAndEscapeShowTheMenuAndEscapeBeforeAGameQuits()
    {
        Launch();
        // With no game begun, escape quits at once.
        ConsolePlayer.Escape();
        Assert.True(Engine.quit);

        Launch();
        ConsolePlayer.Click("Play");
        Assert.True(GameManager.instance.gameStart);
        Assert.False(Find("MenuCanvas").activeSelf);
        Assert.True(Find("GameBoard").activeSelf);

        ConsolePlayer.Click("Pause");
        Assert.True(Find("MenuCanvas").activeSelf);
        Assert.False(Find("GameBoard").activeSelf);
        Assert.Equal("continue", Sprite("Play"));
        ConsolePlayer.Click("Play");
        // Once a game is running, escape brings the menu back instead of quitting.
        ConsolePlayer.Escape();
        Assert.True(GameManager.instance.menuAnimator.GetBool("ShowMenu"));
        Assert.False(Engine.quit);
    }

    [Fact]
    public void AMoveIsSavedASecondLaterAndRestoredAtTheNextLaunchButACorruptFileIsIgnored()
    {
        Play(Board("- - S:", basePad: "Y:1", nextPad: "R:01", score: 20, level: 2, yellow: 1, red: 2, green: 3));
        Drag(BasePosition, SlotPosition(0));
        // Deleting the file first means the check below can only pass if the move itself triggered
        // a new save within the wait.
        File.Delete(SaveFile);
        ConsolePlayer.Wait(1f);
        Assert.True(File.Exists(SaveFile));

        Relaunch();
        // The restored state is read only after this short wait.
        ConsolePlayer.Wait(0.6f);
        Assert.Equal((20, 2, 1, 2, 3), (ScoreManager.instance.score, GameManager.instance.gameLevel,
            GameManager.instance.yellowTarget, GameManager.instance.redTarget, GameManager.instance.greenTarget));
        ConsolePlayer.Click("Play");
        // The base pad given as Y:1 was dragged into slot 0, so it now sits there and slot 1 stays
        // empty.
        Assert.Equal("100000000", Cells(PadIn(0)));
        Assert.Null(PadIn(1));
        // The spawner's pad now matches the nextPad given as R:01: nine cells with only the second
        // one set.
        Assert.Equal("010000000", Cells(PadSpawner.instance.pad.GetComponent<Pad>()));
        Assert.Equal(Pad.Color.RED, PadSpawner.instance.pad.GetComponent<Pad>().padColor);
        Assert.Equal(new[] { 2 }, Enumerable.Range(0, 24).Where(i => PadIn(i) && PadIn(i).specialPadBool));

        // Cutting the save down to its first 100 bytes must make the next launch ignore it and
        // start a fresh game with a full board.
        File.WriteAllBytes(SaveFile, File.ReadAllBytes(SaveFile).Take(100).ToArray());
        Relaunch();
        ConsolePlayer.Wait(0.6f);
        Assert.Equal(0, ScoreManager.instance.score);
        Assert.False(GameManager.instance.gameStart);
        Assert.Equal(24, Enumerable.Range(0, 24).Count(i => PadIn(i)));
    }

    [Fact]
    public void ReloadClearsTheAutosaveAndStartsANewGame()
    {
        Play(Board("-", score: 30));
        ConsolePlayer.Click("Pause");
        Assert.Equal("reload", Sprite("Reload"));
        ConsolePlayer.Click("Reload");
        // Reload removes the stored game key as well as resetting score, start flag and the Play
        // sprite.
        Assert.False(PlayerPrefs.HasKey("SavedGame"));
        Assert.False(GameManager.instance.gameStart);
        Assert.Equal(0, ScoreManager.instance.score);
        Assert.Equal("play", Sprite("Play"));
        Assert.False(Find("Reload").GetComponent<Button>().interactable);
    }

    [Fact]
    public void TheHintShowsTheSlotsMessageOrFlashesAFittingPairOrAFullPad()
    {
        Play(Board("-"));
        // The wait lets the hint unlock before it is clicked.
        ConsolePlayer.Wait(4f);
        ConsolePlayer.Click("Hint");
        Assert.Equal("THERE ARE FREE SLOTS!", Text("HintText"));
        // The message lasts under three seconds before the label returns to HINT.
        ConsolePlayer.Wait(3f);
        Assert.Equal("HINT", Text("HintText"));

        // The pair in slots 0 and 1 fits once the first pad turns; slot 2 would fit slot 0 unturned.
        Play(Board("R:11 R:1 R:01"));
        ConsolePlayer.Wait(4f);
        ConsolePlayer.Click("Hint");
        // Exactly two flashes appear, in slot order, both on the pair in the first two slots.
        Assert.Equal(new[] { SlotPosition(0), SlotPosition(1) }, Engine.Objects.Where(o => o.name == "Flash").Select(o => o.transform.position));

        Play(Board("R:100010000 Y:111111111"));
        ConsolePlayer.Wait(4f);
        ConsolePlayer.Click("Hint");
        Assert.Equal("TAP THE FULL PAD!", Text("HintText"));
        // Only one flash exists here, on the full pad in slot 1.
        Assert.Equal(SlotPosition(1), Find("Flash").transform.position);

        // The last free slot filled leaves no move: the hint finds nothing and still unlocks before the game ends.
        Play(Board("-", basePad: "R:000010000"));
        ConsolePlayer.Wait(4f);
        // Dragging the base pad into the only free slot leaves nothing for the hint to find.
        Drag(BasePosition, SlotPosition(0));
        ConsolePlayer.Click("Hint");
        ConsolePlayer.Wait(3f);
        Assert.Equal("HINT", Text("HintText"));
        Assert.True(Find("Hint").GetComponent<Button>().interactable);
    }

    [Fact]
    public void AFullBoardWithNoMoveEndsTheGameAndReplayStartsANewOne()
    {
        Play(Board("", score: 40, level: 2));
        // The game-over check runs within a second and a half of play.
        ConsolePlayer.Wait(1.5f);
        Assert.True(Find("GameOverCanvas").activeSelf);
        Assert.Equal(("40", "2"), (Text("GameOverScore"), Text("GameOverLevel")));
        Assert.Contains("sound: game over", Output.ToString());
        // Game over drops the stored game, so the next launch will not restore it.
        Assert.False(PlayerPrefs.HasKey("SavedGame"));

        ConsolePlayer.Click("Replay");
        // With ads on, Replay shows a rewarded video before returning to the menu state.
        Assert.Contains("ad shown: rewardedVideo", Output.ToString());
        Assert.False(Find("GameOverCanvas").activeSelf);
        Assert.False(GameManager.instance.gameStart);

        Play(Board("", score: 40), ads: false);
        ConsolePlayer.Wait(1.5f);
        ConsolePlayer.Click("Replay");
        // With ads off, Replay logs no ad at all.
        Assert.DoesNotContain("ad shown", Output.ToString());
        Assert.False(Find("GameOverCanvas").activeSelf);
    }

    [Fact]
    public void AFittingPairAFullPadOrASpecialPadKeepsTheGameGoing()
    {
        // Each board offers one way on: a pair that fits, a full pad, or a special base pad.
        foreach (byte[] board in new[] { Board("R:11 R:1"), Board("Y:111111111"), Board("", basePad: "S:") })
        {
            Play(board);
            ConsolePlayer.Wait(2f);
            Assert.False(Find("GameOverCanvas").activeSelf);
        }
    }

    [Fact]
    public void TheMusicButtonCyclesMusicAndEffectsEffectsOnlyAndSilence()
    {
        Launch();
        Assert.Equal("music and effects", Sprite("Music"));
        ConsolePlayer.Click("Music");
        Assert.Equal("effects only", Sprite("Music"));
        ConsolePlayer.Click("Music");
        Assert.Equal("silent", Sprite("Music"));
        // The wait passes the launch lockout, and the log is cleared so only the touch's own sound
        // is checked.
        ConsolePlayer.Wait(1.5f);
        Output.GetStringBuilder().Clear();
        ConsolePlayer.Touch(0f, 0f);
        // In silent mode a touch logs no sound of any kind.
        Assert.DoesNotContain("sound", Output.ToString());
        // A third click wraps the cycle back to music and effects, so drag sounds return.
        ConsolePlayer.Click("Music");
        Assert.Equal("music and effects", Sprite("Music"));
        ConsolePlayer.Touch(0f, 0f);
        Assert.Contains("sound: drag", Output.ToString());
    }

    [Fact]
    public void HowToPlayOpensOnItsButtonAndATouchClosesIt()
    {
        Launch();
        ConsolePlayer.Click("HowToPlay");
        Animator panel = Find("HowToPlayPanel").GetComponent<Animator>();
        Assert.True(panel.GetBool("ShowHow"));
        // A touch anywhere closes the panel.
        ConsolePlayer.Touch(0f, 0f);
        Assert.False(panel.GetBool("ShowHow"));
    }

    [Fact]
    public void ATicketIsWrittenToPadsPngAndHandedToTheShareSheet()
    {
        Launch();
        ConsolePlayer.Click("BestTicket");
        string file = Path.Combine(Application.temporaryCachePath, "pads.png");
        byte[] png = File.ReadAllBytes(file);
        // The first eight bytes are the fixed file header.
        Assert.Equal(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, png.Take(8));
        Vector3 corner = Camera.main.WorldToScreenPoint(new Vector3(2f, 1f, 0f)) - Camera.main.WorldToScreenPoint(new Vector3(-2f, -1f, 0f));
        // In a PNG, bytes 16 to 19 hold the image width big-endian; it must equal the screen width
        // of a 4-by-2 world rectangle. The top two bytes are expected to be zero, so the width
        // must stay under 65536 pixels.
        Assert.Equal(new byte[] { 0, 0, (byte)((int)System.Math.Round(corner.x) >> 8), (byte)System.Math.Round(corner.x) }, png.Skip(16).Take(4));
        Assert.Contains($"share: {file} | THE PADS GAME | https://play.google.com/store/apps/details?id=com.cydetor.pads", Output.ToString());
    }

    [Fact]
    public void RateUsAndFollowOpenTheirUrls()
    {
        Launch();
        // Each of the three buttons must log its own open-URL line.
        foreach (string button in new[] { "RateUs", "Instagram", "Twitter" }) ConsolePlayer.Click(button);
        Assert.Contains("open URL: market://details?id=com.telreriaproductions.pads", Output.ToString());
        Assert.Contains("open URL: instagram://user?username=telreria_productions", Output.ToString());
        Assert.Contains("open URL: twitter://user?screen_name=telreria1984", Output.ToString());
    }

    [Fact]
    public void TheTitleAndBaseShowTheSpritesOfTheShadowColour()
    {
        Launch();
        // Colour index 2 picks the sprites named green; the short wait lets the change take
        // effect.
        ShadowsChanger.instance.color = 2;
        ConsolePlayer.Wait(0.1f);
        Assert.Equal("title green", ShadowsChanger.instance.titleImage.sprite.name);
        Assert.Equal("base green", ShadowsChanger.instance.baseRenderer.sprite.name);
    }

    [Fact]
    public void ZoomAndPanStayWithinTheFittedViewAndResetRestoresIt()
    {
        Launch();
        Camera camera = Camera.main;
        float fitted = camera.orthographicSize;
        Pinch(400f);
        // A 400-pixel spread shrinks the size by exactly 2.
        Assert.Equal(fitted - 2f, camera.orthographicSize, 3);
        Pinch(4000f);
        // A much larger pinch is clamped at a size of 1.
        Assert.Equal(1f, camera.orthographicSize);

        // Dragging the finger left by 1000 pixels moves the camera right by one unit.
        Input.touches.Add(new Touch { phase = TouchPhase.Moved, deltaPosition = new Vector2(-1000f, 0f) });
        ScreenResizer.instance.ZoomAndPan();
        Assert.Equal(1f, camera.transform.position.x, 3);
        Input.touches[0] = new Touch { phase = TouchPhase.Moved, deltaPosition = new Vector2(-100000f, 0f) };
        ScreenResizer.instance.ZoomAndPan();
        Input.touches.Clear();
        // Panning is clamped so the view's edge stays inside the fitted view: at size 1 the
        // half-width is 1 × aspect, so x can reach at most (fitted − 1) × aspect.
        Assert.Equal((fitted - 1f) * camera.aspect, camera.transform.position.x, 3);

        ScreenResizer.instance.ResetScreen();
        // The reset puts the camera back at the origin, z −10, with the fitted size.
        Assert.Equal((0f, 0f, -10f, fitted), (camera.transform.position.x, camera.transform.position.y, camera.transform.position.z, camera.orthographicSize));
    }

    /// <summary>Two fingers that move apart by spread pixels, which zooms in.</summary>
    static void Pinch(float spread)
    {
        // The fingers start 100 pixels apart and end 100 + spread apart, and only the second
        // finger moves; clearing the touches afterwards keeps later ZoomAndPan calls from seeing
        // them again.
        Input.touches.Add(new Touch { phase = TouchPhase.Stationary, position = new Vector2(500f, 1000f) });
        Input.touches.Add(new Touch { phase = TouchPhase.Moved, position = new Vector2(600f + spread, 1000f), deltaPosition = new Vector2(spread, 0f) });
        ScreenResizer.instance.ZoomAndPan();
        Input.touches.Clear();
    }
}

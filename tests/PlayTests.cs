/*
 * Plays saved boards through the console player and checks each kind of move: dropping a pad on a
 * slot, merging pads, turning one with a tap, scoring full pads, the special pad, a level-up, and
 * the best score kept into the next run. Each board comes from Board, so any slot not named holds
 * a red centre pad. The base class checks that no script error was thrown.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Game;

/// <summary>Play on the board, from the start, with touches and drags at the pads' places.</summary>
public class PlayTests : GameTest
{
    [Fact]
    public void APadDroppedOnAFreeSlotStaysAndThePreviewMovesToTheBase()
    {
        Play(Board("-", basePad: "Y:1"));
        GameObject dropped = PadSpawner.instance.pad, preview = PadSpawner.instance.nextPad;

        // This is a point off every slot, so the pad is expected back at the base.
        Drag(BasePosition, new Vector3(3.2f, -6.4f, 0f));
        Assert.Equal(BasePosition, dropped.transform.position);

        Drag(BasePosition, SlotPosition(0));
        Assert.Same(dropped, PadIn(0).gameObject);
        Assert.Equal("100000000", Cells(PadIn(0)));
        Assert.Same(preview, PadSpawner.instance.pad);
        Assert.Equal(BasePosition, preview.transform.position);
        Assert.True(preview.GetComponent<Pad>().interactable);
        Assert.NotSame(preview, PadSpawner.instance.nextPad);
        // 26 tagged pads: 23 red ones in the other slots, the dropped pad, the preview now at the
        // base, and a new preview.
        Assert.Equal(26, GameObject.FindGameObjectsWithTag("_Pad").Length);
    }

    [Fact]
    public void PadsOfOneColourWithNoSharedCellMergeAndOthersGoBack()
    {
        Play(Board("Y:1 Y:01 R:001 Y:11 -"));
        Pad moved = PadIn(1), red = PadIn(2), overlapping = PadIn(3);

        // Slot 1's cell m[0,1] fits beside slot 0's m[0,0], giving 110000000. The red pad differs
        // in colour and Y:11 shares both cells, so each of them goes back.
        Drag(SlotPosition(1), SlotPosition(0));
        Assert.Same(moved, PadIn(0));
        Assert.Equal("110000000", Cells(moved));
        Assert.Null(PadIn(1));
        Assert.True(Autosave.instance.slots[1].GetComponent<Slot>().freeSlot);

        Drag(SlotPosition(2), SlotPosition(0));
        Drag(SlotPosition(3), SlotPosition(0));
        Assert.Same(red, PadIn(2));
        Assert.Same(overlapping, PadIn(3));
        Assert.Equal(SlotPosition(3), overlapping.transform.position);
        Assert.Equal("110000000", Cells(PadIn(0)));
    }

    [Fact]
    public void AShortTapTurnsAPadAQuarter()
    {
        Play(Board("Y:11 -"));
        // Y:11 fills m[0,0] and m[0,1]. A quarter turn is expected to move them to m[2,0] and
        // m[1,0].
        Touch(SlotPosition(0));
        Pad pad = PadIn(0);
        Assert.Equal("000100100", Cells(pad));
        Assert.Null(pad.UL.sprite);
        Assert.Equal("Yellow2", pad.UR.sprite.name);
        Assert.Equal("Yellow1", pad.UC.sprite.name);
    }

    [Fact]
    public void TappingAFullPadScoresWhileItsTargetIsAboveZero()
    {
        Play(Board("Y:111111111 R:111111111 -", level: 2, yellow: 1, red: 0, green: 1));
        Touch(SlotPosition(0));
        Assert.Equal(10, ScoreManager.instance.score);
        Assert.Equal(0, GameManager.instance.yellowTarget);
        Assert.Equal(1, Count("Points"));
        Assert.True(FlashAnimations.instance.targetAnim.GetBool("TargetOn"));
        Assert.Null(PadIn(0));

        // The red target is 0, so this full pad is expected to clear without adding to the score.
        Touch(SlotPosition(1));
        Assert.Equal(10, ScoreManager.instance.score);
        Assert.Null(PadIn(1));
    }

    [Fact]
    public void TheSpecialPadClearsEveryPlacedPadOfThatColour()
    {
        Play(Board("Y:1 - R:1 - - Y:01", basePad: "S:", yellow: 1, red: 1, green: 1));
        Drag(BasePosition, SlotPosition(0));
        Assert.Null(PadIn(0));
        Assert.Null(PadIn(5));
        Assert.NotNull(PadIn(2));
        Assert.Equal(5 + 10 + 10, ScoreManager.instance.score);
        Assert.Equal(0, GameManager.instance.yellowTarget);
        // The default next pad is green, so it is the one moved to the base.
        Assert.Equal(Pad.Color.GREEN, PadSpawner.instance.pad.GetComponent<Pad>().padColor);
    }

    [Fact]
    public void TheLastTargetRaisesTheLevelWithABonusAndAnAdAtLevelThree()
    {
        Play(Board("Y:111111111 -", level: 2, yellow: 1, red: 0, green: 0));
        Touch(SlotPosition(0));
        Assert.Equal(3, GameManager.instance.gameLevel);
        Assert.Equal(2 * 5 + 3 * 25, ScoreManager.instance.score);
        // Integer division makes 3 / 2 + 1 equal 2, the expected total of the new level's targets.
        Assert.Equal(3 / 2 + 1, GameManager.instance.yellowTarget + GameManager.instance.redTarget + GameManager.instance.greenTarget);
        Assert.Equal("3", Text("Level"));
        Assert.True(FlashAnimations.instance.levelAnim.GetBool("LevelEnd"));
        Assert.Contains("sound: level up", Output.ToString());
        Assert.Contains("ad shown: video", Output.ToString());
        Assert.Equal(2, Count("Points"));
    }

    [Fact]
    public void TheBestScoreAndLevelLastIntoTheNextRunAndEachScoreGoesToTheLeaderboard()
    {
        // A yellow target of 2, with red and green at 1, keeps the level at 2 after one 10-point
        // tap, so 2 is the best level recorded.
        Play(Board("Y:111111111 -", level: 2, yellow: 2));
        Touch(SlotPosition(0));
        Assert.Equal("10", Text("Score"));
        Assert.Equal("New RECORD", Text("BestScoreLabel"));
        Assert.Contains("leaderboard ThePadsHighScore: score 10", Output.ToString());

        Relaunch();
        Assert.Equal("10", Text("BestScoreMenu"));
        Assert.Equal("2", Text("BestLevel"));
        Assert.Equal("0", Text("Score"));
    }
}

/*
 * Registers a builder for the "PadsGame" scene when the module loads. Whenever the engine loads
 * that scene, the builder makes every object in code: three prefabs, the camera, a 4 by 6 board of
 * slots each holding a pad, the spawner, the game, menu and game-over screens, and the managers
 * whose fields point at all of these. Small helpers make named objects under a parent at world
 * positions and attach components. Prefabs are built whole and then taken out of the scene, so
 * only copies from Object.Instantiate are in play. Build keeps an order: the points prefab comes
 * before the pad prefab that holds it, and screen objects are made before the managers they are
 * handed to.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The "PadsGame" scene, built in code in place of the scene file: every object and component that the
/// scripts expect, with the fields that the inspector would set. Sprites and sounds are blank placeholders
/// named after what they show; a cell sprite's first letter tells its colour.
/// </summary>
public static class PadsGame
{
    /// <summary>
    /// Row-major from top-left: PadPrefab places index i at x = (i % 3 - 1) * 0.4 and y = (1 - i /
    /// 3) * 0.4, so "CR" (5) sits at (0.4, 0) and "DL" (6) at (-0.4, -0.4).
    /// </summary>
    static readonly string[] cellNames = { "UL", "UC", "UR", "CL", "CC", "CR", "DL", "DC", "DR" };
    /// <summary>
    /// The order fixes the index of each title and base sprite handed to ShadowsChanger: 0 is
    /// yellow, 1 red, 2 green.
    /// </summary>
    static readonly string[] colours = { "yellow", "red", "green" };

    /// <summary>
    /// A module initializer runs before other code of the module, so the builder is already in
    /// Engine.scenes when ConsolePlayer.Start loads the scene; each later load kills every object
    /// and calls Build again.
    /// </summary>
    [ModuleInitializer]
    internal static void Register()
    {
        SceneManager.AddScene("PadsGame", Build);
    }

    static GameObject Make(string name, Transform parent, float x = 0f, float y = 0f)
    {
        GameObject obj = new GameObject(name);
        // The parent is set before the position, and the position is the world one, so x and y are
        // world coordinates whatever the parent's place; a null parent makes a root object.
        obj.transform.parent = parent;
        obj.transform.position = new Vector3(x, y, 0f);
        return obj;
    }

    static T Add<T>(string name, Transform parent, float x = 0f, float y = 0f) where T : Component, new()
    {
        return Make(name, parent, x, y).AddComponent<T>();
    }

    static Sprite[] Sprites(string prefix, int count)
    {
        // Names are the prefix plus the index: Sprites("Red", 9) gives "Red0" to "Red8".
        return Enumerable.Range(0, count).Select(i => new Sprite(prefix + i)).ToArray();
    }

    static Text Label(string name, Transform parent, string text = "")
    {
        Text label = Add<Text>(name, parent);
        label.text = text;
        return label;
    }

    static Button NewButton(string name, Transform parent, string sprite)
    {
        GameObject obj = Make(name, parent);
        obj.AddComponent<Image>().sprite = new Sprite(sprite);
        return obj.AddComponent<Button>();
    }

    static RectTransform Ticket(string name, Transform parent, float y)
    {
        // Made without Make because it carries an explicit RectTransform, parented and placed
        // through it: centred at x 0 at the given height, 4 by 2 in size; ShareManager later takes
        // this rect and its Button.
        GameObject obj = new GameObject(name);
        RectTransform rect = obj.AddComponent<RectTransform>();
        rect.parent = parent;
        rect.position = new Vector3(0f, y, 0f);
        rect.sizeDelta = new Vector2(4f, 2f);
        obj.AddComponent<Image>().sprite = new Sprite(name);
        obj.AddComponent<Button>();
        return rect;
    }

    static T Manager<T>() where T : MonoBehaviour, new()
    {
        // One root object per manager, named after the type, such as "GameManager"; Build fills in
        // the returned component.
        return Make(typeof(T).Name, null).AddComponent<T>();
    }

    static GameObject PadPrefab(GameObject pointsPref)
    {
        GameObject obj = Make("Pad", null);
        obj.tag = "_Pad";
        obj.layer = LayerMask.NameToLayer("PadLayer");
        Pad pad = obj.AddComponent<Pad>();
        Animator animator = obj.AddComponent<Animator>();
        // Two events of the StartRotation clip, in time order: MatrixRotationCaller at 0.1 s, then
        // StopRotation at 0.2 s.
        animator.clipEvents.Add(("StartRotation", true, 0.1f, "MatrixRotationCaller"));
        animator.clipEvents.Add(("StartRotation", true, 0.2f, "StopRotation"));
        // The pad's collider is 1.2 square, less than the 1.6 spacing of slots, so pads on
        // neighbouring slots leave a 0.4 gap between colliders, while the 1.6 slot colliders meet
        // edge to edge.
        obj.AddComponent<BoxCollider2D>().size = new Vector2(1.2f, 1.2f);
        pad.padBackground = Add<SpriteRenderer>("Background", obj.transform);
        // The pad itself is still at the origin here, so these world offsets are also the cells'
        // offsets from the pad.
        SpriteRenderer[] cells = cellNames.Select((n, i) => Add<SpriteRenderer>(n, obj.transform, (i % 3 - 1) * 0.4f, (1 - i / 3) * 0.4f)).ToArray();
        pad.UL = cells[0]; pad.UC = cells[1]; pad.UR = cells[2];
        pad.CL = cells[3]; pad.CC = cells[4]; pad.CR = cells[5];
        pad.DL = cells[6]; pad.DC = cells[7]; pad.DR = cells[8];
        pad.yellowSprites = Sprites("Yellow", 9);
        pad.redSprites = Sprites("Red", 9);
        pad.greenSprites = Sprites("Green", 9);
        pad.specialSprites = Sprites("Special", 9);
        pad.yellowBack = new Sprite("yellow back");
        pad.redBack = new Sprite("red back");
        pad.greenBack = new Sprite("green back");
        pad.pointsPref = pointsPref;
        // A ConsolePlayer Touch sends Began and Ended one frame (0.02 s) apart, well inside this
        // 0.25 s, while Drag holds for at least 0.4 s, past it.
        pad.singleTapSeconds = 0.25f;
        // Called only after every child is attached, so the whole tree leaves the scene together.
        Engine.MakePrefab(obj);
        return obj;
    }

    static GameObject PointsPrefab()
    {
        GameObject obj = Make("Points", null);
        Points points = obj.AddComponent<Points>();
        obj.AddComponent<Animator>().clipEvents.Add(("", true, 1f, "DestroyPoints"));
        // numbers[d] is the sprite named after digit d, for d from 0 to 9.
        points.numbers = Enumerable.Range(0, 10).Select(i => new Sprite(i.ToString())).ToArray();
        points.plus = new Sprite("+");
        // Digit i sits at x = (1 - i) * 0.4: Digit0 at 0.4, Digit1 at 0, Digit2 at -0.4; the plus
        // goes further left at -0.8.
        points.digits = Enumerable.Range(0, 3).Select(i => Add<SpriteRenderer>("Digit" + i, obj.transform, (1 - i) * 0.4f)).ToArray();
        points.plusDigit = Add<SpriteRenderer>("Plus", obj.transform, -0.8f);
        Engine.MakePrefab(obj);
        return obj;
    }

    static GameObject FlashPrefab()
    {
        GameObject obj = Make("Flash", null);
        obj.AddComponent<Animator>();
        // The name starts with '*', so Show marks a flash with that sign on its character grid.
        obj.AddComponent<SpriteRenderer>().sprite = new Sprite("*flash");
        Engine.MakePrefab(obj);
        return obj;
    }

    static GameObject PadAt(GameObject prefab, Transform board, float x, float y)
    {
        // Placed at a world point first, then parented to the board, so each pad lands on the slot
        // position passed in.
        GameObject pad = Object.Instantiate(prefab, new Vector3(x, y, 0f), Quaternion.identity);
        pad.transform.parent = board;
        return pad;
    }

    static void Build()
    {
        // The pad prefab stores pointsPref, so the points prefab has to exist first.
        GameObject pointsPref = PointsPrefab();
        GameObject padPrefab = PadPrefab(pointsPref);
        GameObject flashPrefab = FlashPrefab();

        GameObject cameraObject = Make("Main Camera", null);
        cameraObject.tag = "MainCamera";
        cameraObject.transform.position = new Vector3(0f, 0f, -10f);
        // ConsolePlayer turns world points into touch positions through Camera.main, which finds
        // this camera by its MainCamera tag; size 7 shows 7 world units above and below the
        // centre.
        cameraObject.AddComponent<Camera>().orthographicSize = 7f;
        ScreenResizer resizer = cameraObject.AddComponent<ScreenResizer>();
        resizer.screenRatioTargetX = 9f;
        resizer.screenRatioTargetY = 16f;
        resizer.camTargetSize = 7f;

        // The board: 24 slots in 4 columns and 6 rows, each holding a pad, and the spawner's base and preview.
        GameObject gameBoard = Make("GameBoard", null);
        Autosave autosave = Manager<Autosave>();
        autosave.slots = new List<GameObject>();
        autosave.pads = new List<GameObject>();
        for (int i = 0; i < 24; i++)
        {
            // Column i % 4 and row i / 4 give x from -2.4 to 2.4 and y from 4.8 down to -3.2, in
            // steps of 1.6; slot 9 is at (-0.8, 1.6).
            GameObject slot = Make("Slot" + i, gameBoard.transform, -2.4f + i % 4 * 1.6f, 4.8f - i / 4 * 1.6f);
            slot.tag = "_Slot";
            slot.layer = LayerMask.NameToLayer("SlotLayer");
            slot.AddComponent<Slot>();
            slot.AddComponent<BoxCollider2D>().size = new Vector2(1.6f, 1.6f);
            slot.AddComponent<SpriteRenderer>().sprite = new Sprite("_slot");
            autosave.slots.Add(slot);
        }
        GameObject basePosition = Make("Base", gameBoard.transform, -0.8f, -5.2f);
        // Left without a sprite, so Show skips the base until a sprite is set.
        SpriteRenderer baseRenderer = basePosition.AddComponent<SpriteRenderer>();
        foreach (GameObject slot in autosave.slots)
        {
            // One pad per slot, parented to the board rather than to the slot, so autosave.pads[i]
            // starts at the position of autosave.slots[i].
            autosave.pads.Add(PadAt(padPrefab, gameBoard.transform, slot.transform.position.x, slot.transform.position.y));
        }
        PadSpawner spawner = Add<PadSpawner>("PadSpawner", gameBoard.transform, 1.6f, -5.2f);
        spawner.padPrefab = padPrefab;
        spawner.basePad = basePosition;
        // The current pad sits on Base and the next pad on the spawner's own position; Autosave is
        // handed these same two objects.
        spawner.pad = PadAt(padPrefab, gameBoard.transform, -0.8f, -5.2f);
        spawner.nextPad = PadAt(padPrefab, gameBoard.transform, 1.6f, -5.2f);
        autosave.basePad = spawner.pad;
        autosave.nextPad = spawner.nextPad;

        // The game's screen.
        Transform canvas = Make("Canvas", null).transform;
        GameObject gameboardHider = Make("GameboardHider", canvas);
        Text scoreText = Label("Score", canvas, "0");
        scoreText.transform.position = new Vector3(0f, 7.2f, 0f);
        Text bestScoreText = Label("BestScore", canvas, "0");
        Text bestScoreLabel = Label("BestScoreLabel", canvas, "BEST");
        Text levelText = Label("Level", canvas, "1");
        Text yellowTargText = Label("YellowTarget", canvas, "0");
        Text redTargText = Label("RedTarget", canvas, "0");
        Text greenTargText = Label("GreenTarget", canvas, "0");
        Button pauseBtn = NewButton("Pause", canvas, "pause");
        Button hintBtn = NewButton("Hint", canvas, "hint");
        Text hintText = Label("HintText", canvas);
        Button musicBtn = NewButton("Music", canvas, "music and effects");
        Animator targetAnim = Add<Animator>("TargetFlash", canvas);
        Animator levelAnim = Add<Animator>("LevelFlash", canvas);

        // The menu, whose clip hides the board once shown and shows it again when it goes.
        GameObject menu = Make("MenuCanvas", null);
        Animator menuAnimator = menu.AddComponent<Animator>();
        menuAnimator.clipEvents.Add(("ShowMenu", true, 0.5f, "DisableGameboard"));
        menuAnimator.clipEvents.Add(("ShowMenu", true, 0.5f, "InitializeLeaderBoard"));
        // When the menu goes, the board comes back at once (0 s), and the menu canvas is disabled
        // half a second later.
        menuAnimator.clipEvents.Add(("ShowMenu", false, 0f, "EnableGameBoard"));
        menuAnimator.clipEvents.Add(("ShowMenu", false, 0.5f, "DisableCanvasMenu"));
        MenuCanvas menuCanvas = menu.AddComponent<MenuCanvas>();
        Image titleImage = Add<Image>("Title", menu.transform);
        Button playBtn = NewButton("Play", menu.transform, "play");
        Button reloadBtn = NewButton("Reload", menu.transform, "good luck");
        Button rateUsBtn = NewButton("RateUs", menu.transform, "rate us");
        Button followInstaBtn = NewButton("Instagram", menu.transform, "instagram");
        Button followTwitterBtn = NewButton("Twitter", menu.transform, "twitter");
        Button howBtn = NewButton("HowToPlay", menu.transform, "how to play");
        Text bestScoreMenuText = Label("BestScoreMenu", menu.transform, "0");
        Text bestLevelText = Label("BestLevel", menu.transform, "0");
        RectTransform bestTicket = Ticket("BestTicket", menu.transform, 2f);

        GameObject howToPlay = Make("HowToPlayPanel", null);
        howToPlay.AddComponent<Animator>().clipEvents.Add(("ShowHow", true, 0.5f, "BillOn"));
        howToPlay.AddComponent<HowToPlayManager>().howBtn = howBtn;

        GameObject gameOverCanvas = Make("GameOverCanvas", null);
        // Deactivated before its components are added: LoadScene wakes only active objects, and
        // Frame runs Start and Update only for scripts on active ones, so the game-over screen
        // stays idle after the load.
        gameOverCanvas.SetActive(false);
        Animator gameOverAnim = gameOverCanvas.AddComponent<Animator>();
        Text gameOverScore = Label("GameOverScore", gameOverCanvas.transform, "0");
        Text gameOverLevel = Label("GameOverLevel", gameOverCanvas.transform, "1");
        Button replayBtn = NewButton("Replay", gameOverCanvas.transform, "replay");
        RectTransform scoreTicket = Ticket("ScoreTicket", gameOverCanvas.transform, 0f);

        GameObject leaderBoard = Make("LeaderBoardManager", null);
        // Inactive like the game-over screen, so the load does not wake its LeaderBoardManager.
        leaderBoard.SetActive(false);
        leaderBoard.AddComponent<LeaderBoardManager>();

        // The managers.
        GameManager game = Manager<GameManager>();
        game.redTargText = redTargText;
        game.greenTargText = greenTargText;
        game.yellowTargText = yellowTargText;
        game.levelText = levelText;
        game.menuCanvas = menu;
        game.gameBoard = gameBoard;
        game.playBtn = playBtn;
        game.pauseBtn = pauseBtn;
        game.rateUsBtn = rateUsBtn;
        game.followInstaBtn = followInstaBtn;
        game.followTwitterBtn = followTwitterBtn;
        game.menuAnimator = menuAnimator;
        game.pointsPref = pointsPref;
        // GameManager gets the score label's GameObject, while ScoreManager gets the same label as
        // a Text.
        game.scoreText = scoreText.gameObject;

        ScoreManager score = Manager<ScoreManager>();
        score.bestScoreText = bestScoreText;
        score.scoreText = scoreText;
        score.bestScoreLabel = bestScoreLabel;
        score.bestScoreMenuText = bestScoreMenuText;
        score.bestLevelText = bestLevelText;
        score.gameOverScore = gameOverScore;
        score.gameOverLevel = gameOverLevel;

        SoundManager sound = Manager<SoundManager>();
        sound.dragAudio = new AudioClip("drag", 0.2f);
        sound.dropAudio = new AudioClip("drop", 0.2f);
        sound.turnAudio = new AudioClip("turn", 0.2f);
        sound.fullColorAudio = new AudioClip("full colour", 0.5f);
        sound.levelChangeAudio = new AudioClip("level up", 1f);
        sound.gameOverAudio = new AudioClip("game over", 1.5f);
        sound.audioSource = sound.gameObject.AddComponent<AudioSource>();
        // Two separate AudioSources on the SoundManager object; only musicSource is given a clip,
        // the 120 s one.
        sound.musicSource = sound.gameObject.AddComponent<AudioSource>();
        sound.musicSource.clip = new AudioClip("music", 120f);
        // The button starts with a sprite named "music and effects", the same name as musicSfx.
        sound.musicBtn = musicBtn;
        sound.musicSfx = new Sprite("music and effects");
        sound.sfxOnly = new Sprite("effects only");
        sound.soundOff = new Sprite("silent");

        // AdsManager is created with no fields set.
        Manager<AdsManager>();

        FlashAnimations flash = Manager<FlashAnimations>();
        flash.targetAnim = targetAnim;
        flash.levelAnim = levelAnim;

        GameOverManager gameOver = Manager<GameOverManager>();
        gameOver.gameOverAnim = gameOverAnim;
        gameOver.gameOverCanvas = gameOverCanvas;
        gameOver.gameBoard = gameBoard;
        gameOver.replayBtn = replayBtn;

        HintMessanger hint = Manager<HintMessanger>();
        hint.hintBtn = hintBtn;
        hint.hintText = hintText;
        hint.hintMsg = "HINT";
        hint.goodLuckMsg = "GOOD LUCK!";
        hint.spMsg = "USE THE SPECIAL PAD!";
        hint.fullColorMsg = "TAP THE FULL PAD!";
        hint.slotsMsg = "THERE ARE FREE SLOTS!";
        hint.checkMsg = "CHECKING...";
        hint.flashPrefab = flashPrefab;

        menuCanvas.gameBoard = gameBoard;
        menuCanvas.leaderBoardManager = leaderBoard;
        menuCanvas.gameboardHider = gameboardHider;
        menuCanvas.contImg = new Sprite("continue");
        menuCanvas.playImg = new Sprite("play");
        menuCanvas.goodLSprite = new Sprite("good luck");
        menuCanvas.reloadBtnSprite = new Sprite("reload");
        // The play and reload buttons start on sprites named "play" and "good luck", the same
        // names as playImg and goodLSprite.
        menuCanvas.reloadBtnImage = reloadBtn.image;
        menuCanvas.playBtnImage = playBtn.image;
        menuCanvas.reloadBtn = reloadBtn;

        ShadowsChanger shadows = Manager<ShadowsChanger>();
        shadows.titleSprites = colours.Select(c => new Sprite("title " + c)).ToArray();
        shadows.baseSprites = colours.Select(c => new Sprite("base " + c)).ToArray();
        shadows.titleImage = titleImage;
        shadows.baseRenderer = baseRenderer;

        ShareManager share = Manager<ShareManager>();
        // Each ticket's Button was added by Ticket on the same object as its rect.
        share.bestTicketBtn = bestTicket.GetComponent<Button>();
        share.scoreTicketBtn = scoreTicket.GetComponent<Button>();
        share.bestTicket = bestTicket;
        share.scoreTicket = scoreTicket;
    }
}

/*
 * Runs the level loop and the main menu. UpdateTargets draws counts of yellow, red and green
 * targets at random, and AddTarget lowers them and awards points. CheckGameLevel, called every
 * frame from Update, moves to the next level once all three reach zero and refreshes the target
 * and level texts. gameStart separates the menu from play: PlayGame sets it, and it decides
 * whether Escape pauses or quits.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameManager : MonoBehaviour
{

    public static GameManager instance;
    public bool gameStart;
    public int redTarget;
    public int greenTarget;
    public int yellowTarget;
    public int gameLevel = 1;
    public enum Color { YELLOW, RED, GREEN };
    public Text redTargText;
    public Text greenTargText;
    public Text yellowTargText;
    public Text levelText;
    public GameObject menuCanvas;
    public GameObject gameBoard;
    public Button playBtn;
    public Button pauseBtn;
    public Button rateUsBtn;
    public Button followInstaBtn;
    public Button followTwitterBtn;
    public Animator menuAnimator;
    public bool howToPlay;
    public GameObject pointsPref;
    public GameObject scoreText;

    void Awake()
    {

        if (instance == null)
        {

            instance = this;

        }
        else
        {

            Destroy(gameObject);

        }

        // Targets are drawn here with gameLevel at 1, which adds exactly one target before the
        // first level is played.
        menuAnimator.SetBool("ShowMenu", true);
        UpdateTargets(gameLevel);

    }

    // Use this for initialization
    void Start()
    {
        playBtn.onClick.AddListener(PlayGame);
        pauseBtn.onClick.AddListener(PauseMenu);
        rateUsBtn.onClick.AddListener(RateUs);
        followInstaBtn.onClick.AddListener(FollowInstagram);
        followTwitterBtn.onClick.AddListener(FollowTwitter);

        gameStart = false;
        howToPlay = false;


    }

    // Update is called once per frame
    void Update()
    {

        CheckGameLevel();

        // GetKey is true on every frame the key is held, so the pause or quit repeats until the
        // key is released.
        if (Input.GetKey(KeyCode.Escape))
        {
            if (gameStart)
            {
                PauseMenu();
            }
            else
            {
                Application.Quit();
            }
        }

        //click to hide how to play.
        if (Input.touchCount > 0 && howToPlay)
        {
            menuAnimator.SetBool("ShowHowToPlay", false);
            howToPlay = false;
        }


    }

    public void AddTarget(GameManager.Color color,GameObject pad)
    {
        // The flash plays on every call, even when that color's target is already zero and no
        // points are given.
        FlashAnimations.instance.TargetAnimation();
        switch (color)
        {

            case GameManager.Color.YELLOW:
                if (yellowTarget > 0)
                {
                 // Points scale with the level: yellow gives 5, green 10 and red 15 per level, so
                 // a red target at level 3 gives 45.
                 ScoreManager.instance.AddScore(gameLevel * 5);
                    Instantiate(pointsPref, pad.transform.position, Quaternion.identity).GetComponent<Points>().ShowPoints(gameLevel*5);
                    yellowTarget--;
                }
                break;
            case GameManager.Color.RED:
                if (redTarget > 0)
                {
                  
               ScoreManager.instance.AddScore(gameLevel * 15);
                Instantiate(pointsPref, pad.transform.position, Quaternion.identity).GetComponent<Points>().ShowPoints(gameLevel*15);
                    redTarget--;

                }
                break;

            case GameManager.Color.GREEN:
                if (greenTarget > 0)
                {
                   ScoreManager.instance.AddScore(gameLevel * 10);
                    Instantiate(pointsPref, pad.transform.position, Quaternion.identity).GetComponent<Points>().ShowPoints(gameLevel*10);
                    greenTarget--;
                }
                   
                break;

        }
    }

    public void CheckGameLevel()
    {

        // The level rises before the bonus is computed, so finishing level 2 gives 3 × 25 = 75
        // points and, since 3 is a multiple of 3, also an ad.
        if (yellowTarget == 0 && redTarget == 0 && greenTarget == 0)
        {
            gameLevel++;
            ScoreManager.instance.AddScore(gameLevel * 25);
            Instantiate(pointsPref, scoreText.transform.position, Quaternion.identity).GetComponent<Points>().ShowBonus(gameLevel*25);
            SoundManager.instance.LevelChangeAudio();
            if (gameLevel % 3 == 0)
            {


                AdsManager.instance.ShowAd();


            }

            FlashAnimations.instance.LevelAnimation();
            // From level 2 on at least two targets are drawn, so the zero check does not fire
            // again on the next frame.
            UpdateTargets(gameLevel);
        }
        levelText.text = gameLevel.ToString();
        redTargText.text = redTarget.ToString();
        yellowTargText.text = yellowTarget.ToString();
        greenTargText.text = greenTarget.ToString();

    }

    public void PlayGame()
    {
        // The board is activated only on the first start. Later calls, such as resuming from
        // pause, just hide the menu.
        if (!gameStart)
        {

            gameBoard.SetActive(true);
            gameStart = true;
            SoundManager.instance.FullColorAudio();

        }

        menuAnimator.SetBool("ShowMenu", false);

    }

    /// <summary>
    /// Shows the menu again without changing gameStart, so the game-over check keeps running behind
    /// it.
    /// </summary>
    void PauseMenu()
    {

        menuCanvas.SetActive(true);
        menuAnimator.SetBool("ShowMenu", true);


    }

    void RateUs()
    {
        Application.OpenURL("market://details?id=com.telreriaproductions.pads");
    }

    void FollowInstagram()
    {
        Application.OpenURL("instagram://user?username=telreria_productions");
     
    }

    void FollowTwitter()
    {
        Application.OpenURL("twitter://user?screen_name=telreria1984");
    }

    /// <summary>
    /// Adds to the current counts, one color per draw: 0–99 gives yellow, 100–199 green and 200–299
    /// red, since Random.Range with integers excludes 300. At level 1 or below it draws level
    /// times, so once at level 1 and never at 0. Higher levels draw level / 2 + 1 times with
    /// integer division, so level 2 gives 2 draws and level 5 gives 3.
    /// </summary>
    void UpdateTargets(int level)
    {



        int random;

        if (level <= 1)
        {

            for (int i = 0; i < level; i++)
            {
                int col = 0;
                random = Random.Range(0, 300);

                if (random >= 0 && random <= 99)
                {

                    col = 0;
                }
                if (random >= 100 && random <= 199)
                {

                    col = 2;
                }
                if (random >= 200 && random <= 300)
                {

                    col = 1;
                }


                switch (col)
                {

                    case 0:
                        yellowTarget++;

                        break;
                    case 2:
                        greenTarget++;

                        break;
                    case 1:
                        redTarget++;

                        break;

                }

            


            }


            return;

        }


        for (int cycle = 0; cycle < ((level / 2) + 1); cycle++)
        {
            int col = 0;
            random = Random.Range(0, 300);

                if (random >= 0 && random <= 99)
                {

                    col = 0;
                }
                if (random >= 100 && random <= 199)
                {

                    col = 2;
                }
                if (random >= 200 && random <= 300)
                {

                    col = 1;
                }


                switch (col)
                {

                    case 0:
                        yellowTarget++;

                        break;
                    case 2:
                        greenTarget++;

                        break;
                    case 1:
                        redTarget++;

                        break;

                }


            


        }



    }



}

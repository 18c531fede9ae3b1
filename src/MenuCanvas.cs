/*
 * Drives the menu canvas. Each frame it plays a sound on a new single touch, once a 2-second start
 * delay has passed, and switches the play and reload button images and the reload button's
 * interactivity according to whether GameManager reports a started game. Its public methods show
 * or hide the board, hide the canvas, open the leaderboard only before a game starts, and reload
 * the game scene after clearing the autosave.
 */
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine;

public class MenuCanvas : MonoBehaviour
{
    public GameObject gameBoard;
    public GameObject leaderBoardManager;
    public GameObject gameboardHider;

    public Sprite contImg;
    public Sprite playImg;
    public Sprite goodLSprite;
    public Sprite reloadBtnSprite;

    public Image reloadBtnImage;
    public Image playBtnImage;

    public Button reloadBtn;

    bool touchEnabled;

    void Start()
    {
        // touchEnabled stays false until this fires, so touches in the first 2 seconds make no
        // sound.
        Invoke("EnableTouch", 2f);
        reloadBtn.onClick.AddListener(ReplayScene);
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.touchCount == 1)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Began)
            {
                if(touchEnabled)
                {
                    SoundManager.instance.DragAudio();
                }

            }
        }

        // Rechecked every frame, so the buttons follow gameStart as soon as it changes.
        if (GameManager.instance.gameStart)
        {
            playBtnImage.sprite = contImg;
            reloadBtnImage.sprite = reloadBtnSprite;
            reloadBtn.interactable = true;
        }
        else
        {
            playBtnImage.sprite = playImg;
            reloadBtnImage.sprite = goodLSprite;
            reloadBtn.interactable = false;
        }
    }

    public void DisableGameboard()
    {
        gameboardHider.SetActive(false);
        gameBoard.SetActive(false);
    }

    public void DisableCanvasMenu()
    {
        this.gameObject.SetActive(false);
    }

    public void EnableGameBoard()
    {
        gameBoard.SetActive(true);
    }

    void EnableTouch()
    {
        touchEnabled = true;
    }

    public void InitializeLeaderBoard()
    {
        if (!GameManager.instance.gameStart)
        {
            leaderBoardManager.SetActive(true);
        }
    }

    public void ReplayScene()
    {
        // The autosave is reset before the scene reload.
        Autosave.instance.ResetAutosave();
        SceneManager.LoadScene("PadsGame");
    }
}

/*
 * Keeps the current score and level and the saved best of each. Best values are read from
 * PlayerPrefs on wake and created at 0 when they are missing. Each frame the texts are refreshed,
 * and a new best score or level is written back. AddScore is the entry point for points and
 * forwards the running total to LeaderBoardManager.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScoreManager : MonoBehaviour
{
    public static ScoreManager instance;

    private int bestLevel, level;

    public int score;
    public int bestScore;
    public Text bestScoreText;
    public Text scoreText;
    public Text bestScoreLabel;
    public Text bestScoreMenuText;
    public Text bestLevelText;
    public Text gameOverScore;
    public Text gameOverLevel;
    

    void Awake()
    {
        if(instance == null)
        {
            instance = this;

        }
        else
        {
            Destroy(this.gameObject);
        }

        if (PlayerPrefs.HasKey("BESTSCORE"))
        {
            bestScore = PlayerPrefs.GetInt("BESTSCORE");
        }
        else
        {
            PlayerPrefs.SetInt("BESTSCORE", 0);
            PlayerPrefs.Save();
        }

        if (PlayerPrefs.HasKey("BESTLEVEL"))
        {
            bestLevel = PlayerPrefs.GetInt("BESTLEVEL");
        }
        else
        {
            PlayerPrefs.SetInt("BESTLEVEL", 0);
            PlayerPrefs.Save();
        }

        score = 0;
        level = 1;
    }

    void Update()
    {

        // The level is pulled from GameManager every frame rather than pushed into this class.
        level = GameManager.instance.gameLevel;
        bestScoreText.text = bestScore.ToString();
        bestScoreMenuText.text = bestScore.ToString();
        bestLevelText.text = bestLevel.ToString();
        gameOverScore.text = score.ToString();
        gameOverLevel.text = level.ToString();
        ShowScore();
        CheckBestScore();
        CheckBestLevel();

    }

    public void AddScore(int points)
    {
        score += points;
        // Passes the running total, not just the points added now.
        LeaderBoardManager.instance.AddScore(score);
    }

    void ShowScore()
    {
        scoreText.text = score.ToString();
    }

    void CheckBestScore()
    {

        // The test uses >=, so with both values at 0 the label already shows a record, and while
        // the score equals the best it is saved again every frame.
        if (score >= bestScore)
        {

            bestScoreLabel.text = "New RECORD";
            bestScoreLabel.color = Color.red;
            bestScore = score;
            PlayerPrefs.SetInt("BESTSCORE", score);
            PlayerPrefs.Save();
        }
    }

    void CheckBestLevel()
    {

        // As with the score, an equal level is saved again on every frame.
        if (level >= bestLevel)
        {

            bestLevel = level;
            PlayerPrefs.SetInt("BESTLEVEL", level);
            PlayerPrefs.Save();
        }
    }
}

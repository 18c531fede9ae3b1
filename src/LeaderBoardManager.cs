/*
 * Keeps one shared instance that starts CloudOnce and submits scores to its high-score
 * leaderboard.
 */
using UnityEngine;
using CloudOnce;

public class LeaderBoardManager : MonoBehaviour
{

    public static LeaderBoardManager instance;
    // Use this for initialization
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
    }

    void Start()
    {
        Cloud.OnInitializeComplete += CloudOnceInitializeComplete;
        Cloud.Initialize(false, true);
    }

    public void CloudOnceInitializeComplete()
    {
        // The handler removes itself, so it runs for one completion only.
        Cloud.OnInitializeComplete -= CloudOnceInitializeComplete;

    }

    public void AddScore(int score)
    {
        Leaderboards.ThePadsHighScore.SubmitScore(score);
    }
}

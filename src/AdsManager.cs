/*
 * Plays Unity Monetization video ads through one shared instance. Start initializes the service,
 * and ShowAd waits in a coroutine until the plain video placement is ready. ShowAdR shows the
 * rewarded placement at once, with a finish callback that reloads the "PadsGame" scene.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Monetization;
using UnityEngine.SceneManagement;

public class AdsManager : MonoBehaviour
{

    private string gameId = "YOUR_GAME_ID";
    public static AdsManager instance;
    public string placementId = "video";
    public string placementIdR = "rewardedVideo";
    private bool testMode = false;



    // Use this for initialization
    void Awake()
    {
        // The first instance becomes the shared one, and any later copy destroys its own game
        // object.
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(gameObject);
        }
    }

    // Use this for initialization
    void Start()
    {
        if (Monetization.isSupported)
        {
            Monetization.Initialize(gameId, testMode);
        }
    }

    public void ShowAd()
    {
        StartCoroutine(ShowAdWhenReady());

    }

    IEnumerator ShowAdWhenReady()
    {
        // Polls every quarter second with no time limit, so the ad appears as soon as the
        // placement is ready.
        while (!Monetization.IsReady(placementId))
        {
            yield return new WaitForSeconds(0.25f);
        }

        // The cast yields null for content that is not a show-ad placement, and then nothing is
        // shown.
        ShowAdPlacementContent ad = Monetization.GetPlacementContent(placementId) as ShowAdPlacementContent;

        if (ad != null)
        {
            ad.Show();
        }
    }

    public void ShowAdR()
    {
        ShowAdCallbacks options = new ShowAdCallbacks();
        options.finishCallback = HandleShowResult;


        ShowAdPlacementContent ad = Monetization.GetPlacementContent(placementIdR) as ShowAdPlacementContent;
        if (ad != null)
        {
            ad.Show(options);
        }

    }

    void HandleShowResult(ShowResult result)
    {
        // Finished, skipped and failed all reload the same scene, so the replay happens whatever
        // the ad did.
        if (result == ShowResult.Finished)
        {
            SceneManager.LoadScene("PadsGame");
        }
        else if (result == ShowResult.Skipped)
        {
            SceneManager.LoadScene("PadsGame");
        }
        else if (result == ShowResult.Failed)
        {
            SceneManager.LoadScene("PadsGame");
        }
    }
}

/*
 * Decides when the board has no move left and then switches to the game-over screen. While
 * gameStart is set, Update calls CheckGameOver every frame. That method sorts the interactable
 * pads by color and asks SummablePads whether any two of the same color fit together, with one of
 * them tried in all four quarter-turn orientations. Once GAMEOVER is true, EndScene is scheduled
 * once, 1.5 seconds later. The replay button is then rewired each frame depending on whether the
 * rewarded ad is ready.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Monetization;
using UnityEngine.UI;

public class GameOverManager : MonoBehaviour {

    /// <summary>
    /// Stays true after the game ends, because Update recomputes it only while gameStart is set and
    /// EndScene clears gameStart. The replay handlers set it back to false.
    /// </summary>
    public bool GAMEOVER;
    GameObject[] pads;
    List<GameObject> redPads;
    List<GameObject> yellowPads;
    List<GameObject> greenPads;
    /// <summary>
    /// Guards the Invoke so that EndScene is scheduled only once per game over.
    /// </summary>
    bool end;
    public Animator gameOverAnim;
    public GameObject gameOverCanvas;
    public GameObject gameBoard;
    public Button replayBtn;

	// Use this for initialization
	void Start () {

        end = false;
        replayBtn.onClick.AddListener(ReplayScene);
        redPads = new List<GameObject>();
        greenPads = new List<GameObject>();
        yellowPads = new List<GameObject>();
        GAMEOVER = false;
       
	}
	
	// Update is called once per frame
	void Update () {
  if (GameManager.instance.gameStart)
        {
            GAMEOVER = CheckGameOver();

        }

      
        

        if (GAMEOVER)
        {

            if (!end)
            {
                end = true;
                Invoke("EndScene", 1.5F);
            }


            if (replayBtn)
            {

                // While a rewarded ad is ready, the button keeps only ReplayScene from Start,
                // which shows the ad and reloads through the callback in AdsManager.
                replayBtn.interactable = Monetization.IsReady(AdsManager.instance.placementIdR);

            }

            // Taken off each frame, so the button holds at most one, and none once an ad is ready.
            replayBtn.onClick.RemoveListener(ReplayWithNoAds);
            if (replayBtn.interactable == false)
            {
                // With no ad ready, the button is made clickable anyway. A click then runs
                // ReplayScene and, because it was added after it, ReplayWithNoAds, which reloads
                // the scene directly.
                replayBtn.onClick.AddListener(ReplayWithNoAds);
                replayBtn.interactable = true;


            }

        }





    }

    bool CheckGameOver()
    {
        redPads.Clear();
        greenPads.Clear();
        yellowPads.Clear();

        pads = GameObject.FindGameObjectsWithTag("_Pad");

        // The check runs only when exactly 26 objects carry the "_Pad" tag; any other count counts
        // as not game over.
        if (pads != null && pads.Length == 26)
        {

            foreach (GameObject pad in pads)
            {

                // A full-color pad, or an interactable special pad, means a move is still
                // possible, so the search stops at the first one found.
                if (pad.GetComponent<Pad>().fullColor)
                {
                    return false; 
                }
                else if (pad.GetComponent<Pad>().specialPadBool && pad.GetComponent<Pad>().interactable)
                {
                    return false;
                }
                else
                {

                    // Pads that are not interactable are left out of the pairs SummablePads tests.
                    if (pad.GetComponent<Pad>().interactable)
                    {

                        switch (pad.GetComponent<Pad>().padColor)
                        {

                            case Pad.Color.YELLOW:
                                yellowPads.Add(pad);
                                break;

                            case Pad.Color.GREEN:
                                greenPads.Add(pad);
                                break;

                            case Pad.Color.RED:
                                redPads.Add(pad);
                                break;

                        }

                    }
                }
            }

            return !SummablePads();


        }
        else
        {

            return false;

        }

    }

    /// <summary>
    /// Returns true when two pads of the same color have 3×3 matrices with no cell set in both,
    /// with the first pad turned by 0, 1, 2 or 3 quarter turns. For example, a pad with only the
    /// top row set and one with only the bottom row set fit at once. Two pads that both have the
    /// centre set never fit, because rotation keeps the centre in place. Red, green and yellow are
    /// checked in turn, and pads of different colors are never paired.
    /// </summary>
    private bool SummablePads()
    {
        bool[,] original = new bool[3,3];
        bool[,] test = new bool[3, 3];

        // Every unordered pair i < j is tried once, and a list with fewer than two pads skips the
        // loop.
        for (int i=0;i<redPads.Count-1;i++)
        {
            for (int column = 0; column < 3; column++)
            {
                for (int row = 0; row < 3; row++)
                {

                    original[row, column] = redPads[i].GetComponent<Pad>().padMatrix[row, column];
                }
            }

            for (int j=i+1;j<redPads.Count;j++)
            {
                // summable stays true only if no cell is true in both matrices, that is, NOT a OR
                // NOT b holds for every cell.
                bool summable = true;

                for (int column = 0; column < 3; column++)
                {
                    for (int row = 0; row < 3; row++)
                    {
                        test[row, column] = redPads[j].GetComponent<Pad>().padMatrix[row, column];
                    }
                }

                for (int column = 0; column < 3; column++)
                {
                    for (int row = 0; row < 3; row++)
                    {

                       summable &=!original[row,column]||!test[row,column];

                    }
                }

                if (summable)
                {
                    return true;
                }

                summable = true;
                // original is rotated in place and not reset for the next j. Because each j tries
                // four consecutive orientations, every pair still sees all four.
                MatrixRotation(original);


                for (int column = 0; column < 3; column++)
                {
                    for (int row = 0; row < 3; row++)
                    {

                        summable &= !original[row, column] || !test[row, column];

                    }
                }

                if (summable)
                {
                    return true;
                }


                summable = true;
                MatrixRotation(original);


                for (int column = 0; column < 3; column++)
                {
                    for (int row = 0; row < 3; row++)
                    {

                        summable &= !original[row, column] || !test[row, column];

                    }
                }

                if (summable)
                {
                    return true;
                }

                summable = true;
                MatrixRotation(original);


                for (int column = 0; column < 3; column++)
                {
                    for (int row = 0; row < 3; row++)
                    {

                        summable &= !original[row, column] || !test[row, column];

                    }
                }

                if (summable)
                {
                    return true;
                }

            }
        }


        // Same pairwise test as for red, applied to the green pads.
        for (int i = 0; i < greenPads.Count - 1; i++)
        {
            for (int column = 0; column < 3; column++)
            {
                for (int row = 0; row < 3; row++)
                {

                    original[row, column] = greenPads[i].GetComponent<Pad>().padMatrix[row, column];
                }
            }

            for (int j = i + 1; j < greenPads.Count; j++)
            {
                bool summable = true;

                for (int column = 0; column < 3; column++)
                {
                    for (int row = 0; row < 3; row++)
                    {
                        test[row, column] = greenPads[j].GetComponent<Pad>().padMatrix[row, column];
                    }
                }

                for (int column = 0; column < 3; column++)
                {
                    for (int row = 0; row < 3; row++)
                    {

                        summable &= !original[row, column] || !test[row, column];

                    }
                }

                if (summable)
                {
                    return true;
                }

                summable = true;
                MatrixRotation(original);


                for (int column = 0; column < 3; column++)
                {
                    for (int row = 0; row < 3; row++)
                    {

                        summable &= !original[row, column] || !test[row, column];

                    }
                }

                if (summable)
                {
                    return true;
                }


                summable = true;
                MatrixRotation(original);


                for (int column = 0; column < 3; column++)
                {
                    for (int row = 0; row < 3; row++)
                    {

                        summable &= !original[row, column] || !test[row, column];

                    }
                }

                if (summable)
                {
                    return true;
                }

                summable = true;
                MatrixRotation(original);


                for (int column = 0; column < 3; column++)
                {
                    for (int row = 0; row < 3; row++)
                    {

                        summable &= !original[row, column] || !test[row, column];

                    }
                }

                if (summable)
                {
                    return true;
                }

            }
        }



        // Same pairwise test as for red, applied to the yellow pads.
        for (int i = 0; i < yellowPads.Count - 1; i++)
        {
            for (int column = 0; column < 3; column++)
            {
                for (int row = 0; row < 3; row++)
                {

                    original[row, column] = yellowPads[i].GetComponent<Pad>().padMatrix[row, column];
                }
            }

            for (int j = i + 1; j < yellowPads.Count; j++)
            {
                bool summable = true;

                for (int column = 0; column < 3; column++)
                {
                    for (int row = 0; row < 3; row++)
                    {
                        test[row, column] = yellowPads[j].GetComponent<Pad>().padMatrix[row, column];
                    }
                }

                for (int column = 0; column < 3; column++)
                {
                    for (int row = 0; row < 3; row++)
                    {

                        summable &= !original[row, column] || !test[row, column];

                    }
                }

                if (summable)
                {
                    return true;
                }

                summable = true;
                MatrixRotation(original);


                for (int column = 0; column < 3; column++)
                {
                    for (int row = 0; row < 3; row++)
                    {

                        summable &= !original[row, column] || !test[row, column];

                    }
                }

                if (summable)
                {
                    return true;
                }


                summable = true;
                MatrixRotation(original);


                for (int column = 0; column < 3; column++)
                {
                    for (int row = 0; row < 3; row++)
                    {

                        summable &= !original[row, column] || !test[row, column];

                    }
                }

                if (summable)
                {
                    return true;
                }

                summable = true;
                MatrixRotation(original);


                for (int column = 0; column < 3; column++)
                {
                    for (int row = 0; row < 3; row++)
                    {

                        summable &= !original[row, column] || !test[row, column];

                    }
                }

                if (summable)
                {
                    return true;
                }

            }
        }








        // No pair fits in any color or orientation, so CheckGameOver reports game over.
        return false;

    }


    /// <summary>
    /// Turns the 3×3 matrix a quarter turn in place, with new[row, column] = old[column, 2 - row].
    /// So old[0, 2] moves to [0, 0] and old[0, 0] moves to [2, 0]. Four calls restore the original,
    /// and the centre never moves.
    /// </summary>
    private void MatrixRotation(bool[,] matrix)
    {
        // A separate copy is needed because each cell reads from a different one, and writing in
        // place would overwrite values not yet moved.
        bool[,] aux = new bool[3,3];

        aux[0, 0] = matrix[0, 2];
        aux[1, 0] = matrix[0, 1];
        aux[2, 0] = matrix[0, 0];
        aux[2, 1] = matrix[1, 0];
        aux[2, 2] = matrix[2, 0];
        aux[1, 2] = matrix[2, 1];
        aux[0, 2] = matrix[2, 2];
        aux[0, 1] = matrix[1, 2];
        aux[1, 1] = matrix[1, 1];

        for (int column = 0; column < 3; column++)
        {
            for (int row = 0; row < 3; row++)
            {

                matrix[row, column] = aux[row, column];
            }
        }



    }

    void EndScene()
    {

        // Removes the autosave flag so a finished game is not reloaded at the next launch.
        Autosave.instance.ResetAutosave();
        end = true;
        SoundManager.instance.GameOverAudio();
        // Clearing gameStart stops CheckGameOver from running and makes Escape quit instead of
        // pausing.
        GameManager.instance.gameStart = false;
        gameBoard.SetActive(false);
        gameOverCanvas.SetActive(true);
        gameOverAnim.SetBool("GameOver", true);

    }


    void ReplayScene()
    {
        
        GAMEOVER = false;
        // The scene reloads only when the finish callback in AdsManager runs, whatever the ad
        // outcome was.
        AdsManager.instance.ShowAdR();
        
    }

    void ReplayWithNoAds()
    {
        GAMEOVER = false;
        // Reloads the scene without showing an ad.
        SceneManager.LoadScene("PadsGame");
    }

   



}

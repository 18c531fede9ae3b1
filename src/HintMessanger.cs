/*
 * Gives the player a hint on request: pressing hintBtn runs CheckGameBoard, which collects the 26
 * tagged pads, sorts the interactable ones by colour and asks SummablePads for two same-coloured
 * pads whose 3x3 matrices can share a board without overlapping, trying four orientations of one
 * of them. A found pair gets flash effects through ShowHint. Otherwise a full-colour or
 * interactable special pad is flashed instead. padSummablePositions carries the pair from
 * SummablePads to ShowHint. Every path schedules ResetText, which restores the red hint label and
 * re-enables the button, so the button is disabled between a press and that reset.
 */
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;

public class HintMessanger : MonoBehaviour
{
    public Button hintBtn;

    public Text hintText;
    public string hintMsg;
    public string goodLuckMsg;
    public string spMsg;
    public string fullColorMsg;
    public string slotsMsg;
    public string checkMsg;

    /// <summary>
    /// Refilled from scratch on every CheckGameBoard call, and each holds only interactable pads of
    /// one colour, in the order FindGameObjectsWithTag returned them.
    /// </summary>
    private List<GameObject> redPads;
    private List<GameObject> yellowPads;
    private List<GameObject> greenPads;

    /// <summary>
    /// Always two entries: SummablePads writes the positions of the matching pair here just before
    /// calling ShowHint, which spawns one flash at each.
    /// </summary>
    private Vector2[] padSummablePositions;

    public GameObject flashPrefab;

    /// <summary>
    /// Red is the idle colour used by ResetText; white is used while a hint or message is on
    /// screen.
    /// </summary>
    Color textRed;
    Color textWhite;



    void Start()
    {
        // Vector4 converts implicitly to Color, read as RGBA with each component in the 0 to 1
        // range.
        textRed = new Vector4(0.8705883f, 0.3098039f, 0.1764706f, 1f);
        textWhite = new Vector4(0.9490197f, 0.9294118f, 0.8117648f, 1f);

        padSummablePositions = new Vector2[2];

        redPads = new List<GameObject>();
        greenPads = new List<GameObject>();
        yellowPads = new List<GameObject>();

        // The button starts disabled and only becomes usable once the delayed ResetText below
        // runs, so goodLuckMsg stays on screen for 5 seconds first.
        hintBtn.interactable = false;

        hintText.text = goodLuckMsg;

        hintBtn.onClick.AddListener(CheckGameBoard);

        Invoke("ResetText", 5f);
    }


    void CheckGameBoard()
    {
        yellowPads.Clear();
        redPads.Clear();
        greenPads.Clear();

        // The button stays disabled until a scheduled ResetText re-enables it. Every branch below
        // schedules one: the summable branch through ShowHint, the others directly.
        hintBtn.interactable = false;

        GameObject[] pads = GameObject.FindGameObjectsWithTag("_Pad");

        // The search only runs when exactly 26 tagged pads exist; any other count, including none,
        // goes to the else branch and shows slotsMsg.
        if (pads != null && pads.Length == 26)
        {
            foreach (GameObject pad in pads)
            {
                // Non-interactable pads and colours other than the three listed are left out, so
                // SummablePads never pairs them.
                if (pad.GetComponent<Pad>().interactable)
                {
                    switch (pad.GetComponent<Pad>().padColor)
                    {
                        case Pad.Color.YELLOW:
                            yellowPads.Add(pad);
                            break;
                        case Pad.Color.RED:
                            redPads.Add(pad);
                            break;
                        case Pad.Color.GREEN:
                            greenPads.Add(pad);
                            break;
                        default:
                            break;
                    }
                }
            }

            // Returning here skips the fallback; ShowHint has already scheduled ResetText, so the
            // button still comes back.
            if (SummablePads())
            {
                return;
            }

            // This fallback runs in the order FindGameObjectsWithTag returns the pads, and it
            // stops at the first hit. A full-colour pad is flashed even when it is not
            // interactable, but a special pad is flashed only if it is interactable. With no hit the
            // label keeps checkMsg until ResetText.
            foreach (GameObject pad in pads)
            {
                if (pad.GetComponent<Pad>().fullColor)
                {
                    hintText.color = textWhite;
                    hintText.text = fullColorMsg;
                    GameObject flash1 = Instantiate(flashPrefab, pad.transform.position, Quaternion.identity);
                    flash1.GetComponent<Animator>().SetBool("LevelEnd", true);
                    Destroy(flash1, 2f);
                    Invoke("ResetText", 3f);
                    return;
                }
                else if (pad.GetComponent<Pad>().specialPadBool)
                {
                    if (pad.GetComponent<Pad>().interactable)
                    {
                        hintText.color = textWhite;
                        hintText.text = spMsg;
                        GameObject flash1 = Instantiate(flashPrefab, pad.transform.position, Quaternion.identity);
                        flash1.GetComponent<Animator>().SetBool("LevelEnd", true);
                        Destroy(flash1, 2f);
                        Invoke("ResetText", 3f);
                        return;
                    }
                }
            }
            // Reached when neither a full-colour pad nor an interactable special pad was found.
            Invoke("ResetText", 3f);
        }
        else
        {
            // The 26-pad condition failed, so no pair search is done at all.
            hintText.color = textWhite;
            hintText.text = slotsMsg;
            Invoke("ResetText", 3f);
        }
    }


    /// <summary>
    /// Scheduled from Start, ShowHint and every CheckGameBoard path; it is the only place that
    /// re-enables hintBtn.
    /// </summary>
    void ResetText()
    {
        hintText.color = textRed;
        hintText.text = hintMsg;
        hintBtn.interactable = true;
    }

    /// <summary>
    /// Returns true on the first pair of same-coloured pads whose occupied cells do not overlap,
    /// after calling ShowHint for them; returns false if no pair in red, then yellow, then green
    /// fits. Only the first pad of a pair is rotated.
    /// </summary>
    bool SummablePads()
    {
        // Set before the search; a successful hint leaves this text up, recoloured white by
        // ShowHint, until ResetText.
        hintText.text = checkMsg;

        // Reused scratch copies of the two pads' matrices, so rotating currentPad never changes
        // the Pad component's own padMatrix.
        bool[,] currentPad = new bool[3, 3];
        bool[,] anotherPad = new bool[3, 3];

        // Stops one short of the end because the inner loop always needs a later pad; with zero or
        // one red pad neither loop runs.
        for (int currentPadIndex = 0; currentPadIndex < redPads.Count - 1; currentPadIndex++)
        {
            for (int i = 0; i < 3; i++)
            {
                for (int j = 0; j < 3; j++)
                {
                    // Loaded once per first pad, so the rotations done for one second pad carry
                    // over to the next second pad in this loop.
                    currentPad[i, j] = redPads[currentPadIndex].GetComponent<Pad>().padMatrix[i, j];
                }
            }


            // Starting after currentPadIndex visits each unordered pair once: with 3 red pads the
            // pairs are (0,1), (0,2), (1,2).
            for (int secondPadIndex = currentPadIndex + 1; secondPadIndex < redPads.Count; secondPadIndex++)
            {
                bool summable = true;

                for (int i = 0; i < 3; i++)
                {
                    for (int j = 0; j < 3; j++)
                    {
                        anotherPad[i, j] = redPads[secondPadIndex].GetComponent<Pad>().padMatrix[i, j];
                    }
                }

                for (int i = 0; i < 3; i++)
                {
                    for (int j = 0; j < 3; j++)
                    {
                        // A cell fails only when both matrices have it set, so summable stays true
                        // exactly when the two shapes are disjoint. Example: both pads having only
                        // [0,0] set gives false here.
                        summable &= !currentPad[i, j] || !anotherPad[i, j];
                    }
                }

                if (summable)
                {
                    // Positions must be stored before ShowHint, which reads them to place the
                    // flashes.
                    padSummablePositions[0] = redPads[currentPadIndex].transform.position;
                    padSummablePositions[1] = redPads[secondPadIndex].transform.position;
                    ShowHint();
                    return true;
                }

                // Reset before turning currentPad 90 degrees; the three following checks compare
                // its 90, 180 and 270 degree turns against the unrotated second pad. In the [0,0]
                // example above, one turn moves the set cell to [2,0], so the next check passes.
                summable = true;

            //Rotar la matriz primera
            MatrixRotation(currentPad);

                for (int i = 0; i < 3; i++)
                {
                    for (int j = 0; j < 3; j++)
                    {
                        summable &= !currentPad[i, j] || !anotherPad[i, j];
                    }
                }

                if (summable)
                {
                    padSummablePositions[0] = redPads[currentPadIndex].transform.position;
                    padSummablePositions[1] = redPads[secondPadIndex].transform.position;
                    ShowHint();
                    return true;
                }
                summable = true;

            //Rotar la matriz
            MatrixRotation(currentPad);

                for (int i = 0; i < 3; i++)
                {
                    for (int j = 0; j < 3; j++)
                    {
                        summable &= !currentPad[i, j] || !anotherPad[i, j];
                    }
                }

                if (summable)
                {
                    padSummablePositions[0] = redPads[currentPadIndex].transform.position;
                    padSummablePositions[1] = redPads[secondPadIndex].transform.position;
                    ShowHint();
                    return true;
                }

                summable = true;

            //Rotar la matriz
            MatrixRotation(currentPad);

                for (int i = 0; i < 3; i++)
                {
                    for (int j = 0; j < 3; j++)
                    {
                        summable &= !currentPad[i, j] || !anotherPad[i, j];
                    }
                }

                if (summable)
                {
                    padSummablePositions[0] = redPads[currentPadIndex].transform.position;
                    padSummablePositions[1] = redPads[secondPadIndex].transform.position;
                    ShowHint();
                    return true;
                }
            }

        }


        // Same search as the red block, run only if no red pair fit.
        for (int currentPadIndex = 0; currentPadIndex < yellowPads.Count - 1; currentPadIndex++)
        {
            for (int i = 0; i < 3; i++)
            {
                for (int j = 0; j < 3; j++)
                {
                    currentPad[i, j] = yellowPads[currentPadIndex].GetComponent<Pad>().padMatrix[i, j];
                }
            }

            for (int secondPadIndex = currentPadIndex + 1; secondPadIndex < yellowPads.Count; secondPadIndex++)
            {
                bool summable = true;

                for (int i = 0; i < 3; i++)
                {
                    for (int j = 0; j < 3; j++)
                    {
                        anotherPad[i, j] = yellowPads[secondPadIndex].GetComponent<Pad>().padMatrix[i, j];
                    }
                }

                for (int i = 0; i < 3; i++)
                {
                    for (int j = 0; j < 3; j++)
                    {
                        summable &= !currentPad[i, j] || !anotherPad[i, j];
                    }
                }

                if (summable)
                {
                    padSummablePositions[0] = yellowPads[currentPadIndex].transform.position;
                    padSummablePositions[1] = yellowPads[secondPadIndex].transform.position;
                    ShowHint();
                    return true;
                }


                summable = true;

            //Rotar la matriz
            MatrixRotation(currentPad);

                for (int i = 0; i < 3; i++)
                {
                    for (int j = 0; j < 3; j++)
                    {
                        summable &= !currentPad[i, j] || !anotherPad[i, j];
                    }
                }

                if (summable)
                {
                    padSummablePositions[0] = yellowPads[currentPadIndex].transform.position;
                    padSummablePositions[1] = yellowPads[secondPadIndex].transform.position;
                    ShowHint();
                    return true;
                }
                summable = true;

                //Rotar la matriz
                MatrixRotation(currentPad);

                for (int i = 0; i < 3; i++)
                {
                    for (int j = 0; j < 3; j++)
                    {
                        summable &= !currentPad[i, j] || !anotherPad[i, j];
                    }
                }

                if (summable)
                {
                    padSummablePositions[0] = yellowPads[currentPadIndex].transform.position;
                    padSummablePositions[1] = yellowPads[secondPadIndex].transform.position;
                    ShowHint();
                    return true;
                }


                summable = true;

            //Rotar la matriz
            MatrixRotation(currentPad);
                for (int i = 0; i < 3; i++)
                {
                    for (int j = 0; j < 3; j++)
                    {
                        summable &= !currentPad[i, j] || !anotherPad[i, j];
                    }
                }

                if (summable)
                {
                    padSummablePositions[0] = yellowPads[currentPadIndex].transform.position;
                    padSummablePositions[1] = yellowPads[secondPadIndex].transform.position;
                    ShowHint();
                    return true;
                }
            }
        }


        // Same search for green, the last colour tried.
        for (int currentPadIndex = 0; currentPadIndex < greenPads.Count - 1; currentPadIndex++)
        {
            for (int i = 0; i < 3; i++)
            {
                for (int j = 0; j < 3; j++)
                {
                    currentPad[i, j] = greenPads[currentPadIndex].GetComponent<Pad>().padMatrix[i, j];
                }
            }

            for (int secondPadIndex = currentPadIndex + 1; secondPadIndex < greenPads.Count; secondPadIndex++)
            {
                bool summable = true;

                for (int i = 0; i < 3; i++)
                {
                    for (int j = 0; j < 3; j++)
                    {
                        anotherPad[i, j] = greenPads[secondPadIndex].GetComponent<Pad>().padMatrix[i, j];
                    }
                }

                for (int i = 0; i < 3; i++)
                {
                    for (int j = 0; j < 3; j++)
                    {
                        summable &= !currentPad[i, j] || !anotherPad[i, j];
                    }
                }

                if (summable)
                {
                    padSummablePositions[0] = greenPads[currentPadIndex].transform.position;
                    padSummablePositions[1] = greenPads[secondPadIndex].transform.position;
                    ShowHint();
                    return true;
                }

                summable = true;

            //Rotar la matriz
            MatrixRotation(currentPad);

                for (int i = 0; i < 3; i++)
                {
                    for (int j = 0; j < 3; j++)
                    {
                        summable &= !currentPad[i, j] || !anotherPad[i, j];
                    }
                }

                if (summable)
                {
                    padSummablePositions[0] = greenPads[currentPadIndex].transform.position;
                    padSummablePositions[1] = greenPads[secondPadIndex].transform.position;
                    ShowHint();
                    return true;
                }

                summable = true;

                //Rotar la matriz
                MatrixRotation(currentPad);

                for (int i = 0; i < 3; i++)
                {
                    for (int j = 0; j < 3; j++)
                    {
                        summable &= !currentPad[i, j] || !anotherPad[i, j];
                    }
                }

                if (summable)
                {
                    padSummablePositions[0] = greenPads[currentPadIndex].transform.position;
                    padSummablePositions[1] = greenPads[secondPadIndex].transform.position;
                    ShowHint();
                    return true;
                }

                summable = true;

            //Rotar la matriz
            MatrixRotation(currentPad);

                for (int i = 0; i < 3; i++)
                {
                    for (int j = 0; j < 3; j++)
                    {
                        summable &= !currentPad[i, j] || !anotherPad[i, j];
                    }
                }

                if (summable)
                {
                    padSummablePositions[0] = greenPads[currentPadIndex].transform.position;
                    padSummablePositions[1] = greenPads[secondPadIndex].transform.position;
                    ShowHint();
                    return true;
                }
            }
        }

        // No pair fit in any colour; CheckGameBoard then falls back to flashing a single pad.
        return false;
    }

    /// <summary>
    /// Turns a 3x3 matrix 90 degrees counter-clockwise in place, so four calls bring it back to its
    /// starting orientation.
    /// </summary>
    void MatrixRotation(bool[,] matrix)
    {
        // A separate buffer is needed because writing straight into matrix would overwrite cells
        // still to be read.
        bool[,] temp = new bool[3, 3];

        // Each cell follows temp[i, j] = matrix[j, 2 - i]: the top row becomes the left column, so
        // matrix[0, 2] lands at temp[0, 0] and matrix[0, 0] at temp[2, 0]. The centre cell stays
        // where it is.
        temp[0, 0] = matrix[0, 2];
        temp[1, 0] = matrix[0, 1];
        temp[2, 0] = matrix[0, 0];

        temp[2, 1] = matrix[1, 0];
        temp[2, 2] = matrix[2, 0];

        temp[1, 2] = matrix[2, 1];
        temp[0, 2] = matrix[2, 2];
        temp[0, 1] = matrix[1, 2];

        temp[1, 1] = matrix[1 ,1];

        // The result is written back into the caller's array, which is how SummablePads sees the
        // rotated currentPad.
        for (int i = 0; i < 3; i++)
        {
            for (int j = 0; j < 3; j++)
            {
                matrix[j,i] = temp[j,i];
            }
        }
    }


    /// <summary>
    /// Flashes both stored pad positions, removes the flashes after 2 seconds, and restores the
    /// label after 3; the text itself is left as SummablePads set it.
    /// </summary>
    void ShowHint()
    {
        hintText.color = textWhite;
        GameObject flash1 = Instantiate(flashPrefab, padSummablePositions[0], Quaternion.identity);
        GameObject flash2 = Instantiate(flashPrefab, padSummablePositions[1], Quaternion.identity);
        flash1.GetComponent<Animator>().SetBool("LevelEnd", true);
        flash2.GetComponent<Animator>().SetBool("LevelEnd", true);
        Destroy(flash1, 2f);
        Destroy(flash2, 2f);
        Invoke("ResetText", 3f);
    }
}

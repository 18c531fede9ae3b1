/*
 * A single pad tile: a 3×3 grid of filled cells in one of three colors, or a special pad with
 * every cell filled. Start rolls a color and, for colored pads, a few random cells scaled by the
 * game level. InitPadColor turns padMatrix into a per-cell sprite array, and PadRenderer copies
 * that array to the nine renderers each frame. While the game runs, touch input lets the player
 * drag the pad, tap it to rotate, and drop it on a slot, where it either takes a free slot or
 * merges with a same-color pad whose cells do not overlap. A pad with all nine cells filled is
 * cleared by a tap, and a special pad dropped on another pad clears every placed, interactable pad
 * of that color.
 */
using System.Collections.Generic;
using UnityEngine;

public class Pad : MonoBehaviour
{
    /// <summary>
    /// The casts to GameManager.Color in this class map by numeric value, so the order of members
    /// here must line up with that enum.
    /// </summary>
    public enum Color { YELLOW, RED, GREEN, SPECIAL };
    public Color padColor;

    /// <summary>
    /// Defaults to true and is set again when the pad lands in a slot; SeekAndDestroy only sweeps
    /// pads with this flag set.
    /// </summary>
    public bool placed = true;

    [SerializeField] public Sprite[] yellowSprites;
    [SerializeField] public Sprite[] greenSprites;
    [SerializeField] public Sprite[] redSprites;
    [SerializeField] public Sprite[] specialSprites;

    /// <summary>
    /// Indexed [column, row], 0..2 each, with true meaning the cell is filled; [0,0] is the
    /// upper-left cell.
    /// </summary>
    public bool[,] padMatrix;

    public Sprite yellowBack, redBack, greenBack;
    public SpriteRenderer UL, UC, UR, CL, CC, CR, DL, DC, DR;
    /// <summary>
    /// Only the array for the current padColor is built, and the others stay null, so padColor and
    /// InitPadColor must stay in step before PadRenderer runs.
    /// </summary>
    private Sprite[,] yellowPad, greenPad, redPad, specialPad;
    private int gameLevel;


    public float speed = 0;

    /// <summary>
    /// World position the pad returns to after a rejected drop; it is refreshed after every drop,
    /// so the last accepted place becomes the new home.
    /// </summary>
    [SerializeField] public Vector2 startPosition;
    public bool movingAction;
    /// <summary>
    /// Set on touch begin and touch end; their difference decides whether a release counts as a
    /// tap.
    /// </summary>
    private float startTime, endTime;
    private float timeCount;
    /// <summary>
    /// Upper limit, in seconds, for a press-and-release to rotate the pad rather than only move it.
    /// </summary>
    public float singleTapSeconds;
    private Animator padAnimator;
    /// <summary>
    /// Cleared once the pad is being removed, so it ignores touches and can no longer be merged
    /// with or swept.
    /// </summary>
    public bool interactable;
    public bool fullColor;
    public SpriteRenderer padBackground;
    /// <summary>
    /// Set by InitColor or LoadPad for the special color; it switches drop handling to
    /// SpecialPadEffector and turns off tap rotation.
    /// </summary>
    public bool specialPadBool;
    private GameObject[] pads;
    private List<GameObject> colorPads;
    public GameObject pointsPref;


    void Awake()
    {      
        specialPadBool = false;
        movingAction = false;
        padAnimator = GetComponent<Animator>();
        interactable = true;
    }

    private void Start()
    {

        // Read once, so a later level change does not alter how many cells an already spawned pad
        // gets.
        gameLevel = GameManager.instance.gameLevel;
        padColor = InitColor();

        // Colored pads start empty and then get random cells; a special pad is fully filled
        // instead.
        if (padColor != Color.SPECIAL)
        {
            ResetMatrix();
            InitMatrix(gameLevel);

        }
        else
        {
            SetSpecialMatrix();
        }

        // The spawner also overwrites startPosition for the pad it moves onto its base.
        startPosition = transform.position;
        InitPadColor(padColor);

    }

    // Update is called once per frame
    void Update()
    {
        PadRenderer(padColor);
        if (GameManager.instance.gameStart)
        {
            DragNDrop();
        }
        // Special pads are all filled but are forced to non-full, so a tap never clears them as a
        // completed pad.
        if (padColor != Color.SPECIAL)
        {
            fullColor = CheckFullColor();
        }
        else
        {
            fullColor = false;
        }
        
        
    }

    /// <summary>
    /// Integer Random.Range excludes its upper bound, so rand is 0..909: yellow, red and green each
    /// get 300 of the 910 values (about 33%), and special gets 900..909, 10 of 910 (about 1.1%).
    /// </summary>
    public Color InitColor()
    {
        int rColor = 0;

        int rand = UnityEngine.Random.Range(0, 910);

        if(rand >= 0 && rand <= 299)
        {
            rColor = 0;
        }

        if(rand >= 300 && rand <= 599)
        {
            rColor = 1;
        }

        if(rand >= 600 && rand <= 899)
        {
            rColor = 2;
        }

        if(rand >= 900 && rand <= 910)
        {
            specialPadBool = true;
            rColor = 3;
        }

        return (Color)rColor;
    }

    /// <summary>
    /// factor grows from 3 to 8 by level band. Random.Range(1, factor*100) gives 1..factor*100-1,
    /// and integer division by 100 yields 0..factor-1, with 0 raised to 1. Example: level 4 gives
    /// factor 4, values 1..399, and N of 1..3. Each pass picks one of nine cells evenly, and a
    /// repeated pick stays true, so the pad can end with fewer than N filled cells.
    /// </summary>
    public void InitMatrix(int level)
    {
        int factor = 0;

        if(level < 3)
        {
            factor = 3;
        }

        if (level >= 3 && level < 6)
        {
            factor = 4;
        }

        if(level >= 6 && level < 9)
        {
            factor = 5;
        }

        if(level >= 9 && level < 12)
        {
            factor = 6;
        }

        if(level >= 12 && level < 20)
        {
            factor = 7;
        }

        if(level >= 20)
        {
            factor = 8;
        }

        int N = UnityEngine.Random.Range(1, factor * 100) / 100;

        if(N < 1)
        {
            N = 1;
        }

        for(int i = 0; i < N; i++)
        {
            int ii = 0, jj = 0;
            // Each band of 100 values maps to one index, 0, 1 or 2, giving every row and column a
            // one-in-three chance.
            int rand = UnityEngine.Random.Range(0, 300);
            int rand2 = UnityEngine.Random.Range(0, 300);

            if (rand >= 0 && rand <= 99)
            {
                ii = 0;
            }
            if (rand >= 100 && rand <= 199)
            {
                ii = 1;
            }
            if (rand >= 200 && rand <= 300)
            {
                ii = 2;
            }

            if (rand2 >= 0 && rand2 <= 99)
            {
                jj = 0;
            }
            if (rand2 >= 100 && rand2 <= 199)
            {
                jj = 1;
            }
            if (rand2 >= 200 && rand2 <= 300)
            {
                jj = 2;
            }

            padMatrix[ii, jj] = true;
        }
    }

    /// <summary>
    /// Rebuilds the sprite array for color from padMatrix: a filled cell gets the color's sprite
    /// for that cell position, and an empty cell gets null. It must run after any change to
    /// padMatrix or padColor, because PadRenderer reads only these arrays.
    /// </summary>
    public void InitPadColor(Color color)
    {
        // cellIndex is the flat index row*3 + column, for 0..8. Each sprite array therefore
        // needs nine entries, one for each cell position.
        int cellIndex = 0;

        switch (color)
        {
            case Color.YELLOW:

                yellowPad = new Sprite[3, 3];
                // The outer i is the second index and the inner j the first, so cellIndex runs
                // [0,0]=0, [1,0]=1, [2,0]=2, [0,1]=3 and so on up to [2,2]=8.
                for(int i = 0; i < 3; i++)
                {
                    for(int j = 0; j < 3; j++)
                    {
                        if (padMatrix[j, i])
                        {
                            yellowPad[j, i] = yellowSprites[cellIndex];
                        }
                        else
                        {
                            yellowPad[j, i] = null;
                        }

                        cellIndex++;
                    }
                }
                break;

            case Color.RED:

                redPad = new Sprite[3, 3];
                for (int i = 0; i < 3; i++)
                {
                    for (int j = 0; j < 3; j++)
                    {
                        if (padMatrix[j, i])
                        {
                            redPad[j, i] = redSprites[cellIndex];
                        }
                        else
                        {
                            redPad[j, i] = null;
                        }

                        cellIndex++;
                    }
                }
                break;

            case Color.GREEN:

                greenPad = new Sprite[3, 3];
                for (int i = 0; i < 3; i++)
                {
                    for (int j = 0; j < 3; j++)
                    {
                        if (padMatrix[j, i])
                        {
                            greenPad[j, i] = greenSprites[cellIndex];
                        }
                        else
                        {
                            greenPad[j, i] = null;
                        }

                        cellIndex++;
                    }
                }
                break;

            case Color.SPECIAL:

                specialPad = new Sprite[3, 3];
                for (int i = 0; i < 3; i++)
                {
                    for (int j = 0; j < 3; j++)
                    {
                        if (padMatrix[j, i])
                        {
                            // A new array already holds null in every slot, so leaving empty cells
                            // unassigned gives the same result as the other colors.
                            specialPad[j, i] = specialSprites[cellIndex];
                        }

                        cellIndex++;
                    }
                }
                break;

            default: break;
        }
    }

    /// <summary>
    /// Each renderer reads one fixed [column, row] cell, so UL gets [0,0], UR gets [2,0] and DR
    /// gets [2,2].
    /// </summary>
    public void PadRenderer(Color color)
    {
        switch (color)
        {
            case Color.YELLOW:

                padBackground.sprite = yellowBack;
                UL.sprite = yellowPad[0, 0];
                UC.sprite = yellowPad[1, 0];
                UR.sprite = yellowPad[2, 0];
                CL.sprite = yellowPad[0, 1];
                CC.sprite = yellowPad[1, 1];
                CR.sprite = yellowPad[2, 1];
                DL.sprite = yellowPad[0, 2];
                DC.sprite = yellowPad[1, 2];
                DR.sprite = yellowPad[2, 2];

                break;

            case Color.RED:

                padBackground.sprite = redBack;
                UL.sprite = redPad[0, 0];
                UC.sprite = redPad[1, 0];
                UR.sprite = redPad[2, 0];
                CL.sprite = redPad[0, 1];
                CC.sprite = redPad[1, 1];
                CR.sprite = redPad[2, 1];
                DL.sprite = redPad[0, 2];
                DC.sprite = redPad[1, 2];
                DR.sprite = redPad[2, 2];
                break;

            case Color.GREEN:

                padBackground.sprite = greenBack;
                UL.sprite = greenPad[0, 0];
                UC.sprite = greenPad[1, 0];
                UR.sprite = greenPad[2, 0];
                CL.sprite = greenPad[0, 1];
                CC.sprite = greenPad[1, 1];
                CR.sprite = greenPad[2, 1];
                DL.sprite = greenPad[0, 2];
                DC.sprite = greenPad[1, 2];
                DR.sprite = greenPad[2, 2];
                break;

            case Color.SPECIAL:

                // Special pads show no background, only their cell sprites.
                padBackground.sprite = null;
                UL.sprite = specialPad[0, 0];
                UC.sprite = specialPad[1, 0];
                UR.sprite = specialPad[2, 0];
                CL.sprite = specialPad[0, 1];
                CC.sprite = specialPad[1, 1];
                CR.sprite = specialPad[2, 1];
                DL.sprite = specialPad[0, 2];
                DC.sprite = specialPad[1, 2];
                DR.sprite = specialPad[2, 2];
                break;
            default: break;
        }
    }

    /// <summary>
    /// Allocates a fresh grid rather than clearing the old one, so any other reference to the
    /// previous array keeps its values.
    /// </summary>
    public void ResetMatrix()
    {
        padMatrix = new bool[3, 3];

        for (int i = 0; i < 3; i++)
        {
            for (int j = 0; j < 3; j++)
            {

                padMatrix[j, i] = false;
            }
        }
    }

    public void SetSpecialMatrix()
    {
        padMatrix = new bool[3, 3];

        for (int i = 0; i < 3; i++)
        {
            for (int j = 0; j < 3; j++)
            {
                padMatrix[j, i] = true;
            }
        }
    }

    /// <summary>
    /// Only the first touch is read. Every pad runs this each frame, so the touched collider is
    /// compared with this object to decide whether this pad reacts when a touch begins. The end
    /// phase, however, runs drop handling for every interactable pad, and a pad that was not moved
    /// simply lands back on its own startPosition.
    /// </summary>
    void DragNDrop()
    {

        if (interactable)
        {
            timeCount = 0f;
            if (Input.touchCount > 0)
            {
                Touch touch = Input.GetTouch(0);

                LayerMask thisLayerMask = LayerMask.GetMask("PadLayer");
                // The point test is done in world space, and only colliders on PadLayer count, so
                // a slot under the finger is ignored here.
                Collider2D touchedPad = Physics2D.OverlapPoint(Camera.main.ScreenToWorldPoint(touch.position), thisLayerMask);

                switch (touch.phase)
                {

                    case TouchPhase.Began:

                        if (touchedPad != null && touchedPad.gameObject == this.gameObject)
                        {
                            // A full pad is cleared on touch: its collider is turned off so later
                            // hits miss it, it is reported to GameManager and animated, and it is
                            // destroyed after half a second. The break leaves the switch, so no
                            // drag starts.
                            if (touchedPad.gameObject.GetComponent<Pad>().fullColor)
                            {
                                GetComponent<BoxCollider2D>().enabled = false;
                                interactable = false;
                                GameManager.instance.AddTarget((GameManager.Color)padColor, this.gameObject);
                                SoundManager.instance.FullColorAudio();
                                padAnimator.SetBool("FullColor", true);
                                Destroy(this.gameObject, 0.5f);
                                break;
                            }

                            SoundManager.instance.DragAudio();
                            movingAction = true;
                            // Start of the press, compared with the release time to detect a tap.
                            startTime = Time.time;

                        }

                        break;

                    case TouchPhase.Moved:

                        // movingAction is set only by this pad's own touch begin, so other pads
                        // ignore the move.
                        if (movingAction)
                        {
                            padAnimator.SetBool("Drag", true);
                            Vector2 worldPosition = Camera.main.ScreenToWorldPoint(touch.position);
                            transform.position = worldPosition;
                        }

                        break;

                    case TouchPhase.Ended:

                        padAnimator.SetBool("Drag", false);
                        endTime = Time.time;
                        if (touchedPad != null && touchedPad.gameObject == this.gameObject)
                        {

                            if (!touchedPad.gameObject.GetComponent<Pad>().fullColor)
                            {
                                SoundManager.instance.DropAudio();

                                // Example: with singleTapSeconds at 0.2, a press at 5.00 released
                                // at 5.15 gives 0.15 and rotates the pad; a release at 5.30 gives
                                // 0.30 and only drops it.
                                timeCount = endTime - startTime;

                                if (timeCount > 0f && timeCount < singleTapSeconds && !specialPadBool)
                                {
                                    // This only starts the animation and sound; the grid itself is
                                    // turned by MatrixRotation.
                                    PadRotation();
                                }
                            }

                        }

                        movingAction = false;

                        if (!specialPadBool)
                        {
                            CheckPositionAndSum();
                        }
                        else
                        {
                            SpecialPadEffector();
                        }


                        break;

                    default: break;
                }
            }
        }
    }

    void PadRotation()
    {
        padAnimator.SetBool("StartRotation", true);
        SoundManager.instance.TurnAudio();
    }

    void StopRotation()
    {
        padAnimator.SetBool("StartRotation", false);
    }

    void MatrixRotationCaller()
    {
        MatrixRotation(padMatrix);
    }

    /// <summary>
    /// Turns the grid a quarter turn clockwise in [column, row] terms: the old lower-left [0,2]
    /// moves to the upper-left [0,0], and the old upper-left moves to the upper-right [2,0]. The
    /// result is built in a separate array because matrix is padMatrix itself, and writing in place
    /// would overwrite cells still to be read. The sprites are rebuilt afterwards.
    /// </summary>
    void MatrixRotation(bool[,] matrix)
    {
        bool[,] matrixRotated = new bool[3, 3];

        matrixRotated[0, 0] = matrix[0, 2];
        matrixRotated[1, 0] = matrix[0, 1];
        matrixRotated[2, 0] = matrix[0, 0];
        matrixRotated[2, 1] = matrix[1, 0];
        matrixRotated[2, 2] = matrix[2, 0];
        matrixRotated[1, 2] = matrix[2, 1];
        matrixRotated[0, 2] = matrix[2, 2];
        matrixRotated[0, 1] = matrix[1, 2];
        matrixRotated[1, 1] = matrix[1, 1];

        for(int i = 0; i < 3; i++)
        {
            for (int j = 0; j < 3; j++)
            {
                padMatrix[j, i] = matrixRotated[j, i];
            }
        }

        InitPadColor(padColor);
    }

    /// <summary>
    /// Decides where a dropped colored pad ends up, using the slot under the pad's center. A free
    /// slot takes the pad. An occupied slot takes it only if the other pad has the same color, is a
    /// different object, is interactable, and shares no filled cell; then the grids are combined
    /// into this pad, which becomes the slot's pad, and the other pad is destroyed. Every other
    /// case sends the pad back to startPosition.
    /// </summary>
    void CheckPositionAndSum()
    {
        LayerMask slotLayerMask = LayerMask.GetMask("SlotLayer");
        Collider2D slotHit = Physics2D.OverlapPoint(new Vector2(transform.position.x, transform.position.y), slotLayerMask);

        if (slotHit && slotHit.CompareTag("_Slot"))
        {
            GameObject slot = slotHit.gameObject;
            if (slot.GetComponent<Slot>().freeSlot)
            {
                transform.position = slot.transform.position;
                placed = true;

                if (GameManager.instance.gameStart)
                {
                    // Save runs one second later, by name through Invoke, and only while the game
                    // has started.
                    Invoke("Save", 1f);
                }
            }
            else
            {


                GameObject otherPad = slot.GetComponent<Slot>().pad;

                if (otherPad.GetComponent<Pad>().padColor == padColor)
                {

                    if (this.gameObject != otherPad)
                    {
                        // Example: if this pad fills [0,0] and the other fills [0,0] and [1,1],
                        // the shared [0,0] makes sum false and the pad goes back. If the other
                        // filled only [1,1], the merged pad fills [0,0] and [1,1].
                        bool sum = true;
                        for (int i = 0; i < 3; i++)
                        {
                            for (int j = 0; j < 3; j++)
                            {
                                if (padMatrix[j, i] && otherPad.GetComponent<Pad>().padMatrix[j, i])
                                {
                                    sum = false;
                                }
                            }
                        }

                        if (sum && otherPad.GetComponent<Pad>().interactable)
                        {
                            placed = true;
                            for (int i = 0; i < 3; i++)
                            {
                                for (int j = 0; j < 3; j++)
                                {
                                    if (!padMatrix[j, i])
                                    {
                                        padMatrix[j, i] = otherPad.GetComponent<Pad>().padMatrix[j, i];
                                    }
                                }
                            }

                            // The slot is pointed at this pad before the other pad is destroyed a
                            // few lines below.
                            slot.GetComponent<Slot>().pad = this.gameObject;
                            transform.position = slot.transform.position;

                            SoundManager.instance.DropAudio();
                            // DestroyImmediate removes the other pad at once rather than at the
                            // end of the frame, so later tag searches in the same frame no longer
                            // find it.
                            DestroyImmediate(otherPad);
                            InitPadColor(padColor);


                            if (GameManager.instance.gameStart)
                            {
                                Invoke("Save", 1f);
                            }

                        }
                        else
                        {
                            transform.position = startPosition;
                        }
                    }
                    else
                    {

                        transform.position = startPosition;
                    }
                }
                else
                {

                    transform.position = startPosition;
                }

            }
        }
        else
        {

            transform.position = startPosition;
        }

        // Whatever the outcome, the final position becomes the new home for the next drop.
        startPosition = transform.position;
    }

    /// <summary>
    /// Drop handling for a special pad. On a free slot it just stays there. On a slot that holds
    /// another interactable pad, it clears that pad and, through SeekAndDestroy, every placed,
    /// interactable pad of that color. It awards 10 points for the target plus 10 for each swept
    /// pad, then destroys itself and the target after half a second.
    /// </summary>
    void SpecialPadEffector()
    {
        LayerMask slotLayerMask = LayerMask.GetMask("SlotLayer");
        Collider2D slotHit = Physics2D.OverlapPoint(new Vector2(transform.position.x, transform.position.y), slotLayerMask);

        if (slotHit && slotHit.CompareTag("_Slot"))
        {
            GameObject slot = slotHit.gameObject;
            if (slot.GetComponent<Slot>().freeSlot)
            {
                transform.position = slot.transform.position;
                placed = true;

            }
            else
            {
                GameObject otherPad = slot.GetComponent<Slot>().pad;

                if (otherPad.GetComponent<Pad>().interactable)
                {

                    if (this.gameObject != otherPad)
                    {
                        placed = true;

                        Color otherColor = otherPad.GetComponent<Pad>().padColor;
                        // Marked non-interactable before SeekAndDestroy runs, so the sweep skips
                        // it and it is not reported or scored twice.
                        otherPad.GetComponent<Pad>().interactable = false;
                        GameManager.instance.AddTarget((GameManager.Color)otherColor, otherPad);
                        SoundManager.instance.FullColorAudio();
                        otherPad.GetComponent<Animator>().SetBool("FullColor", true);
                        padAnimator.SetBool("FullColor", true);
                        SeekAndDestroy(otherColor);
                        ScoreManager.instance.AddScore(10);
                        Instantiate(pointsPref, transform.position, Quaternion.identity).GetComponent<Points>().ShowPoints(10);
                        Destroy(otherPad, 0.5f);
                        Destroy(this.gameObject, 0.5f);

                    }
                    else
                    {

                        transform.position = startPosition;
                    }
                }
                else
                {

                    transform.position = startPosition;
                }

            }
        }
        else
        {

            transform.position = startPosition;
        }

        startPosition = transform.position;
    }

    /// <summary>
    /// True only when all nine cells are filled; one empty cell makes the &amp;&amp; chain false
    /// for good.
    /// </summary>
    bool CheckFullColor()
    {
        bool check = true;

        for(int i = 0; i < 3; i++)
        {
            for(int j = 0; j < 3; j++)
            {
                check = check && padMatrix[j, i];
            }
        }

        return check;
    }

    /// <summary>
    /// Example: with three placed, interactable red pads, dropping a special pad on one of them
    /// clears all three and scores 30, which is 10 for the target and 10 for each of the other two.
    /// Each swept pad is filled, redrawn, reported, labelled and destroyed after half a second.
    /// </summary>
    void SeekAndDestroy(Color color)
    {
        pads = GameObject.FindGameObjectsWithTag("_Pad");
        colorPads = new List<GameObject>();

        foreach (GameObject pad in pads)
        {
            // The pad waiting on the spawner base has placed false and the next pad has
            // interactable false, so neither is swept; the special pad itself never matches a
            // color.
            if(pad.GetComponent<Pad>().padColor == color && pad.GetComponent<Pad>().placed && pad.GetComponent<Pad>().interactable)
            {
                colorPads.Add(pad);
            }
        }

        if(colorPads != null)
        {
            foreach (GameObject pad in colorPads)
            {
                for(int i = 0; i < 3; i++)
                {
                    for(int j = 0; j < 3; j++)
                    {
                        pad.GetComponent<Pad>().padMatrix[j, i] = true;
                    }
                }

                pad.GetComponent<Pad>().InitPadColor(color);
                pad.GetComponent<Pad>().interactable = false;
                GameManager.instance.AddTarget((GameManager.Color)color, pad);
                pad.GetComponent<Animator>().SetBool("FullColor", true);
                ScoreManager.instance.AddScore(10);
                Instantiate(pointsPref, pad.transform.position, Quaternion.identity).GetComponent<Points>().ShowPoints(10);
                Destroy(pad, 0.5f);
            }
        }

        colorPads.Clear();

        
    }

    /// <summary>
    /// Restores a pad from saved data. The special color ignores matrix and fills all cells; any
    /// other color copies a 3×3 matrix. InitPadColor then brings the sprites in line with the grid.
    /// </summary>
    public void LoadPad(bool[,] matrix, Color colorP)
    {

        ResetMatrix();

        padColor = colorP;

        if(padColor == Color.SPECIAL)
        {
            SetSpecialMatrix();
            specialPadBool = true;
        }
        else
        {
            for (int i = 0; i < 3; i++)
            {
                for (int j = 0; j < 3; j++)
                {
                    padMatrix[j, i] = matrix[j, i];
                }
            }
        }

        InitPadColor(colorP);


    }

    /// <summary>
    /// Wraps Autosave so that Invoke can call it by name after a delay.
    /// </summary>
    void Save()
    {
        Autosave.instance.Save();
    }
}

using UnityEngine;

/// <summary>
/// Keeps one active tile on the base and one preview tile. When the active tile is placed, the
/// preview moves to the base and a new preview is spawned.
/// </summary>
public class PadSpawner : MonoBehaviour
{
    public static PadSpawner instance;
    public GameObject padPrefab;
    public GameObject basePad;
    public GameObject pad;
    public GameObject nextPad;
    private bool initialized;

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
    }

    // Start is called before the first frame update
    void Start()
    {

        initialized = false;
        pad.GetComponent<Pad>().placed = false;
    }

    // Update is called once per frame
    void Update()
    {

        if (GameManager.instance.gameStart)
        {
            InitializeBaseNext();
        }

        InstantiateCheckPadBase();

    }

    void InstantiateCheckPadBase()
    {
        // This runs every frame. The Pad default for placed is true, so Start marks the starting
        // tile as unplaced, or it would be swapped out straight away.
        if (pad.GetComponent<Pad>().placed)
        {
            nextPad.transform.position = basePad.transform.position;
            nextPad.GetComponent<Pad>().interactable = true;
            pad = nextPad;
            pad.GetComponent<Pad>().placed = false;
            // The new preview is created non-interactable, so it cannot be dragged until it moves
            // to the base.
            nextPad = Instantiate(padPrefab, transform.position, Quaternion.identity);
            nextPad.transform.parent = this.transform.parent;
            nextPad.GetComponent<Pad>().interactable = false;
            pad.GetComponent<Pad>().startPosition = basePad.transform.position;
        }
    }

    void InitializeBaseNext()
    {
        // Only the first frame after gameStart runs this. It marks the starting tile as unplaced
        // so it is not swapped out at once.
        if (!initialized)
        {
            nextPad.GetComponent<Pad>().interactable = false;
            pad.GetComponent<Pad>().placed = false;
            initialized = true;
        }
    }

    void Save()
    {
        Autosave.instance.Save();
    }

}

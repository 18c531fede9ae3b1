using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Opens the how-to-play panel when the button is pressed. Once BillOn has been called, the next
/// touch closes it.
/// </summary>
public class HowToPlayManager : MonoBehaviour
{
    public Button howBtn;
    Animator animator;
    bool billOn;
    // Start is called before the first frame update
    void Start()
    {
        animator = GetComponent<Animator>();

        howBtn.onClick.AddListener(ShowHowToPlay);
    }

    // Update is called once per frame
    void Update()
    {
        // A touch closes the panel only after billOn is set. This keeps the touch that opened it
        // from closing it straight away.
        if (Input.touchCount > 0)
        {
            if (billOn)
            {
                animator.SetBool("ShowHow", false);
                billOn = false;
            }
        }
    }

    void ShowHowToPlay()
    {
        animator.SetBool("ShowHow", true);
    }

    /// <summary>
    /// Public so that something outside this class can call it to allow closing by touch.
    /// </summary>
    public void BillOn()
    {
        billOn = true;
    }
}

/*
 * Flashes the target and level-end animations by setting animator bools, then clears both one
 * second later through ResetAnimations.
 */
using UnityEngine;

public class FlashAnimations : MonoBehaviour {

    public static FlashAnimations instance;

    public Animator targetAnim;

    public Animator levelAnim;

    private void Awake()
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

    // Use this for initialization
    void Start () {

        targetAnim.SetBool("TargetOn", false);
        levelAnim.SetBool("LevelEnd", false);

    }
	
	public void TargetAnimation()
    {

        targetAnim.SetBool("TargetOn", true);
        // The reset clears both bools, so it also cuts short a level animation started within the
        // last second.
        Invoke("ResetAnimations", 1F);

    }

   public void LevelAnimation()
    {
        levelAnim.SetBool("LevelEnd", true);
        Invoke("ResetAnimations", 1F);

    }

    private void ResetAnimations()
    {
        targetAnim.SetBool("TargetOn", false);
        levelAnim.SetBool("LevelEnd", false);
    }
   
}

/*
 * Each frame, checks for a pad collider on PadLayer at the slot's position. It claims a resting
 * pad by storing it and pinning the pad's start position here, and releases the slot when nothing
 * tagged _Pad is there.
 */
using UnityEngine;

public class Slot : MonoBehaviour {

    public bool freeSlot=true;
    public GameObject pad;

    void Update()
    {
        LayerMask mask = LayerMask.GetMask("PadLayer");

        Collider2D col= Physics2D.OverlapPoint(transform.position, mask);

        if (col != null && col.CompareTag("_Pad"))
        {
            // A pad still being moved is not claimed, and an occupied slot keeps its current pad.
            if (!col.GetComponent<Pad>().movingAction && freeSlot )
            {
                pad = col.gameObject;
                pad.GetComponent<Pad>().startPosition = transform.position;
                pad.GetComponent<Pad>().placed = true;
                freeSlot = false;
            }
        }
        else
        {
            // Any miss, including a collider with another tag, frees the slot.
            freeSlot = true;
            pad = null;
        }

    }
}

/*
 * Sets the assigned animator's HullChange integer to 1 when HullAnimationEvent runs, and does
 * nothing if no animator is assigned.
 */
using UnityEngine;

public class HullAnimationEvents : MonoBehaviour
{

    public Animator HullAnimator;
    public void HullAnimationEvent()
    {
        if (HullAnimator != null)
        {
            HullAnimator.SetInteger("HullChange", 1);
        }
    }
}

/*
 * Unit subclass that copies its dead state into the animator's die flag.
 */
using UnityEngine;

public class Monster : Unit
{
    public override void OnStateChanged(State _eState, Transform trStart = null)
    {
        base.OnStateChanged(_eState, null);

        animator.SetBool("bool_die", eState == State.eDead); 
    }
}

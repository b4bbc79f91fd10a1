/*
 * On state entry, records a deadline ShowSecond ahead; each update past it sets the Hide trigger,
 * e.g. entered at 10s, fires after 12s.
 */
using UnityEngine;

public class MessageTextShowBegaviour : StateMachineBehaviour {
    
    float exitTime;

    public float ShowSecond = 2f;

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        exitTime = Time.time + ShowSecond;
    }

    override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (Time.time > exitTime)
        {
            animator.SetTrigger("Hide");
        }
    }
}

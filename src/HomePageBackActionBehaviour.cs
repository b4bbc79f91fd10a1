/*
 * Animator state behaviour that, once a random 2 to 5 seconds (the defaults) have passed in the
 * state, sets Action to 100 on every update.
 */
using UnityEngine;

public class HomePageBackActionBehaviour : StateMachineBehaviour
{
	public float minTime = 2f;
	public float maxTime = 5f;

	private float exitTime;

	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		exitTime = Time.time + Random.Range(minTime, maxTime);
	}

	public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		if(exitTime < Time.time)
		{
			animator.SetInteger("Action", 100);
		}
	}

}

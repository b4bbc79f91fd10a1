/*
 * Animator state behaviour that sets Action to 100 on entry, then at random intervals of 3 to 30
 * seconds by default picks a new Action.
 */
using UnityEngine;

public class HomePageRandomActionBehaviour : StateMachineBehaviour
{
	public float minTime = 3f;
	public float maxTime = 30f;

	private float nextChangeTime;

	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		nextChangeTime = Time.time + Random.Range(minTime, maxTime);
		animator.SetInteger("Action", 100);
	}

	public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		if(nextChangeTime < Time.time)
		{
			ChangeRandomAction(animator);
			nextChangeTime = Time.time + Random.Range(minTime, maxTime);
		}
	}

	private void ChangeRandomAction(Animator animator)
	{

		// Integer Random.Range excludes the maximum, so Action becomes 0 to 5.
		animator.SetInteger("Action", Random.Range(0, 6));
	}
}

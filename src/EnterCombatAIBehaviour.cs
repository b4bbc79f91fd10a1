/*
 * State behaviour that sets the animator's IsOutside flag to true once the enemy is outside; it
 * never clears the flag.
 */
using UnityEngine;
using Utils;

public class EnterCombatAIBehaviour : EnemyAIBase
{
  public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
  {
    base.OnStateEnter(animator, stateInfo, layerIndex);

  }

  public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
  {
    if (enemyController.CurrentIsOutside)
    {
      animator.SetBool("IsOutside", true);
    }
    base.OnStateUpdate(animator, stateInfo, layerIndex);
  }
}

/*
 * State behaviour for an enemy at home. It wanders by random angles between -30 and 30, changed
 * every 1 to 5 seconds. It triggers Attack on another owner's trail within 0.6 of
 * SearchEnemyDistance and sets IsOutside once outside.
 */
using UnityEngine;
using Utils;

public class InHomeAIBehaviour : EnemyAIBase
{
  private float minAngle = -30;
  private float maxAngle = 30;
  private float minChangeTime = 1;
  private float maxChangeTime = 5;
  public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
  {
    base.OnStateEnter(animator, stateInfo, layerIndex);
    // Counts entries into this state; OutSideAIBehaviour uses the count to lengthen its time
    // before heading back.
    enemyController.DrawCount++;
    DelaySetRandomAngle(0.3f, minAngle, maxAngle, minChangeTime, maxChangeTime);

  }

  public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
  {

    if (Time.time > nextChangeAngleTime)
    {
      DelaySetRandomAngle(0, minAngle, maxAngle, minChangeTime, maxChangeTime);
    }
    TrailInfo trailInfo = enemyController.SearchTrailInForward(enemyController.SearchEnemyRange, enemyController.SearchEnemyDistance * 0.6f);
    if (trailInfo != null && trailInfo.Owner != enemyController)
    {
      animator.SetTrigger("Attack");
      return;
    }
    else if (enemyController.CurrentIsOutside)
    {
      animator.SetBool("IsOutside", true);
      return;
    }

    SetAngle(enemyController.CurrentAngle);
  }
}

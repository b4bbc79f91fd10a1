/*
 * State behaviour that steers an enemy to the back position read on entry. Each update looks ahead
 * with three times SearchEnemyRange and 0.4 of SearchEnemyDistance. Another owner's trail triggers
 * Attack; its own trail sets a new angle from FindAngleInForward.
 */
using UnityEngine;
using Utils;

public class GoBackHomeAIBehaviour : EnemyAIBase
{
  private Vector3 pos;
  public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
  {
    base.OnStateEnter(animator, stateInfo, layerIndex);
    enemyController.GetBackPosition(out pos);
  }

  public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
  {
    TrailInfo trailInfo = enemyController.SearchTrailInForward(enemyController.SearchEnemyRange * 3, enemyController.SearchEnemyDistance * 0.4f);
    if (trailInfo != null)
    {
      if (trailInfo.Owner == enemyController)
      {
        var angle = enemyController.FindAngleInForward(enemyController.transform.position, enemyController.transform.forward, 300, 180, 8);
        enemyController.CurrentAngle = angle;
      }
      else
      {
        animator.SetTrigger("Attack");
        return;
      }
    }

    // A zero vector means no back position was found; it is retried, and while still zero the
    // enemy wanders at random angles.
    if (pos == Vector3.zero)
    {
      enemyController.GetBackPosition(out pos);
      if (pos == Vector3.zero)
      {

        RandomAngle();
        SetAngle(enemyController.CurrentAngle);
        return;
      }
    }

    GotoTarget(pos);
    if (!enemyController.CurrentIsOutside)
    {
      animator.SetBool("IsOutside", false);
    }

  }

  private void RandomAngle()
  {
    if (Time.time < nextChangeAngleTime)
    {
      return;
    }
    DelaySetRandomAngle(0, -90, 90, 0.3f, 0.8f);
  }
}

/*
 * State behaviour for an enemy outside its area. It wanders by random angles, with a random
 * moveRadius per entry, and triggers Attack on another owner's trail. On meeting its own trail, it
 * takes an angle from FindAngleInForward and holds it for three seconds. It clears IsOutside on
 * returning home and fires GoBackHome once backTime passes and a back position exists.
 */
using Cinemachine;
using UnityEngine;
using Utils;

public class OutSideAIBehaviour : EnemyAIBase
{
  private float minAngle = -30;
  private float maxAngle = 30;
  private float minChangeTime = 0.3f;
  private float maxChangeTime = 1.6f;
  float backTime;
  public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
  {
    base.OnStateEnter(animator, stateInfo, layerIndex);
    DelaySetRandomAngle(0.3f, minAngle, maxAngle, minChangeTime, maxChangeTime);
    SetBackTime();
    moveRadius = UnityEngine.Random.Range(5f, 40f);
  }

  private void SetBackTime()
  {
    float time;
    // Below three home entries the stay lasts 0.5 to 2.5 seconds; after that it grows with
    // DrawCount, so 10 gives 1.5 to 5 seconds.
    if (enemyController.DrawCount < 3)
    {
      time = UnityEngine.Random.Range(0.5f, 2.5f);
    }
    else
    {
      time = UnityEngine.Random.Range(0.5f + enemyController.DrawCount / 10f, enemyController.DrawCount / 10f + 4);
    }

    backTime = Time.time + time;
  }
  public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
  {
    if (Time.time > nextChangeAngleTime)
    {
      DelaySetRandomAngle(0, minAngle, maxAngle, minChangeTime, maxChangeTime);
    }

    TrailInfo trailInfo = enemyController.SearchTrailInForward(enemyController.SearchEnemyRange, enemyController.SearchEnemyDistance);
    if (trailInfo != null)
    {
      if (trailInfo.Owner == enemyController)
      {
        var angle = enemyController.FindAngleInForward(enemyController.transform.position, enemyController.transform.forward, 300, 180, 8);
        nextChangeAngleTime = Time.time + 3;
        enemyController.CurrentAngle = angle;
      }
      else
      {
        animator.SetTrigger("Attack");
        return;
      }
    }
    else if (!enemyController.CurrentIsOutside)
    {
      animator.SetBool("IsOutside", false);
      return;
    }
    else if (Time.time > backTime && enemyController.GetBackPosition(out var pos))
    {
      animator.SetTrigger("GoBackHome");
      return;
    }

    SetAngle(enemyController.CurrentAngle);
  }

  public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
  {
    // Infinity disables the deadline until the next entry sets a new one.
    backTime = float.PositiveInfinity;
  }
}

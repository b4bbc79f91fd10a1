/*
 * Animator state behaviour that turns an enemy toward its target trail. Entry searches at once and
 * fires GoBackHome if nothing is found. Each update re-searches at most every reSearchSecond
 * seconds and steers to the trail position while the target is valid. Otherwise it fires
 * GoBackHome when a back position exists, then BackToOutside if a forced search still finds
 * nothing.
 */
using UnityEngine;

public class AttackAIBehaviour : EnemyAIBase
{
  private float reSearchSecond = 0.5f;

  private TrailInfo targetTrailInfo;
  private float nextSearchTime;

  public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
  {
    base.OnStateEnter(animator, stateInfo, layerIndex);
    SearchTarget(true);
    if (targetTrailInfo == null)
    {
      animator.SetTrigger("GoBackHome");
      return;
    }
  }

  private void SearchTarget(bool immediately = false)
  {
    if (Time.time > nextSearchTime | immediately)
    {
      targetTrailInfo = enemyController.SearchTarget();
      nextSearchTime = Time.time + reSearchSecond;
    }
  }

  public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
  {
    SearchTarget();
    if (targetTrailInfo == null || targetTrailInfo.Owner.IsDeath || !targetTrailInfo.Owner.CurrentIsOutside || targetTrailInfo.Owner.TrailColls.Count==0)
    {
      Vector3 pos;
      if (enemyController.GetBackPosition(out pos))
      {
        animator.SetTrigger("GoBackHome");
        return;
      }
      // Reached only when no back position exists, so a freshly found target keeps the attack
      // going.
      SearchTarget(true);
      if (targetTrailInfo == null)
      {
        animator.SetTrigger("BackToOutside");
        return;
      }
    }
    else
    {
      Debug.DrawLine(enemyController.transform.position + new Vector3(0, 0.5f, 0), targetTrailInfo.Position, Color.black, Time.deltaTime);
      GotoTarget(targetTrailInfo.Position);
    }
  }
}

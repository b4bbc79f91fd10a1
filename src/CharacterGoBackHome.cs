/*
 * Action that steers toward the back position for a random span between minRandomTime and
 * maxRandomTime, then succeeds. The position is refreshed at most every
 * UpdateBackPositionIntervalTime seconds and written to SharedGoBackHomePosition. A failed refresh
 * fails the task.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

public class CharacterGoBackHome : CharacterActionBase
{
  public SharedFloat minRandomTime = 3;
  public SharedFloat maxRandomTime = 5;
  public SharedFloat UpdateBackPositionIntervalTime = 0.1f;
  public SharedVector3 SharedGoBackHomePosition;
  private float exitTime;
  private float nextUpdatePositionTime;
  public override void OnStart()
  {
    base.OnStart();
    exitTime = Time.time + Random.Range(minRandomTime.Value, maxRandomTime.Value);

  }
  public override TaskStatus OnUpdate()
  {

    if (Time.time > exitTime)
    {
      return TaskStatus.Success;
    }
    if (!UpdateBackPosition())
    {
      return TaskStatus.Failure;
    }
    GotoTarget(SharedGoBackHomePosition.Value);
    return TaskStatus.Running;
  }

  private bool UpdateBackPosition()
  {
    // Between refreshes, the cached shared position stays in use and counts as valid.
    if (Time.time < nextUpdatePositionTime)
    {
      return true;
    }
    nextUpdatePositionTime = Time.time + UpdateBackPositionIntervalTime.Value;
    if (character.GetBackPosition(out Vector3 pos))
    {
      SharedGoBackHomePosition.Value = pos;
      return true;
    }
    return false;
  }
}

/*
 * Action that steers by CurrentAngle for a random time between minRandomTime and maxRandomTime,
 * then succeeds.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;


public class CharacterTurnAngle : CharacterActionBase
{
  public SharedFloat minRandomTime=0.1f;
  public SharedFloat maxRandomTime=1;
  private float exitTime;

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
    SetAngle(character.CurrentAngle);
    return TaskStatus.Running;

  }
  public override void OnEnd()
  {
    // Clears the angle on end, so a later task does not keep turning by the old value.
    character.CurrentAngle = 0;
    base.OnEnd();
  }

}

/*
 * Action that turns the character away from a point of its own trail for a random time between
 * minRandomTime and maxRandomTime.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using Cinemachine;
using UnityEngine;
using Utils;

public class CharacterDodgeSelfTril : CharacterActionBase
{
  public SharedFloat minRandomTime = 0.5f;
  public SharedFloat maxRandomTime = 1;
  public SharedVector3 SelfTirlPosition;
  public float ViewCurrentAngle;
  public Vector3 ViewCross;
  private float exitTime;
  public override void OnStart()
  {
    base.OnStart();
    exitTime = Time.time + Random.Range(minRandomTime.Value, maxRandomTime.Value);
    var cross = character.GetCross(SelfTirlPosition.Value);
    ViewCross = cross;
    // The sign of cross.y picks the side and the angle is 180 minus its magnitude; cross.y 30
    // gives -150, cross.y -30 gives 150.
    if (cross.y > 0)
    {
      character.CurrentAngle = -(180 - Mathf.Abs(cross.y));
    }
    else
    {
      character.CurrentAngle = 180 - Mathf.Abs(cross.y);
    }
  }
  public override TaskStatus OnUpdate()
  {

    if (Time.time < exitTime)
    {
      SetAngle(character.CurrentAngle);
      // Mirrored into a public field for inspection.
      ViewCurrentAngle = character.CurrentAngle;
      return TaskStatus.Running;
    }
    return TaskStatus.Success;
  }
}

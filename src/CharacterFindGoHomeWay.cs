/*
 * Action that sets CurrentAngle to -10 or 10 by the sign of the home cross y; always succeeds,
 * leaving the angle unchanged when GetHomeCrocss returns false.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

public class CharacterFindGoHomeWay : CharacterActionBase
{
  Vector3 cross;
  public override TaskStatus OnUpdate()
  {
    if (character.GetHomeCrocss(out cross))
    {
      if (cross.y < 0)
      {

        character.CurrentAngle = -10;
      }
      else
      {
        character.CurrentAngle = 10;
      }
    }
    return TaskStatus.Success;
  }
}

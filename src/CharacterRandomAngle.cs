/*
 * Action that sets CurrentAngle to a random value in the configured range, -45 to 45 after
 * OnReset, and succeeds at once.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;
using Utils;

public class CharacterRandomAngle : CharacterActionBase
{
  public SharedFloat minRandomAngle;
  public SharedFloat maxRandomeAngle;
  public override TaskStatus OnUpdate()
  {
    character.CurrentAngle = Random.Range(minRandomAngle.Value, maxRandomeAngle.Value);

    return TaskStatus.Success;
  }
  public override void OnReset()
  {
    minRandomAngle = -45;
    maxRandomeAngle = 45;
  }
}

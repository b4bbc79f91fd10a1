/*
 * Conditional that succeeds when the character has a back position and writes it to GoBackPosition
 * for later tasks; otherwise it fails.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;
using Tooltip = BehaviorDesigner.Runtime.Tasks.TooltipAttribute;

public class CharacterCanBackHome : CharacterConditionalBase
{
  [Tooltip("回家的坐标点")]
  public SharedVector3 GoBackPosition;

  public override TaskStatus OnUpdate()
  {
    if (character.GetBackPosition(out var pos))
    {
      GoBackPosition.Value = pos;
      return TaskStatus.Success;
    }
    return TaskStatus.Failure;

  }
}

/*
 * Conditional that succeeds while the character is not outside and fails otherwise.
 */
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

public class CharacterIsInHome : CharacterConditionalBase
{
  public override TaskStatus OnUpdate()
  {
    if (!character.CurrentIsOutside)
    {
      return TaskStatus.Success;
    }
    return TaskStatus.Failure;
  }
}

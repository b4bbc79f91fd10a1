/*
 * Action that keeps turning the character toward its CurrentTargetTrail and runs meanwhile. It
 * fails with no target. It succeeds when the owner is dead or has no new area vertices, or when
 * the position is the zero vector.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks.Movement;
using BehaviorDesigner.Runtime.Tasks;
using Cinemachine;
using UnityEngine;

public class CharacterChaseTarget : CharacterActionBase
{
  public override TaskStatus OnUpdate()
  {

    if (character.CurrentTargetTrail == null)
    {
      return TaskStatus.Failure;
    }

    if (character.CurrentTargetTrail.Owner.NewAreaVertices.Count == 0 || character.CurrentTargetTrail.Position == Vector3.zero)
    {
      return TaskStatus.Success;
    }

    if (character.CurrentTargetTrail.Owner.IsDeath)
    {
      return TaskStatus.Success;
    }
    // Signed around world up, so a positive angle means the trail lies to the right.
    var angle = Vector3.SignedAngle(character.transform.forward, (character.CurrentTargetTrail.Position - character.transform.position).normalized, Vector3.up);
    character.CurrentAngle = angle;
    gameObject.transform.Find("Target").position = character.CurrentTargetTrail.Position;
    SetAngle(angle);
    return TaskStatus.Running;
  }
}

/*
 * Base for behaviour-tree actions that steer a Character by rotating its Rigidbody; OnAwake must
 * run first, since both helpers use the cached components.
 */
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;
using Utils;

public abstract class CharacterActionBase : Action
{
  protected float moveRadius = 40;
  protected Character character;
  private Rigidbody rb;
  public override void OnAwake()
  {
    base.OnAwake();
    character = this.GetComponent<Character>();
    rb = this.GetComponent<Rigidbody>();
  }
  protected virtual void GotoTarget(Vector3 targetPos)
  {
    // Pushes the aim point moveRadius further along the same line, so a target 10 units ahead
    // becomes 50.
    Vector3 offset = (targetPos - character.transform.position).normalized * moveRadius;
    targetPos = targetPos + offset;
    var direction = targetPos - character.transform.position;
    direction.y = 0;
    Quaternion rotation = Quaternion.LookRotation(direction);
    // Lerp by TurnSpeed * deltaTime turns only part of the way each frame.
    rotation = Quaternion.Lerp(character.transform.rotation, rotation, character.TurnSpeed * Time.deltaTime);
    rb.MoveRotation(rotation);
  }
  protected virtual void SetAngle(float angle)
  {
    Vector3 angleDir = Quaternion.AngleAxis(angle, Vector3.up) * character.transform.forward;
    var targetPos = character.transform.position + angleDir;
    GotoTarget(targetPos);
  }
}

/*
 * Conditional that picks the nearest trail sphere collider of another character inside a view cone
 * and stores it as the character's CurrentTargetTrail. Each update overlaps a sphere of
 * viewDistance on objectLayerMask, triggers included. It filters hits by distance and half the
 * view angle, skips the character's own trail, and succeeds only if a candidate remains.
 * WithinSight adds a linecast against objectLayerMask to a similar cone test.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime.Tasks.Movement;
using UnityEngine;
using Tooltip = BehaviorDesigner.Runtime.Tasks.TooltipAttribute;

public class CharacterCanSeeTrail : CharacterConditionalBase
{
  [Tooltip("搜寻角度")]
  public SharedFloat fieldOfViewAngle;
  [Tooltip("搜寻距离")]
  public SharedFloat viewDistance;
  [Tooltip("过滤层")]
  public LayerMask objectLayerMask;
  public LayerMask ignoreLayerMask = 1 << LayerMask.NameToLayer("Ignore Raycast");
  public int maxCollisionCount = 200;
  public override TaskStatus OnUpdate()
  {
    // A fresh buffer of maxCollisionCount each update; hits beyond that count are dropped by the
    // non-alloc query.
    SphereCollider[] results = new SphereCollider[maxCollisionCount];
    var amount = Physics.OverlapSphereNonAlloc(transform.position, viewDistance.Value, results, objectLayerMask, QueryTriggerInteraction.Collide);
    if (amount > 0)
    {
      var dis = float.MaxValue;
      TrailInfo resultInfo = null;
      for (int i = 0; i < amount; i++)
      {
        SphereCollider item = results[i];

        if (item == null)
        {
          // Stops at the first empty slot; only amount entries are filled anyway.
          break;
        }

        var newDis = (item.center - transform.position).magnitude;
        var newAngle = Vector3.Angle(transform.forward, item.center - transform.position);
        // Half the angle on each side: fieldOfViewAngle 90 accepts hits within 45 degrees of
        // forward.
        if (newDis < viewDistance.Value && newAngle < fieldOfViewAngle.Value * 0.5f)
        {
          //判断 删除自己
          Character targetCharacter = item.GetComponentInParent<CharacterAnget>().Owner;
          // Trails owned by the searching character are skipped, so it never targets itself.
          if (targetCharacter == character) continue;
          if (newDis < dis)
          {
            dis = newDis;
            resultInfo = new TrailInfo(targetCharacter, item, item.center);
          }
        }
      }
      if (resultInfo != null)
      {
        character.CurrentTargetTrail = resultInfo;
        return TaskStatus.Success;
      }
      return TaskStatus.Failure;
    }
    return TaskStatus.Failure;
  }
  public override void OnReset()
  {
    // Defaults: a 90-degree cone, a 30-unit radius and the TrailCollider layer only.
    fieldOfViewAngle = 90;
    viewDistance = 30;
    objectLayerMask = 1 << LayerMask.NameToLayer("TrailCollider");
  }
  public override void OnDrawGizmos()
  {
    MovementUtility.DrawLineOfSight(Owner.transform, Vector3.zero, fieldOfViewAngle.Value, 0, viewDistance.Value, false);
  }
  public override void OnBehaviorComplete()
  {
    MovementUtility.ClearCache();
  }
  public bool WithinSight(Transform transform, float fieldOfViewAngle, float viewDistance, Vector3 targetPosition, out float angle, int ignoreLayerMask)
  {
    var dir = targetPosition - transform.position;
    angle = Vector3.Angle(dir, transform.forward);
    // y is cleared after the angle is taken, so distance is horizontal while the angle includes
    // height.
    dir.y = 0;
    if (dir.magnitude < viewDistance && angle < fieldOfViewAngle * 0.5f && LineOfSight(transform, targetPosition, ignoreLayerMask) != null)
    {
      return true;
    }
    return false;
  }

  public GameObject LineOfSight(Transform transform, Vector3 targetPosition, int ignoreLayerMask)
  {
    // Returns the first objectLayerMask collider on the line, triggers included, or null if none
    // lies between.
    if (Physics.Linecast(transform.position, targetPosition, out var hit, objectLayerMask, QueryTriggerInteraction.Collide))
    {
      return hit.transform.gameObject;
    }

    return null;
  }
}

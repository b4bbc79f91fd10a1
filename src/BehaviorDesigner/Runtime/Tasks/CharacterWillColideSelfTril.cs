/*
 * Behaviour-tree condition that succeeds when one of this character's own trail colliders lies
 * ahead within a view cone. OnUpdate gathers sphere colliders around the character and keeps those
 * inside viewDistance and half of fieldOfViewAngle that belong to this character. It writes the
 * centre of the one at the smallest angle to returnedPosition. WithinSight and LineOfSight offer a
 * separate cone-plus-linecast test against objectLayerMask.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime.Tasks.Movement;

namespace BehaviorDesigner.Runtime.Tasks
{
    public class CharacterWillColideSelfTril : CharacterConditionalBase
    {
        [Tooltip("搜寻角度")]
        public SharedFloat fieldOfViewAngle;
        [Tooltip("搜寻距离")]
        public SharedFloat viewDistance;
        [Tooltip("过滤层")]
        public LayerMask ignoreLayerMask = 1 << LayerMask.NameToLayer("Ignore Raycast");
        [Tooltip("过滤层")]
        public LayerMask objectLayerMask;

        /// <summary>
        /// Size of the result buffer; OverlapSphereNonAlloc reports no more than this many
        /// colliders.
        /// </summary>
        public int maxCollisionCount = 200;

        [Tooltip("返回值,离自己夹角最小的拖尾位置")]
        public SharedVector3 returnedPosition;


        public override TaskStatus OnUpdate()
        {
            Collider[] results = new SphereCollider[maxCollisionCount];
            var position = transform.position;
            var distance = this.viewDistance.Value;

            var amount = Physics.OverlapSphereNonAlloc(position, distance, results, objectLayerMask, QueryTriggerInteraction.Collide);
            if(amount > 0)
            {
                TrailInfo resultInfo = null;
                float angle = float.MaxValue;
                for (int i = 0; i < amount; i++)
                {
                    // Entries are read as SphereCollider; the loop stops at the first one that is
                    // not.
                    var target = results[i] as SphereCollider;
                    if(target == null)
                    {
                        break;
                    }
                    var targetDistance = (target.center - transform.position).magnitude;

                    var targetAngle = Vector3.Angle(transform.forward, target.center - transform.position);

                    // With fieldOfViewAngle 90, only colliders less than 45 degrees off forward
                    // pass.
                    if(targetDistance < viewDistance.Value && targetAngle < fieldOfViewAngle.Value * 0.5f)
                    {
                        var owner = target.GetComponentInParent<CharacterAnget>().Owner;
                        // Trails owned by other characters are skipped; only the character's own
                        // trail counts.
                        if(owner != character)
                        {
                            continue;
                        }

                        // Keeps the candidate with the smallest angle seen so far; on a tie the
                        // earlier one stays.
                        if(targetAngle >= angle)
                        {
                            continue;
                        }
                        angle = targetAngle;
                        resultInfo = new TrailInfo(owner, target, target.center);
                    }
                }

                if(resultInfo != null)
                {
                    returnedPosition.Value = resultInfo.Position;

                    Debug.Log(string.Format("{0}即将碰到自己的拖尾,角度{1}", character.NickName, angle));

                    // 还是遇到了拖尾
                    return TaskStatus.Success;
                }else
                {
                    return TaskStatus.Failure;
                }
            }else
            {
                return TaskStatus.Failure;
            }
        }

        public override void OnReset()
        {
            // Default values
            fieldOfViewAngle = 90;
            viewDistance = 30;
            // The default objectLayerMask selects the layer named TrailCollider.
            objectLayerMask = 1 << LayerMask.NameToLayer("TrailCollider");
        }

        public override void OnDrawGizmos()
        {
            // Draws the view cone in the editor with the same angle and distance that OnUpdate
            // checks.
            MovementUtility.DrawLineOfSight(Owner.transform, Vector3.zero, fieldOfViewAngle.Value, 0, viewDistance.Value, false);
        }

        // Clear the cache when the behavior tree has ended
        public override void OnBehaviorComplete()
        {
            MovementUtility.ClearCache();
        }

        /// <summary>
        /// The angle is measured on the full 3D direction before y is zeroed, while the distance
        /// check uses the flattened horizontal direction; a true result also needs LineOfSight to
        /// hit something.
        /// </summary>
        public bool WithinSight(Transform transform, float fieldOfViewAngle, float viewDistance, Vector3 targetPosition, out float angle, int ignoreLayerMask)
        {
            Vector3 direction = targetPosition - transform.position;
            angle = Vector3.Angle(direction, transform.forward);

            direction.y = 0;
            if (direction.magnitude < viewDistance &&
                angle < fieldOfViewAngle * 0.5f &&
                LineOfSight(transform, targetPosition, ignoreLayerMask) != null)
            {
                return true;
            }
            return false;
        }

        // Shoot a raycast out to see if any objects block the line of sight
        public GameObject LineOfSight(Transform transform, Vector3 targetPosition, int ignoreLayerMask)
        {
            RaycastHit hit;
            // Only colliders on objectLayerMask, triggers included, are hit; the first one hit is
            // returned, or null when the line is clear.
            if (Physics.Linecast(transform.position, targetPosition, out hit, objectLayerMask, QueryTriggerInteraction.Collide))
            {
                return hit.transform.gameObject;
            }
            return null;
        }
    }
}

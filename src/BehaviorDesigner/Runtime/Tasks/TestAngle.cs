/*
 * Debug action that logs, every tick, the unsigned angle from 0 to 180 between forward and the
 * direction to a child named Target, and keeps running.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

namespace BehaviorDesigner.Runtime.Tasks
{
    public class TestAngle : CharacterActionBase
    {
        public override TaskStatus OnUpdate()
        {
            var target = transform.Find("Target");
            Debug.Log(Vector3.Angle(transform.forward, target.position - transform.position));
            return TaskStatus.Running;
        }
    }
}

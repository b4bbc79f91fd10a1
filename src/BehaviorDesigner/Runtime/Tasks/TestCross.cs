/*
 * Debug action that logs, each tick, the cross product of forward and the direction to child
 * Target; with Unity's left-handed axes a positive y means the target is on the right.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

namespace BehaviorDesigner.Runtime.Tasks
{
    public class TestCross : CharacterActionBase
    {
        public override TaskStatus OnUpdate()
        {
            var target = transform.Find("Target");
            var toTarget = target.transform.position - transform.position;
            Debug.Log(Vector3.Cross(transform.forward, toTarget));
            return TaskStatus.Running;
        }
    }
}

/*
 * Debug action that reapplies character.CurrentAngle through SetAngle every tick without changing
 * it, and never finishes.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

namespace BehaviorDesigner.Runtime.Tasks
{
    public class TestCurrentAngle : CharacterActionBase
    {
        public override TaskStatus OnUpdate()
        {
            SetAngle(character.CurrentAngle);
            return TaskStatus.Running;
        }
    }
}

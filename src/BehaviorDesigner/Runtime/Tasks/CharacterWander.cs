/*
 * Behaviour-tree action that steers a character in random headings for a limited time. OnStart
 * picks a full-range heading at once and sets a deadline from character.DrawCount. Each OnUpdate
 * may pick a new, halved heading once its hold time runs out, applies character.CurrentAngle
 * through SetAngle, copies it into the shared characterCurrentAngle variable, and fails once the
 * deadline passes.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

namespace BehaviorDesigner.Runtime.Tasks
{
    [TaskDescription("角色在外面闲逛扩张")]
    [TaskIcon("Assets/Behavior Designer Movement/Editor/Icons/{SkinColor}WanderIcon.png")]
    public class CharacterWander : CharacterActionBase
    {
        [Tooltip("最小角度保持时间")]
        public SharedFloat minChangeAngleTime = 0f;
        [Tooltip("最大角度保持时间")]
        public SharedFloat maxChangeAngleTime = 0f;
        [Tooltip("最小角度")]
        public SharedFloat minRandomAngle = 0;
        [Tooltip("最大角度")]
        public SharedFloat maxRandomAngle = 0;
        [Tooltip("角度放缓的速度")]
        public SharedFloat minLowerSpeed = 0.1f;
        public SharedFloat maxLowerSpeed = 0.6f;

        [Tooltip("当前角色的角度")]
        public SharedFloat characterCurrentAngle;

        private float nextChangeAngleTime;
        private float exitTime;

        private float lowerSpeed;

        public override void OnStart()
        {
            base.OnStart();
            SetRandomAngle(true);
            // The deadline grows with DrawCount: when DrawCount/10 is 1, the task runs 3 to 4
            // seconds.
            exitTime = Time.time + UnityEngine.Random.Range( character.DrawCount/10 + 2f, character.DrawCount/10 + 3f);

            lowerSpeed = UnityEngine.Random.Range(minLowerSpeed.Value, maxLowerSpeed.Value);
        }

        public override TaskStatus OnUpdate()
        {
            SetRandomAngle(false);
            SetAngle(character.CurrentAngle);
            characterCurrentAngle.Value = character.CurrentAngle;

            // Ends the task with Failure once time is up; until then it keeps Running.
            if(exitTime < Time.time)
            {
                return TaskStatus.Failure;
            }

            return TaskStatus.Running;
        }

        /// <summary>
        /// Rolls a new heading only when forced or once nextChangeAngleTime has passed; later rolls
        /// are halved, so with the OnReset range of -30 to 30 they land between -15 and 15.
        /// </summary>
        private void SetRandomAngle(bool immediately)
        {
            if(!immediately && Time.time < nextChangeAngleTime)
            {
                return ;
            }

            nextChangeAngleTime = Time.time + UnityEngine.Random.Range(minChangeAngleTime.Value, maxChangeAngleTime.Value);
            float randomAngle = UnityEngine.Random.Range(minRandomAngle.Value, maxRandomAngle.Value);

            if(!immediately)
            {
                randomAngle = randomAngle / 2;
            }

            character.CurrentAngle = randomAngle;
        }

        public override void OnReset()
        {
            // Default values
            minChangeAngleTime = 0.3f;
            maxChangeAngleTime = 3f;

            minRandomAngle = -30;
            maxRandomAngle = 30;
        }
    }
}

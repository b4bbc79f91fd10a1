// Stand-in for Opsive's Behavior Designer runtime (shared variables, Task, Action, Conditional, the task attributes,
// MovementUtility): written from this project's callers, not the real code. No tree is run here: a test or host
// binds a task to an object by setting its Owner and calls OnAwake, OnStart, OnUpdate ... itself.
using System;
using UnityEngine;

namespace BehaviorDesigner.Runtime
{
    [Serializable]
    public abstract class SharedVariable<T>
    {
        [SerializeField] private T mValue;

        public T Value
        {
            get { return mValue; }
            set { mValue = value; }
        }

        public override string ToString()
        {
            return mValue == null ? "null" : mValue.ToString();
        }
    }

    [Serializable]
    public class SharedFloat : SharedVariable<float>
    {
        public static implicit operator SharedFloat(float value)
        {
            return new SharedFloat { Value = value };
        }
    }

    [Serializable]
    public class SharedVector3 : SharedVariable<Vector3>
    {
        public static implicit operator SharedVector3(Vector3 value)
        {
            return new SharedVector3 { Value = value };
        }
    }

    public class Behavior : MonoBehaviour
    {
    }

    public class BehaviorTree : Behavior
    {
    }
}

namespace BehaviorDesigner.Runtime.Tasks
{
    public enum TaskStatus
    {
        Inactive,
        Failure,
        Success,
        Running,
    }

    public abstract class Task
    {
        // The component the task runs for; gameObject and transform are its.
        public Behavior Owner { get; set; }

        public GameObject gameObject
        {
            get { return Owner != null ? Owner.gameObject : null; }
        }

        public Transform transform
        {
            get { return Owner != null ? Owner.transform : null; }
        }

        public virtual void OnAwake()
        {
        }

        public virtual void OnStart()
        {
        }

        public virtual TaskStatus OnUpdate()
        {
            return TaskStatus.Success;
        }

        public virtual void OnEnd()
        {
        }

        public virtual void OnReset()
        {
        }

        public virtual void OnDrawGizmos()
        {
        }

        public virtual void OnBehaviorComplete()
        {
        }

        public T GetComponent<T>() where T : Component
        {
            return gameObject.GetComponent<T>();
        }
    }

    public abstract class Action : Task
    {
    }

    public abstract class Conditional : Task
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class TaskDescriptionAttribute : Attribute
    {
        public TaskDescriptionAttribute(string description)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class TaskIconAttribute : Attribute
    {
        public TaskIconAttribute(string iconPath)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string tooltip)
        {
        }
    }
}

namespace BehaviorDesigner.Runtime.Tasks.Movement
{
    public static class MovementUtility
    {
        // There is no renderer, so the view cone is not drawn.
        public static void DrawLineOfSight(Transform transform, Vector3 positionOffset, float fieldOfViewAngle,
            float angleOffset, float viewDistance, bool usePhysics2D)
        {
        }

        // Nothing is cached here; kept for the tasks that call it when a tree ends.
        public static void ClearCache()
        {
        }
    }
}

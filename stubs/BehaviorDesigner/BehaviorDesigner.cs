// Stand-in for Opsive's Behavior Designer runtime (shared variables, Task, Action, Conditional, Sequence, Selector,
// BehaviorTree with its tree asset, the task attributes, MovementUtility): written from this project's callers, not
// the real code. A BehaviorTree runs its own copy of the asset's tasks, one tick of the root a frame.
using System;
using System.Collections.Generic;
using System.Reflection;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

namespace BehaviorDesigner.Runtime
{
    [Serializable]
    public abstract class SharedVariable
    {
        [SerializeField] private string mName;

        // The tree variable that a task's field is bound to; empty for a value of the task's own.
        public string Name
        {
            get { return mName; }
            set { mName = value; }
        }

        public abstract object GetValue();

        public abstract void SetValue(object value);
    }

    [Serializable]
    public abstract class SharedVariable<T> : SharedVariable
    {
        [SerializeField] private T mValue;

        public T Value
        {
            get { return mValue; }
            set { mValue = value; }
        }

        public override object GetValue()
        {
            return mValue;
        }

        public override void SetValue(object value)
        {
            mValue = (T)value;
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

    /// <summary>The tree asset, as the editor saves it: built once by the host and shared by any number of BehaviorTrees.</summary>
    public class ExternalBehavior : ScriptableObject
    {
        public Task RootTask;
    }

    /// <summary>Runs its own copy of the asset's tasks: each frame it ticks the root, and starts it again once it ends.</summary>
    public class BehaviorTree : Behavior
    {
        public ExternalBehavior ExternalBehavior;

        private Task root;
        private readonly Dictionary<string, SharedVariable> variables = new Dictionary<string, SharedVariable>();

        private void Update()
        {
            if (root == null)
            {
                if (ExternalBehavior == null || ExternalBehavior.RootTask == null) return;
                var tasks = new List<Task>();
                root = Copy(ExternalBehavior.RootTask, tasks);
                foreach (var task in tasks) task.OnAwake();
            }
            root.Run();
        }

        // The task's serialized fields are copied; a shared field with a Name is bound to the tree variable of that name.
        private Task Copy(Task original, List<Task> tasks)
        {
            var copy = (Task)Activator.CreateInstance(original.GetType());
            Cloner.CopyFields(original, copy, new Dictionary<UnityEngine.Object, UnityEngine.Object>());
            copy.Owner = this;
            tasks.Add(copy);
            foreach (var field in copy.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                if (field.GetValue(copy) is SharedVariable shared && !string.IsNullOrEmpty(shared.Name))
                {
                    if (!variables.TryGetValue(shared.Name, out var variable))
                    {
                        variables[shared.Name] = variable = shared;
                    }
                    field.SetValue(copy, variable);
                }
            }
            if (copy is ParentTask parent)
            {
                parent.Children = parent.Children.ConvertAll(n => Copy(n, tasks));
            }
            return copy;
        }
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
        private bool running;

        // As the editor stores a task when it is added: with the defaults of its OnReset, and a variable of its own in each
        // shared field that OnReset leaves empty.
        protected Task()
        {
            OnReset();
            foreach (var field in GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                if (typeof(SharedVariable).IsAssignableFrom(field.FieldType) && field.GetValue(this) == null)
                {
                    field.SetValue(this, Activator.CreateInstance(field.FieldType));
                }
            }
        }

        // The component the task runs for; gameObject and transform are its.
        public Behavior Owner { get; set; }

        // One tick: OnStart when the task is entered, OnUpdate, and OnEnd once it no longer runs.
        internal TaskStatus Run()
        {
            if (!running)
            {
                running = true;
                OnStart();
            }
            var status = OnUpdate();
            if (status != TaskStatus.Running)
            {
                running = false;
                OnEnd();
            }
            return status;
        }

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

    /// <summary>A composite: it runs its children in order, from the first each time it is entered.</summary>
    public abstract class ParentTask : Task
    {
        public List<Task> Children = new List<Task>();
        private int current;

        public override void OnStart()
        {
            current = 0;
        }

        // Runs the children on from the current one while each ends with passOn; a running child is ticked again next frame.
        protected TaskStatus RunChildren(TaskStatus passOn)
        {
            for (; current < Children.Count; current++)
            {
                var status = Children[current].Run();
                if (status != passOn) return status;
            }
            return passOn;
        }
    }

    /// <summary>Stops at the first child that fails; succeeds when all succeed.</summary>
    public class Sequence : ParentTask
    {
        public override TaskStatus OnUpdate()
        {
            return RunChildren(TaskStatus.Success);
        }
    }

    /// <summary>Stops at the first child that succeeds; fails when all fail.</summary>
    public class Selector : ParentTask
    {
        public override TaskStatus OnUpdate()
        {
            return RunChildren(TaskStatus.Failure);
        }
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

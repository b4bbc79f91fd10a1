// Stand-in for Unity's Animator and StateMachineBehaviour: a small state machine (states with behaviours,
// transitions on bool, int and trigger parameters) written from this project's callers, not the real code.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Script attached to an animator state; each Animator runs its own copies.</summary>
    public class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    public struct AnimatorStateInfo
    {
        private readonly string stateName;

        internal AnimatorStateInfo(string stateName)
        {
            this.stateName = stateName;
        }

        /// <summary>True for the state's own name or its "Base Layer." path.</summary>
        public bool IsName(string name)
        {
            return stateName != null && (name == stateName || name == "Base Layer." + stateName);
        }
    }

    /// <summary>The controller asset: built once by the host and shared by any number of Animators.</summary>
    public class RuntimeAnimatorController : Object
    {
        internal sealed class State
        {
            public string name;
            public StateMachineBehaviour[] behaviours;
        }

        internal sealed class Transition
        {
            public string from;      // null = Any State
            public string to;
            public string parameter;
            public object value;     // bool or int: parameter must equal it; null: trigger must be set
        }

        internal readonly List<State> states = new List<State>();
        internal readonly List<Transition> transitions = new List<Transition>();

        /// <summary>Adds a state; the first one added is the default state.</summary>
        public RuntimeAnimatorController AddState(string name, params StateMachineBehaviour[] behaviours)
        {
            states.Add(new State { name = name, behaviours = behaviours });
            return this;
        }

        /// <summary>Adds a transition; from == null means Any State, value == null means a trigger.</summary>
        public RuntimeAnimatorController AddTransition(string from, string to, string parameter, object value)
        {
            transitions.Add(new Transition { from = from, to = to, parameter = parameter, value = value });
            return this;
        }

        internal State FindState(string name)
        {
            return states.Find(s => s.name == name);
        }
    }

    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;

        private readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        private readonly HashSet<string> triggers = new HashSet<string>();
        private readonly Dictionary<string, StateMachineBehaviour[]> copies = new Dictionary<string, StateMachineBehaviour[]>();
        private RuntimeAnimatorController copiedFrom;
        private RuntimeAnimatorController.State current;

        public void SetBool(string name, bool value) { parameters[name] = value; }
        public bool GetBool(string name) { return parameters.TryGetValue(name, out var v) && v is bool b && b; }
        public void SetInteger(string name, int value) { parameters[name] = value; }
        public int GetInteger(string name) { return parameters.TryGetValue(name, out var v) && v is int i ? i : 0; }
        public void SetTrigger(string name) { triggers.Add(name); }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo(current?.name);
        }

        // Makes this animator's copies of the controller's behaviours (once per controller).
        private bool PrepareCopies()
        {
            var controller = runtimeAnimatorController;
            if (controller == null) return false;
            if (!ReferenceEquals(controller, copiedFrom))
            {
                copies.Clear();
                current = null;
                foreach (var state in controller.states)
                {
                    var list = new StateMachineBehaviour[state.behaviours.Length];
                    for (int i = 0; i < list.Length; i++) list[i] = Instantiate(state.behaviours[i]);
                    copies[state.name] = list;
                }
                copiedFrom = controller;
            }
            return true;
        }

        private void Update()
        {
            if (!PrepareCopies() || copiedFrom.states.Count == 0) return;
            if (current == null)
            {
                Enter(copiedFrom.states[0]);
            }
            else
            {
                var transition = FindTransition();
                if (transition != null)
                {
                    var from = current;
                    foreach (var b in copies[from.name])
                        b.OnStateExit(this, new AnimatorStateInfo(from.name), 0);
                    if (current != from) return;   // a behaviour disabled the animator
                    if (transition.value == null) triggers.Remove(transition.parameter);
                    Enter(copiedFrom.FindState(transition.to));
                }
            }
            var state = current;
            if (state == null) return;
            foreach (var b in copies[state.name])
            {
                if (current != state) break;   // a behaviour disabled the animator
                b.OnStateUpdate(this, new AnimatorStateInfo(state.name), 0);
            }
        }

        private void Enter(RuntimeAnimatorController.State state)
        {
            current = state;
            foreach (var b in copies[state.name])
            {
                if (current != state) break;
                b.OnStateEnter(this, new AnimatorStateInfo(state.name), 0);
            }
        }

        private RuntimeAnimatorController.Transition FindTransition()
        {
            foreach (var t in copiedFrom.transitions)
                if (t.from == current.name && Holds(t)) return t;
            foreach (var t in copiedFrom.transitions)
                if (t.from == null && t.to != current.name && Holds(t)) return t;
            return null;
        }

        private bool Holds(RuntimeAnimatorController.Transition t)
        {
            if (t.value == null) return triggers.Contains(t.parameter);
            if (t.value is bool b) return GetBool(t.parameter) == b;
            return GetInteger(t.parameter) == (int)t.value;
        }

        // Deactivating the object resets the animator: it starts again in the default state on its next Update.
        private void OnDisable()
        {
            current = null;
            parameters.Clear();
            triggers.Clear();
        }
    }
}

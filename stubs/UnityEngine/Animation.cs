// Stand-in for the engine's Animator (UnityEngine). The state graph belongs to a controller
// asset, which is not written: the host describes a small RuntimeAnimatorController in code
// (states with a length, transitions on a trigger, a bool or a state's end, animation events
// that call a method by name at a normalized time, StateMachineBehaviours on a state).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class RuntimeAnimatorController : Object
    {
        internal readonly List<AnimatorState> states = new List<AnimatorState>();
        internal readonly List<AnimatorTransition> transitions = new List<AnimatorTransition>();

        /// <summary>Host: adds a state; the first one added is the default state.</summary>
        public AnimatorState AddState(string name, float length = 1f, bool loop = false)
        {
            AnimatorState s = new AnimatorState { name = name, length = length, loop = loop };
            states.Add(s);
            return s;
        }

        /// <summary>Host: a transition from a state (null: from any state) taken when the trigger
        /// is set, the bool has the given value, or, with neither, when the state ends.</summary>
        public RuntimeAnimatorController AddTransition(string from, string to, string trigger = null, string boolName = null, bool boolValue = true)
        {
            transitions.Add(new AnimatorTransition { from = from, to = to, trigger = trigger, boolName = boolName, boolValue = boolValue });
            return this;
        }

        /// <summary>Host: a state by name, to add events or behaviours to.</summary>
        public AnimatorState this[string name] => Find(name);

        internal AnimatorState Find(string name) => states.FirstOrDefault(s => s.name == name || "Base Layer." + s.name == name);
    }

    public class AnimatorState
    {
        public string name;
        public float length = 1f;
        public bool loop;
        internal readonly List<(float time, string method, object arg)> events = new List<(float, string, object)>();
        internal readonly List<StateMachineBehaviour> behaviours = new List<StateMachineBehaviour>();

        /// <summary>Host: an animation event calling a method by name at a normalized time.</summary>
        public AnimatorState AddEvent(float normalizedTime, string method, object arg = null)
        {
            events.Add((normalizedTime, method, arg));
            return this;
        }

        public AnimatorState AddBehaviour(StateMachineBehaviour b)
        {
            behaviours.Add(b);
            return this;
        }
    }

    internal class AnimatorTransition
    {
        public string from, to, trigger, boolName;
        public bool boolValue;
    }

    public struct AnimatorStateInfo
    {
        internal string m_Name;
        internal float m_Length, m_Time, m_Speed;
        internal bool m_Loop;
        public bool IsName(string name) => m_Name != null && (name == m_Name || name == "Base Layer." + m_Name);
        public float length => m_Length;
        public float normalizedTime => m_Length > 0 ? m_Time / m_Length : 1f;
        public bool loop => m_Loop;
        public float speed => m_Speed;
    }

    public class Animator : Behaviour, IEngineTick, IEngineActivation
    {
        public RuntimeAnimatorController runtimeAnimatorController;
        public float speed = 1f;
        private readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();
        private readonly Dictionary<string, bool> m_Bools = new Dictionary<string, bool>();
        private readonly HashSet<string> m_Triggers = new HashSet<string>();
        private AnimatorState m_State;
        private float m_Time;

        /// <summary>
        /// Any name is accepted here; Unity logs a warning for a parameter the controller does not
        /// define.
        /// </summary>
        public void SetTrigger(string name) => m_Triggers.Add(name);
        public void SetBool(string name, bool value) => m_Bools[name] = value;
        public bool GetBool(string name) => m_Bools.TryGetValue(name, out bool v) && v;
        public void SetFloat(string name, float value) => m_Floats[name] = value;
        public float GetFloat(string name) => m_Floats.TryGetValue(name, out float v) ? v : 0f;

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            EnsureEntered();
            return m_State == null ? new AnimatorStateInfo() : new AnimatorStateInfo
            {
                m_Name = m_State.name, m_Length = m_State.length, m_Time = m_Time, m_Speed = speed, m_Loop = m_State.loop
            };
        }

        public void Play(string stateName) => Play(stateName, -1, float.NegativeInfinity);
        public void Play(string stateName, int layer) => Play(stateName, layer, float.NegativeInfinity);
        public void Play(string stateName, int layer, float normalizedTime)
        {
            EnsureEntered();
            AnimatorState s = runtimeAnimatorController?.Find(stateName);
            if (s == null)
            {
                Debug.LogWarning("Animator.GotoState: State could not be found");
                return;
            }
            if (s != m_State) Enter(s);
            if (!float.IsNegativeInfinity(normalizedTime)) m_Time = normalizedTime * s.length;
        }

        private void EnsureEntered()
        {
            if (m_State == null && runtimeAnimatorController != null && runtimeAnimatorController.states.Count > 0)
                Enter(runtimeAnimatorController.states[0]);
        }

        private void Enter(AnimatorState s)
        {
            AnimatorState old = m_State;
            if (old != null)
                foreach (StateMachineBehaviour b in old.behaviours) b.OnStateExit(this, GetCurrentAnimatorStateInfo(0), 0);
            m_State = s;
            m_Time = 0;
            foreach (StateMachineBehaviour b in s.behaviours) b.OnStateEnter(this, GetCurrentAnimatorStateInfo(0), 0);
        }

        void IEngineActivation.OnActivated() { }
        // As the engine does by default, a disabled Animator starts over from its default state.
        void IEngineActivation.OnDeactivated()
        {
            m_State = null;
            m_Time = 0;
            m_Triggers.Clear();
            m_Bools.Clear();
            m_Floats.Clear();
        }

        void IEngineTick.Tick(float dt)
        {
            if (runtimeAnimatorController == null) return;
            EnsureEntered();
            if (m_State == null) return;
            float before = m_Time;
            m_Time += dt * speed;
            FireEvents(before, m_Time);
            for (int guard = 0; guard < 8 && TakeTransition(); guard++) { }
        }

        private void FireEvents(float before, float after)
        {
            AnimatorState s = m_State;
            if (s.length <= 0 || after <= before) return;
            float from = before / s.length, to = after / s.length;
            foreach (var e in s.events.ToList())
            {
                for (float cycle = (float)Math.Floor(from); cycle <= to; cycle++)
                {
                    float at = cycle + e.time;
                    if (at > from && at <= to || from == 0 && at == 0) Call(e.method, e.arg);
                    if (!s.loop || m_State != s) break;
                }
            }
        }

        private void Call(string method, object arg)
        {
            foreach (MonoBehaviour mb in gameObject.GetComponents<MonoBehaviour>())
                if (Host.FindMethod(mb.GetType(), method, arg == null ? 0 : 1) != null)
                    Host.Send(mb, method, arg == null ? new object[0] : new[] { arg });
        }

        private bool TakeTransition()
        {
            // Without a trigger or bool, a transition fires here only once a non-looping state has
            // ended; Unity's exit-time transitions also leave looping states.
            bool ended = m_State.length <= 0 || m_Time >= m_State.length;
            foreach (AnimatorTransition t in runtimeAnimatorController.transitions)
            {
                if (t.from != null && t.from != m_State.name) continue;
                // Any-state transitions never lead back into the current state here; in Unity the
                // transition-to-self setting, on by default, allows that.
                if (t.from == null && t.to == m_State.name) continue;
                bool ok;
                if (t.trigger != null) ok = m_Triggers.Contains(t.trigger);
                else if (t.boolName != null) ok = GetBool(t.boolName) == t.boolValue;
                else ok = ended && !m_State.loop;
                if (!ok) continue;
                if (t.trigger != null) m_Triggers.Remove(t.trigger);
                AnimatorState next = runtimeAnimatorController.Find(t.to);
                if (next == null) continue;
                // The new state starts at once at time zero with no blend, while Unity's
                // transitions crossfade over a set duration.
                Enter(next);
                return true;
            }
            return false;
        }
    }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }
}

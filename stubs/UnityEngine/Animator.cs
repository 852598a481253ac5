// Stand-in for Unity's Animator: named states that the scene gives a length, animation events (method by name on the
// animator's GameObject at a time), an optional next state and pose, a default state played on enable, triggers and
// integers that the scene maps to states. A controller with no states takes any state name as an empty one.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum AnimatorUpdateMode { Normal, AnimatePhysics, UnscaledTime }

    public class AnimationEvent
    {
        public float time;
        public string functionName;
        public AnimationEvent(float time, string functionName) { this.time = time; this.functionName = functionName; }
    }

    public class AnimatorState
    {
        public string name;
        public float length;
        public bool loop;
        public string next;
        public Action<Animator> pose;
        public readonly List<AnimationEvent> events = new List<AnimationEvent>();

        public AnimatorState(string name, float length = 0f) { this.name = name; this.length = length; }

        public AnimatorState Event(float time, string functionName)
        {
            events.Add(new AnimationEvent(time, functionName));
            return this;
        }
    }

    public class RuntimeAnimatorController : Object
    {
        public string defaultState;
        public readonly List<AnimatorState> states = new List<AnimatorState>();
        public readonly Dictionary<string, string> triggers = new Dictionary<string, string>();
        public readonly Dictionary<string, string> integers = new Dictionary<string, string>();

        public AnimatorState Find(string stateName)
        {
            return states.Count == 0 ? new AnimatorState(stateName) : states.FirstOrDefault(s => s.name == stateName);
        }
    }

    public struct AnimatorStateInfo
    {
        internal string name;
        public float normalizedTime;
        public float length;
        public bool IsName(string stateName) { return name == stateName; }
    }

    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;
        public AnimatorUpdateMode updateMode;
        public float speed = 1f;

        private AnimatorState _state;
        private float _time;
        private bool _fresh;
        private readonly HashSet<string> _triggers = new HashSet<string>();

        public bool isInitialized { get { return runtimeAnimatorController != null && isActiveAndEnabled; } }

        public void Play(string stateName) { Play(stateName, -1, 0f); }

        /// <summary>
        /// The layer argument is ignored in this stub.
        /// </summary>
        public void Play(string stateName, int layer, float normalizedTime)
        {
            if (!isInitialized) return;
            AnimatorState state = runtimeAnimatorController.Find(stateName);
            if (state == null)
            {
                Debug.LogWarning("Animator.GotoState: State could not be found: " + stateName + " on " + name);
                return;
            }
            _state = state;
            _time = Mathf.Clamp01(normalizedTime) * state.length;
            _fresh = true;
            state.pose?.Invoke(this);
        }

        /// <summary>
        /// The transition duration is ignored and the state starts at once, whereas Unity blends
        /// between the two states over that time.
        /// </summary>
        public void CrossFade(string stateName, float transitionDuration) { Play(stateName, -1, 0f); }
        public void CrossFade(string stateName, float transitionDuration, int layer, float normalizedTime) { Play(stateName, layer, normalizedTime); }

        public void SetTrigger(string triggerName)
        {
            _triggers.Add(triggerName);
            if (isInitialized && runtimeAnimatorController.triggers.TryGetValue(triggerName, out string target))
            {
                _triggers.Remove(triggerName);
                Play(target);
            }
        }

        public void ResetTrigger(string triggerName) { _triggers.Remove(triggerName); }

        public void SetInteger(string parameter, int value)
        {
            if (isInitialized && runtimeAnimatorController.integers.TryGetValue(parameter + "=" + value, out string target) && _state?.name != target)
                Play(target);
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer)
        {
            // Looping states wrap their time, so normalizedTime stays below 1 here, while Unity
            // lets it keep growing, with the whole part counting completed loops.
            return new AnimatorStateInfo { name = _state?.name, length = _state?.length ?? 0, normalizedTime = _state == null || _state.length <= 0 ? 1 : _time / _state.length };
        }

        internal void Restart()
        {
            _state = null;
            _triggers.Clear();
            if (runtimeAnimatorController != null && !string.IsNullOrEmpty(runtimeAnimatorController.defaultState))
                Play(runtimeAnimatorController.defaultState);
        }

        internal void Step()
        {
            AnimatorState state = _state;
            if (state == null) return;
            float before = _time;
            // AnimatePhysics advances here by the frame's deltaTime like Normal, whereas Unity
            // updates it in the physics loop.
            _time += (updateMode == AnimatorUpdateMode.UnscaledTime ? Time.unscaledDeltaTime : Time.deltaTime) * speed;
            bool fresh = _fresh;
            _fresh = false;
            foreach (AnimationEvent e in state.events.ToList())
            {
                if ((e.time > before || (fresh && e.time >= before)) && e.time <= _time)
                {
                    Engine.SendToObject(gameObject, e.functionName);
                    if (_state != state || !isActiveAndEnabled || destroyed) return;
                }
            }
            if (_time < state.length) return;
            if (state.loop && state.length > 0) { _time %= state.length; _fresh = true; }
            else if (state.next != null) Play(state.next);
            else _time = state.length;
        }
    }
}

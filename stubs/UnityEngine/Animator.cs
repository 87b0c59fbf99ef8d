// Stand-in for UnityEngine.Animator and its assets: a controller (built in code by the host) of
// states, each playing a clip, with transitions on triggers and bools and an exit to a next state
// when a non-looping clip ends. Time advances by deltaTime x speed after Update; the clip events
// it crosses are sent to the object's scripts, StateMachineBehaviours on a state get their
// callbacks, and clips' curves of a child object's active state are applied. Other poses are not
// computed.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AnimationEvent
    {
        public float time;
        public string functionName = "";
        public string stringParameter = "";
        public AnimatorStateInfo animatorStateInfo;
        public AnimatorClipInfo animatorClipInfo;
    }

    public class AnimationClip : Object
    {
        public float length = 1f;
        public bool loop;
        public AnimationEvent[] events = new AnimationEvent[0];
        internal readonly Dictionary<string, AnimationCurve> activeCurves = new Dictionary<string, AnimationCurve>();

        /// <summary>
        /// Animates the active state (a GameObject's "m_IsActive") of the object at relativePath
        /// below the animator: active where the curve is not 0. No other property is animated.
        /// </summary>
        public void SetCurve(string relativePath, Type type, string propertyName, AnimationCurve curve)
        {
            if (type != typeof(GameObject) || propertyName != "m_IsActive") throw new NotSupportedException($"Only a GameObject's m_IsActive is animated, not {type.Name}.{propertyName}");
            this.activeCurves[relativePath] = curve;
        }
    }

    public struct AnimatorClipInfo
    {
        public AnimationClip clip;
        public float weight;
    }

    public struct AnimatorStateInfo
    {
        internal string name;
        public float normalizedTime;
        public float length;

        public bool IsName(string name) => this.name == name;
    }

    public class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }

        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }

        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }
    }

    /// <summary>
    /// Goes to destination when every condition holds: a (name, true) condition is met by a set
    /// trigger or a true bool of that name, (name, false) by a false bool. Triggers it uses are
    /// consumed.
    /// </summary>
    public sealed class AnimatorTransition
    {
        public readonly string destination;
        public readonly (string parameter, bool value)[] conditions;

        public AnimatorTransition(string destination, (string parameter, bool value)[] conditions)
        {
            this.destination = destination;
            this.conditions = conditions;
        }
    }

    public sealed class AnimatorState
    {
        public string name;
        public AnimationClip clip;
        public float speed = 1f;

        /// <summary>The state entered when this state's clip, if it does not loop, ends.</summary>
        public string next;

        public readonly List<AnimatorTransition> transitions = new List<AnimatorTransition>();
        public readonly List<StateMachineBehaviour> behaviours = new List<StateMachineBehaviour>();

        public AnimatorState AddTransition(string destination, params (string parameter, bool value)[] conditions)
        {
            this.transitions.Add(new AnimatorTransition(destination, conditions));
            return this;
        }
    }

    /// <summary>The controller asset: its first state is the default one; anyState's transitions leave from every state.</summary>
    public class RuntimeAnimatorController : Object
    {
        public readonly List<AnimatorState> states = new List<AnimatorState>();
        public readonly AnimatorState anyState = new AnimatorState { name = "Any State" };

        public AnimatorState AddState(string name, AnimationClip clip)
        {
            var state = new AnimatorState { name = name, clip = clip };
            this.states.Add(state);
            return state;
        }
    }

    public class Animator : Behaviour
    {
        [SerializeField] private RuntimeAnimatorController controller;
        private readonly HashSet<string> triggers = new HashSet<string>();
        private readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        private readonly Dictionary<AnimatorState, StateMachineBehaviour[]> behaviours = new Dictionary<AnimatorState, StateMachineBehaviour[]>();
        private readonly Dictionary<string, bool> defaults = new Dictionary<string, bool>();
        private AnimatorState state;
        private float time;
        private int jumps;

        public float speed { get; set; } = 1f;

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get { return this.controller; }
            set
            {
                this.controller = value;
                this.state = null;
                this.behaviours.Clear();
            }
        }

        public static int StringToHash(string name)
        {
            unchecked
            {
                int hash = (int)2166136261;
                foreach (char c in name)
                {
                    hash = (hash ^ c) * 16777619;
                }
                return hash;
            }
        }

        public void SetTrigger(string name) => this.triggers.Add(name);
        public void ResetTrigger(string name) => this.triggers.Remove(name);
        public void SetBool(string name, bool value) => this.bools[name] = value;
        public bool GetBool(string name) => this.bools.TryGetValue(name, out bool value) && value;

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            this.Play(StringToHash(stateName), layer, normalizedTime);
        }

        /// <summary>
        /// Goes to the state (0: the current one) at normalizedTime; with no time given, a state
        /// already playing goes on. Events between are not sent.
        /// </summary>
        public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            if (!this.Begin()) return;
            AnimatorState target = stateNameHash == 0 ? this.state : this.controller.states.Find(s => StringToHash(s.name) == stateNameHash);
            if (target == null)
            {
                Debug.LogWarning("Animator.GotoState: State could not be found");
                return;
            }
            if (float.IsNegativeInfinity(normalizedTime))
            {
                if (target == this.state) return;
                normalizedTime = 0f;
            }
            if (target != this.state) this.Enter(target);
            this.time = normalizedTime * target.clip.length;
            this.jumps++;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return this.Begin() ? this.Info() : default;
        }

        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
        {
            return this.Begin() ? new[] { new AnimatorClipInfo { clip = this.state.clip, weight = 1f } } : new AnimatorClipInfo[0];
        }

        private AnimatorStateInfo Info()
        {
            float length = this.state.clip.length;
            return new AnimatorStateInfo { name = this.state.name, length = length, normalizedTime = length > 0f ? this.time / length : 1f };
        }

        /// <summary>Enters the default state the first time; false without a controller or states.</summary>
        private bool Begin()
        {
            if (this.state != null) return true;
            if (this.controller == null || this.controller.states.Count == 0) return false;
            this.defaults.Clear();
            foreach (string path in this.controller.states.SelectMany(s => s.clip.activeCurves.Keys).Distinct())
            {
                this.defaults[path] = this.transform.Find(path).gameObject.activeSelf;
            }
            this.Enter(this.controller.states[0]);
            return true;
        }

        private void Enter(AnimatorState next)
        {
            if (this.state != null)
            {
                foreach (StateMachineBehaviour behaviour in this.Behaviours(this.state)) behaviour.OnStateExit(this, this.Info(), 0);
            }
            this.state = next;
            this.time = 0f;
            this.jumps++;
            foreach (StateMachineBehaviour behaviour in this.Behaviours(next)) behaviour.OnStateEnter(this, this.Info(), 0);
        }

        /// <summary>This animator's own copies of the state's behaviours.</summary>
        private StateMachineBehaviour[] Behaviours(AnimatorState of)
        {
            if (!this.behaviours.TryGetValue(of, out StateMachineBehaviour[] own))
            {
                this.behaviours[of] = own = of.behaviours.Select(b => Instantiate(b)).ToArray();
            }
            return own;
        }

        private bool Holds(AnimatorTransition transition)
        {
            return transition.conditions.All(c => c.value ? this.triggers.Contains(c.parameter) || this.GetBool(c.parameter) : !this.GetBool(c.parameter));
        }

        internal override void EngineUpdate()
        {
            if (!this.Begin()) return;
            AnimatorTransition transition = this.controller.anyState.transitions.Concat(this.state.transitions).FirstOrDefault(this.Holds);
            if (transition != null)
            {
                foreach (var condition in transition.conditions) this.triggers.Remove(condition.parameter);
                this.Go(transition.destination);
            }
            AnimatorState playing = this.state;
            float from = this.time;
            this.time += Time.deltaTime * this.speed * playing.speed;
            this.SendEvents(from, this.time);
            this.WritePose();
            if (this.state != playing) return;
            foreach (StateMachineBehaviour behaviour in this.Behaviours(playing)) behaviour.OnStateUpdate(this, this.Info(), 0);
            if (this.state == playing && !playing.clip.loop && playing.next != null && this.Info().normalizedTime >= 1f) this.Go(playing.next);
        }

        /// <summary>
        /// Sets each object a clip of the controller animates active as the playing clip's curve
        /// says at the current time, or, where this clip has no curve for it, as it was when the
        /// animator first played (Unity's Write Defaults).
        /// </summary>
        private void WritePose()
        {
            AnimationClip clip = this.state.clip;
            float at = clip.loop && clip.length > 0f ? this.time % clip.length : this.time;
            foreach (var (path, active) in this.defaults)
            {
                bool value = clip.activeCurves.TryGetValue(path, out AnimationCurve curve) ? curve.Evaluate(at) != 0f : active;
                this.transform.Find(path).gameObject.SetActive(value);
            }
        }

        private void Go(string stateName)
        {
            AnimatorState target = this.controller.states.Find(s => s.name == stateName);
            if (target == null) Debug.LogError($"{this.name}: Animator has no state {stateName}");
            else this.Enter(target);
        }

        /// <summary>
        /// Sends the clip's events whose time falls in [from, to) (every loop of a looping clip),
        /// in time order, until a receiver jumps the animator elsewhere.
        /// </summary>
        private void SendEvents(float from, float to)
        {
            AnimationClip clip = this.state.clip;
            if (to <= from || clip.length <= 0f) return;
            int jumps = this.jumps;
            int first = clip.loop ? Mathf.FloorToInt(from / clip.length) : 0;
            int last = clip.loop ? Mathf.FloorToInt(to / clip.length) : 0;
            for (int loop = first; loop <= last; loop++)
            {
                foreach (AnimationEvent e in clip.events.OrderBy(e => e.time))
                {
                    float at = loop * clip.length + e.time;
                    if (at < from || at >= to) continue;
                    this.Send(e);
                    if (this.jumps != jumps) return;
                }
            }
        }

        /// <summary>
        /// Calls the event's function on each script of the object: one taking an AnimationEvent
        /// gets a copy with the state's info, one taking a string gets stringParameter.
        /// </summary>
        private void Send(AnimationEvent e)
        {
            var sent = new AnimationEvent { time = e.time, functionName = e.functionName, stringParameter = e.stringParameter, animatorStateInfo = this.Info(), animatorClipInfo = new AnimatorClipInfo { clip = this.state.clip, weight = 1f } };
            bool received = false;
            foreach (MonoBehaviour script in this.GetComponents<MonoBehaviour>())
            {
                var method = Messages.Find(script.GetType(), e.functionName);
                if (method == null) continue;
                var parameters = method.GetParameters();
                object argument = parameters.Length == 0 ? null : parameters[0].ParameterType == typeof(string) ? e.stringParameter : sent;
                received |= Messages.SendWithValue(script, e.functionName, argument);
            }
            if (!received) Debug.LogError($"'{this.name}' AnimationEvent '{e.functionName}' has no receiver! Are you missing a component?");
        }
    }
}

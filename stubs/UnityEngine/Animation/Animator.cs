// Stand-in for Unity, written for this project: Animator, running the controller a host gives it. Each frame,
// after the scripts' Update, every active animator applies the Play/CrossFade asked for on each layer (a layer
// starts in its default state), advances its states' normalized time by deltaTime / length, ends crossfades
// that have run their duration and moves the root toward a MatchTarget. Behaviours get OnStateEnter when a
// state starts being evaluated (a crossfade's start) and OnStateExit when it stops (the crossfade's end).
// Nothing is posed: there are no clips, so the root moves only by target matching.
using System.Collections.Generic;
using System.Text;
using UnityEngine.Animations;
using State = UnityEngine.RuntimeAnimatorController.State;

namespace UnityEngine
{
    public partial class Animator : Behaviour
    {
        static readonly List<Animator> s_Animators = new List<Animator>();
        static uint[] s_Crc;

        static Animator()
        {
            EngineLoop.OnEngineUpdate += Tick;
            EngineLoop.ResetStatics += () => s_Animators.Clear();
        }

        sealed class LayerRun
        {
            internal float weight, time, nextTime, fadeTime, fadeLength;
            internal State current, next, pending;
            internal bool pendingFade, pendingFixed;
            internal float pendingDuration, pendingOffset;
        }

        sealed class Parameter
        {
            internal AnimatorControllerParameter definition;
            internal float floatValue, dampVelocity;
            internal int intValue;
            internal bool boolValue;
        }

        RuntimeAnimatorController m_Controller;
        LayerRun[] m_Layers = new LayerRun[0];
        readonly Dictionary<int, Parameter> m_Parameters = new Dictionary<int, Parameter>();
        bool m_Matching, m_MatchBegun;
        int m_MatchState;
        float m_MatchStart, m_MatchEnd;
        Vector3 m_MatchPosition, m_MatchFromPosition;
        Quaternion m_MatchRotation, m_MatchFromRotation;
        MatchTargetWeightMask m_MatchMask;

        /// <summary>CRC-32 of the name's UTF-8 bytes ("" gives 0).</summary>
        public static int StringToHash(string name)
        {
            if (s_Crc == null)
            {
                var table = new uint[256];
                for (uint n = 0; n < 256; n++)
                {
                    uint c = n;
                    for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                    table[n] = c;
                }
                s_Crc = table;
            }
            uint crc = 0xFFFFFFFFu;
            foreach (byte b in Encoding.UTF8.GetBytes(name ?? "")) crc = s_Crc[(crc ^ b) & 0xFF] ^ (crc >> 8);
            return (int)~crc;
        }

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get { return m_Controller; }
            set
            {
                m_Controller = value;
                m_Parameters.Clear();
                m_Layers = new LayerRun[value == null ? 0 : value.m_Layers.Count];
                if (value == null) return;
                for (int i = 0; i < m_Layers.Length; i++)
                {
                    var layer = value.m_Layers[i];
                    m_Layers[i] = new LayerRun { weight = layer.weight, pending = layer.states.Count > 0 ? layer.states[0] : null };
                }
                foreach (var p in value.m_Parameters) m_Parameters[p.nameHash] = new Parameter { definition = p };
                if (!s_Animators.Contains(this)) s_Animators.Add(this);
            }
        }

        public bool isInitialized { get { return m_Controller != null && isActiveAndEnabled; } }
        public int layerCount { get { return m_Layers.Length; } }
        public bool applyRootMotion { get; set; }

        // ---- parameters ----

        public AnimatorControllerParameter[] parameters
        {
            get { return m_Controller == null ? new AnimatorControllerParameter[0] : m_Controller.m_Parameters.ToArray(); }
        }

        public int parameterCount { get { return m_Parameters.Count; } }

        /// <summary>No state here has clips, so no curve drives a parameter.</summary>
        public bool IsParameterControlledByCurve(int id) { return false; }

        Parameter Find(int id)
        {
            if (m_Parameters.TryGetValue(id, out var p)) return p;
            Debug.LogWarning("Parameter 'Hash " + id + "' does not exist.");
            return null;
        }

        public float GetFloat(string name) { return GetFloat(StringToHash(name)); }
        public float GetFloat(int id) { var p = Find(id); return p == null ? 0f : p.floatValue; }
        public void SetFloat(string name, float value) { SetFloat(StringToHash(name), value); }
        public void SetFloat(int id, float value) { var p = Find(id); if (p != null) p.floatValue = value; }

        /// <summary>Moves the float toward value as a critically damped spring reaching it in about dampTime.</summary>
        public void SetFloat(int id, float value, float dampTime, float deltaTime)
        {
            var p = Find(id);
            if (p != null) p.floatValue = Mathf.SmoothDamp(p.floatValue, value, ref p.dampVelocity, dampTime, float.PositiveInfinity, deltaTime);
        }

        public bool GetBool(int id) { var p = Find(id); return p != null && p.boolValue; }
        public void SetBool(int id, bool value) { var p = Find(id); if (p != null) p.boolValue = value; }
        public int GetInteger(int id) { var p = Find(id); return p == null ? 0 : p.intValue; }
        public void SetInteger(int id, int value) { var p = Find(id); if (p != null) p.intValue = value; }

        /// <summary>Sets the trigger; with no transitions here to consume it, it stays set.</summary>
        public void SetTrigger(int id) { SetBool(id, true); }

        // ---- layers and states ----

        public float GetLayerWeight(int layerIndex) { return m_Layers[layerIndex].weight; }
        public void SetLayerWeight(int layerIndex, float weight) { m_Layers[layerIndex].weight = weight; }

        public bool IsInTransition(int layerIndex) { return layerIndex < m_Layers.Length && m_Layers[layerIndex].next != null; }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return layerIndex < m_Layers.Length ? Info(m_Layers[layerIndex].current, m_Layers[layerIndex].time) : default(AnimatorStateInfo);
        }

        /// <summary>The crossfade's destination; all zero outside a crossfade.</summary>
        public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex)
        {
            return layerIndex < m_Layers.Length ? Info(m_Layers[layerIndex].next, m_Layers[layerIndex].nextTime) : default(AnimatorStateInfo);
        }

        public AnimatorTransitionInfo GetAnimatorTransitionInfo(int layerIndex) { return default(AnimatorTransitionInfo); }

        static AnimatorStateInfo Info(State s, float time)
        {
            if (s == null) return default(AnimatorStateInfo);
            return new AnimatorStateInfo { m_FullPath = s.fullPath, m_Name = s.shortName, m_Tag = s.tag, m_NormalizedTime = time };
        }

        /// <summary>Every behaviour of type T on the controller's states.</summary>
        public T[] GetBehaviours<T>() where T : StateMachineBehaviour
        {
            var found = new List<T>();
            if (m_Controller != null)
            {
                foreach (var layer in m_Controller.m_Layers)
                {
                    foreach (var s in layer.states)
                    {
                        foreach (var b in s.behaviours) if (b is T t) found.Add(t);
                    }
                }
            }
            return found.ToArray();
        }

        /// <summary>
        /// Switches to the state (full path or short name hash) at the next animator update; by default a state
        /// already playing goes on, otherwise it starts at 0.
        /// </summary>
        public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            Request(stateNameHash, layer, false, false, 0f, normalizedTime);
        }

        /// <summary>Crossfades over a fraction of the current state's length, at the next animator update.</summary>
        public void CrossFade(int stateHashName, float normalizedTransitionDuration, int layer = -1, float normalizedTimeOffset = float.NegativeInfinity)
        {
            Request(stateHashName, layer, true, false, normalizedTransitionDuration, normalizedTimeOffset);
        }

        /// <summary>Crossfades over this many seconds, starting the state fixedTimeOffset seconds in.</summary>
        public void CrossFadeInFixedTime(int stateHashName, float fixedTransitionDuration, int layer = -1, float fixedTimeOffset = 0f)
        {
            Request(stateHashName, layer, true, true, fixedTransitionDuration, fixedTimeOffset);
        }

        void Request(int hash, int layer, bool fade, bool fixedTime, float duration, float offset)
        {
            for (int i = 0; i < m_Layers.Length; i++)
            {
                if (layer >= 0 && i != layer) continue;
                foreach (var s in m_Controller.m_Layers[i].states)
                {
                    if (s.fullPath != hash && s.shortName != hash) continue;
                    var run = m_Layers[i];
                    run.pending = s;
                    run.pendingFade = fade;
                    run.pendingFixed = fixedTime;
                    run.pendingDuration = duration;
                    run.pendingOffset = offset;
                    return;
                }
            }
            Debug.LogWarning("Animator.GotoState: State could not be found");
        }

        static void Tick()
        {
            foreach (var a in s_Animators.ToArray())
            {
                if (a.m_Destroyed) s_Animators.Remove(a);
                else if (a.isActiveAndEnabled && a.m_Controller != null) a.UpdateAnimator(Time.deltaTime);
            }
        }

        void UpdateAnimator(float dt)
        {
            for (int i = 0; i < m_Layers.Length; i++)
            {
                ApplyRequest(i);
                Advance(i, dt);
            }
            var position = transform.position;
            var rotation = transform.rotation;
            if (m_Matching) Match();
            velocity = dt > 0 ? (transform.position - position) / dt : Vector3.zero;
            (transform.rotation * Quaternion.Inverse(rotation)).ToAngleAxis(out float angle, out Vector3 axis);
            if (angle > 180f) angle -= 360f;
            angularVelocity = dt > 0 ? axis * (angle * Mathf.Deg2Rad / dt) : Vector3.zero;
        }

        void ApplyRequest(int i)
        {
            var run = m_Layers[i];
            var target = run.pending;
            if (target == null) return;
            run.pending = null;
            float offset = run.pendingOffset;
            if (run.pendingFixed) offset = target.length > 0 ? offset / target.length : 0f;
            if (float.IsNegativeInfinity(offset)) offset = 0f;
            if (!run.pendingFade || run.current == null || run.pendingDuration <= 0f)
            {
                if (target == run.current && run.next == null && float.IsNegativeInfinity(run.pendingOffset)) return;
                State current = run.current, next = run.next;
                float time = run.time, nextTime = run.nextTime;
                run.current = target;
                run.time = offset;
                run.next = null;
                if (next != null) Exit(next, nextTime, i);
                if (current != null) Exit(current, time, i);
                Enter(target, offset, i);
                return;
            }
            if (run.next != null) EndFade(i);
            run.next = target;
            run.nextTime = offset;
            run.fadeTime = 0f;
            run.fadeLength = run.pendingFixed ? run.pendingDuration : run.pendingDuration * run.current.length;
            Enter(target, offset, i);
        }

        void Advance(int i, float dt)
        {
            var run = m_Layers[i];
            if (run.current == null) return;
            run.time += run.current.length > 0 ? dt / run.current.length : 0f;
            if (run.next == null) return;
            run.nextTime += run.next.length > 0 ? dt / run.next.length : 0f;
            run.fadeTime += dt;
            if (run.fadeTime >= run.fadeLength) EndFade(i);
        }

        void EndFade(int i)
        {
            var run = m_Layers[i];
            State previous = run.current;
            float time = run.time;
            run.current = run.next;
            run.time = run.nextTime;
            run.next = null;
            Exit(previous, time, i);
        }

        void Enter(State s, float time, int layer)
        {
            var info = Info(s, time);
            foreach (var b in s.behaviours)
            {
                b.OnStateEnter(this, info, layer);
                b.OnStateEnter(this, info, layer, default(AnimatorControllerPlayable));
            }
        }

        void Exit(State s, float time, int layer)
        {
            var info = Info(s, time);
            foreach (var b in s.behaviours)
            {
                b.OnStateExit(this, info, layer);
                b.OnStateExit(this, info, layer, default(AnimatorControllerPlayable));
            }
        }

        // ---- target matching and root motion ----

        public bool isMatchingTarget { get { return m_Matching; } }

        /// <summary>
        /// While layer 0 stays in its current state, moves the root from where it is at startNormalizedTime to
        /// the target at targetNormalizedTime, each position axis and the rotation by its weight.
        /// </summary>
        public void MatchTarget(Vector3 matchPosition, Quaternion matchRotation, AvatarTarget targetBodyPart, MatchTargetWeightMask weightMask,
            float startNormalizedTime, float targetNormalizedTime = 1f)
        {
            if (m_Layers.Length == 0 || m_Layers[0].current == null) return;
            m_Matching = true;
            m_MatchBegun = false;
            m_MatchState = m_Layers[0].current.fullPath;
            m_MatchPosition = matchPosition;
            m_MatchRotation = matchRotation;
            m_MatchMask = weightMask;
            m_MatchStart = startNormalizedTime;
            m_MatchEnd = targetNormalizedTime;
        }

        /// <summary>Stops matching; completeMatch first puts the root where the match would have ended.</summary>
        public void InterruptMatchTarget(bool completeMatch = true)
        {
            if (m_Matching && completeMatch) SetMatchedPose(1f);
            m_Matching = false;
        }

        void Match()
        {
            var run = m_Layers[0];
            if (run.current == null || run.current.fullPath != m_MatchState)
            {
                m_Matching = false;
                return;
            }
            if (run.time < m_MatchStart) return;
            float f = m_MatchEnd > m_MatchStart ? Mathf.Clamp01((run.time - m_MatchStart) / (m_MatchEnd - m_MatchStart)) : 1f;
            SetMatchedPose(f);
            if (f >= 1f) m_Matching = false;
        }

        void SetMatchedPose(float f)
        {
            if (!m_MatchBegun)
            {
                m_MatchBegun = true;
                m_MatchFromPosition = transform.position;
                m_MatchFromRotation = transform.rotation;
            }
            var move = Vector3.Scale(m_MatchPosition - m_MatchFromPosition, m_MatchMask.positionXYZWeight) * f;
            transform.SetPositionAndRotation(m_MatchFromPosition + move,
                Quaternion.Slerp(m_MatchFromRotation, m_MatchRotation, f * m_MatchMask.rotationWeight));
        }

        /// <summary>The root's speed in the last animator update (metres per second).</summary>
        public Vector3 velocity { get; private set; }

        /// <summary>The root's turn in the last animator update (radians per second about each axis).</summary>
        public Vector3 angularVelocity { get; private set; }

        public Vector3 rootPosition { get { return transform.position; } set { transform.position = value; } }
        public Quaternion rootRotation { get { return transform.rotation; } set { transform.rotation = value; } }

        /// <summary>The update already moved the root (target matching is its only motion): nothing is left to apply.</summary>
        public void ApplyBuiltinRootMotion() { }
    }
}

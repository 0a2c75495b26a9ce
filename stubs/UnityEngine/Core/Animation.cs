// Stands in for Animator, Animation and their assets: parameter tables, plus a host table of the methods a clip's events call.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class RuntimeAnimatorController : Object { }
    public class AnimationClip : Object { public float length = 1; public WrapMode wrapMode; }
    public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8, Clamp = 1 }
    public struct AnimatorStateInfo
    {
        internal string state;
        public bool IsName(string name) => state == name;
    }

    public class Animator : Behaviour
    {
        static readonly List<(Animator a, string method, float due)> pending = new List<(Animator, string, float)>();
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        // Host side: trigger or state name -> method called on the object's components after delay (a clip's animation event).
        internal List<(string name, string method, float delay)> events = new List<(string, string, float)>();
        string state;
        float stateUntil;
        public float speed = 1;

        public void AddEvent(string triggerOrState, string method, float delay = 0) => events.Add((triggerOrState, method, delay));

        public bool GetBool(string name) => parameters.TryGetValue(name, out var v) && v is bool b && b;
        public void SetBool(string name, bool value) => parameters[name] = value;
        public float GetFloat(string name) => parameters.TryGetValue(name, out var v) && v is float f ? f : 0;
        public void SetFloat(string name, float value) => parameters[name] = value;
        /// <summary>
        /// Damping is ignored and the value is set at once, while Unity eases it toward the target
        /// over dampTime.
        /// </summary>
        public void SetFloat(string name, float value, float dampTime, float deltaTime) => SetFloat(name, value);
        /// <summary>
        /// A trigger enters the state of the same name at once instead of setting a parameter for a
        /// transition to consume.
        /// </summary>
        public void SetTrigger(string name) => Enter(name);
        public void Play(string stateName, int layer = -1, float normalizedTime = 0) => Enter(stateName);
        /// <summary>
        /// The layer is ignored and the state ends after its longest event delay, while Unity keeps
        /// a state until a transition leaves it.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { state = Time.time <= stateUntil ? state : null };

        void Enter(string name)
        {
            var evs = events.Where(e => e.name == name).ToList();
            state = name; stateUntil = Time.time + (evs.Count > 0 ? evs.Max(e => e.delay) : 0);
            foreach (var e in evs) pending.Add((this, e.method, Time.time + e.delay));
        }
        internal static void RunEvents()
        {
            foreach (var p in pending.Where(p => p.due <= Time.time).ToArray())
            {
                pending.Remove(p);
                if (p.a && p.a.isActiveAndEnabled) p.a.gameObject.SendMessage(p.method, null, SendMessageOptions.DontRequireReceiver);
            }
            pending.RemoveAll(p => !p.a);
        }
        internal static void Clear() => pending.Clear();
    }

    public class Animation : Behaviour
    {
        List<AnimationClip> clips = new List<AnimationClip>();
        public AnimationClip clip;
        public WrapMode wrapMode;
        public bool isPlaying { get; private set; }
        public AnimationClip GetClip(string name) => clips.FirstOrDefault(c => c.name == name);
        public bool Play() { isPlaying = clip != null || clips.Count > 0; return isPlaying; }
        public void Stop() => isPlaying = false;
    }
}

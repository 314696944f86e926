// Stand-in for the Unity engine (UnityEngine.Animation, AnimationState, AnimationClip, AnimationCurve, Keyframe,
// WrapMode, PlayMode): nothing is animated; states keep their settings and answer time, normalizedTime and
// IsPlaying from their clip's length and the game time (Time.time) passed since they were played.
// Clips are art that the project lacks: asking for a state by a name that has no clip gives a blank clip.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

    public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

    public sealed class AnimationClip : Object
    {
        public AnimationClip() { length = 1f / 60f; }

        // A blank clip has no keys: it lasts one frame of a clip's 60, as an empty clip does.
        public float length { get; internal set; }
        public WrapMode wrapMode;
    }

    public sealed class AnimationState : TrackedReference
    {
        private bool _enabled;
        private float _time;
        private float _since;
        private float _speed = 1f;
        private WrapMode _wrapMode;

        internal AnimationState(Animation owner, AnimationClip clip, string name)
        {
            this.clip = clip;
            this.name = name;
            _wrapMode = clip.wrapMode != WrapMode.Default ? clip.wrapMode : owner.wrapMode;
        }

        public AnimationClip clip { get; private set; }
        public string name { get; set; }
        public int layer { get; set; }
        public float weight { get; set; }
        public float length { get { return clip.length; } }
        public WrapMode wrapMode { get { return _wrapMode; } set { _wrapMode = value; } }

        private float Elapsed { get { return _time + (Time.time - _since) * _speed; } }

        private void Rebase() { _time = _enabled ? Elapsed : _time; _since = Time.time; }

        // A Once/Clamp state stops and rewinds when its time runs past the clip.
        private void Advance()
        {
            if (!_enabled || (_wrapMode != WrapMode.Default && _wrapMode != WrapMode.Once)) return;
            float t = Elapsed;
            if ((_speed >= 0f && t >= length) || (_speed < 0f && t <= 0f)) { _enabled = false; _time = 0f; }
        }

        public bool enabled
        {
            get { Advance(); return _enabled; }
            set { Rebase(); _enabled = value; }
        }

        public float time
        {
            get { Advance(); return _enabled ? Elapsed : _time; }
            set { _time = value; _since = Time.time; }
        }

        public float normalizedTime
        {
            get { return length > 0f ? time / length : 0f; }
            set { time = value * length; }
        }

        public float speed
        {
            get { return _speed; }
            set { Advance(); Rebase(); _speed = value; }
        }
    }

    public sealed class Animation : Behaviour, IEnumerable
    {
        private readonly List<AnimationState> _states = new List<AnimationState>();
        public AnimationClip clip;
        public WrapMode wrapMode;
        public bool playAutomatically = true;

        private AnimationState Find(string name)
        {
            if (clip != null && clip.name == name && _states.Find(s => s.clip == clip) == null) AddClip(clip, clip.name);
            return _states.Find(s => s.name == name);
        }

        private AnimationState FindOrBlank(string name)
        {
            AnimationState s = Find(name);
            if (s != null) return s;
            AnimationClip blank = new AnimationClip();
            blank.name = name;
            AddClip(blank, name);
            return Find(name);
        }

        /// <summary>
        /// Unity's indexer gives null for a name that has no state; this stub adds a blank state
        /// under that name and returns it.
        /// </summary>
        public AnimationState this[string name] { get { return FindOrBlank(name); } }

        public void AddClip(AnimationClip clip, string newName)
        {
            _states.RemoveAll(s => s.name == newName);
            _states.Add(new AnimationState(this, clip, newName));
        }

        public AnimationClip GetClip(string name)
        {
            AnimationState s = Find(name);
            return s != null ? s.clip : null;
        }

        public int GetClipCount() { return _states.Count; }

        public bool isPlaying { get { return _states.Exists(s => s.enabled); } }

        public bool IsPlaying(string name)
        {
            AnimationState s = Find(name);
            return s != null && s.enabled;
        }

        public bool Play() { return clip != null && Play(clip.name); }

        public bool Play(PlayMode mode) { return clip != null && Play(clip.name, mode); }

        public bool Play(string animation) { return Play(animation, PlayMode.StopSameLayer); }

        /// <summary>
        /// A name with no clip is played here as a blank state and gives true, where Unity plays
        /// nothing and returns false.
        /// </summary>
        public bool Play(string animation, PlayMode mode)
        {
            AnimationState s = FindOrBlank(animation);
            foreach (AnimationState other in _states)
                if (other != s && (mode == PlayMode.StopAll || other.layer == s.layer)) other.enabled = false;
            if (!s.enabled) s.time = 0f;
            s.enabled = true;
            s.weight = 1f;
            return true;
        }

        // Without output a cross-fade is a Play whose fade is not rendered.
        public void CrossFade(string animation) { Play(animation); }
        public void CrossFade(string animation, float fadeLength) { Play(animation); }
        public void CrossFade(string animation, float fadeLength, PlayMode mode) { Play(animation, mode); }

        public void Stop()
        {
            foreach (AnimationState s in _states) { s.enabled = false; s.time = 0f; }
        }

        public void Stop(string name)
        {
            AnimationState s = Find(name);
            if (s != null) { s.enabled = false; s.time = 0f; }
        }

        /// <summary>
        /// Empty here: nothing is sampled, unlike Unity, which applies the enabled states' clips to
        /// the object at their current times.
        /// </summary>
        public void Sample() { }

        public IEnumerator GetEnumerator()
        {
            if (clip != null) Find(clip.name);
            return _states.ToArray().GetEnumerator();
        }
    }

    public struct Keyframe
    {
        public float time, value, inTangent, outTangent;

        public Keyframe(float time, float value) : this(time, value, 0f, 0f) { }
        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent;
        }
    }

    public sealed class AnimationCurve
    {
        public Keyframe[] keys;

        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

        // Cubic Hermite between the surrounding keys; clamped outside them.
        public float Evaluate(float time)
        {
            // Outside the keys this stub always holds the end values, while Unity's curves follow
            // their preWrapMode and postWrapMode there.
            if (keys == null || keys.Length == 0) return 0f;
            if (time <= keys[0].time) return keys[0].value;
            for (int i = 0; i < keys.Length - 1; i++)
            {
                Keyframe a = keys[i], b = keys[i + 1];
                if (time > b.time) continue;
                float dt = b.time - a.time;
                if (dt <= 0f) return b.value;
                float t = (time - a.time) / dt, t2 = t * t, t3 = t2 * t;
                return (2f * t3 - 3f * t2 + 1f) * a.value + (t3 - 2f * t2 + t) * dt * a.outTangent
                     + (-2f * t3 + 3f * t2) * b.value + (t3 - t2) * dt * b.inTangent;
            }
            return keys[keys.Length - 1].value;
        }
    }
}

// Stand-in for the Unity engine (UnityEngine.ParticleSystem): nothing is simulated; a system keeps its settings
// and is playing from Play until Stop, or, when it does not loop, until its duration and its particles' lifetime
// have passed in game time. Play, Stop, Pause and Clear act on the child systems too, as in Unity.
namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        public float duration = 5f;
        public bool loop = true;
        public bool playOnAwake = true;
        public bool enableEmission = true;
        public float startLifetime = 5f;
        public float startSpeed = 5f;
        public float startSize = 1f;
        public float gravityModifier;
        public Color startColor = Color.white;
        private bool _playing;
        private float _since;
        private float _time;

        public bool isPlaying
        {
            get
            {
                if (_playing && !loop && time >= duration + startLifetime) { _playing = false; _time = 0f; }
                return _playing;
            }
        }

        public float time
        {
            get { return _playing ? _time + Time.time - _since : _time; }
            set { _time = value; _since = Time.time; }
        }

        private ParticleSystem[] Systems(bool withChildren)
        {
            return withChildren ? GetComponentsInChildren<ParticleSystem>() : new ParticleSystem[] { this };
        }

        public void Play(bool withChildren = true)
        {
            foreach (ParticleSystem s in Systems(withChildren))
            {
                if (s.isPlaying) continue;
                s._since = Time.time;
                s._playing = true;
            }
        }

        public void Stop(bool withChildren = true)
        {
            foreach (ParticleSystem s in Systems(withChildren)) { s._playing = false; s._time = 0f; }
        }

        public void Pause(bool withChildren = true)
        {
            foreach (ParticleSystem s in Systems(withChildren)) { s._time = s.time; s._playing = false; }
        }

        public void Clear(bool withChildren = true) { }

        public void Emit(int count) { }
    }
}

// Stand-in for the Unity engine (UnityEngine.AudioClip, AudioSource): nothing is heard; a source keeps its
// settings and is playing from Play until its clip's length (scaled by pitch) has passed in game time.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        public AudioClip() { length = 1f; }

        // A blank clip lasts one second.
        public float length { get; internal set; }
    }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;
        public int priority = 128;
        public bool playOnAwake = true;
        public float minDistance = 1f;
        public float maxDistance = 500f;
        private bool _playing;
        private bool _paused;
        private float _offset;
        private float _since;

        private float Elapsed { get { return _offset + (Time.time - _since) * pitch; } }

        public float time
        {
            get { return isPlaying ? (loop && clip.length > 0f ? Elapsed % clip.length : Elapsed) : _offset; }
            set { _offset = value; _since = Time.time; }
        }

        public bool isPlaying
        {
            get
            {
                if (_playing && (clip == null || (!loop && Elapsed >= clip.length))) { _playing = false; _offset = 0f; }
                return _playing;
            }
        }

        public void Play()
        {
            _offset = 0f;
            _since = Time.time;
            _playing = clip != null;
            _paused = false;
        }

        public void Pause()
        {
            if (!isPlaying) return;
            _offset = Elapsed;
            _playing = false;
            _paused = true;
        }

        // Continues a paused source from where Pause left it; a stopped or finished one stays silent.
        public void UnPause()
        {
            if (!_paused) return;
            _paused = false;
            _since = Time.time;
            _playing = true;
        }

        public void Stop() { _playing = false; _paused = false; _offset = 0f; }

    }
}

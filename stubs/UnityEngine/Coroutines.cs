// Stand-in for the Unity engine (UnityEngine.YieldInstruction, Coroutine, WaitForSeconds): what a coroutine
// yields; Engine resumes it when the wait is over.
using System.Collections;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour _owner;
        internal IEnumerator _routine;
        internal string _method;
        internal object _wait;
        internal int _waitFrame;
        internal float _resumeAt;
        internal bool _done;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float _seconds;
        public WaitForSeconds(float seconds) { _seconds = seconds; }
    }
}

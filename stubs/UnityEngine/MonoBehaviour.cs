// Stand-in for the Unity engine (UnityEngine.MonoBehaviour): a script whose messages (Awake, Start, Update...)
// Engine finds by reflection; coroutines and Invoke are scheduled by Engine's frame loop.
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool _awoken, _onEnabled, _alive, _started, _dead;
        // Part of a scene or prefab as it was authored, not added by the game at run time: only such scripts
        // get placeholders for the references a scene or prefab would have held.
        internal bool _authored;

        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine, null); }
        public Coroutine StartCoroutine(string methodName)
        {
            return Engine.StartCoroutine(this, Engine.Call(this, methodName, null, true) as IEnumerator, methodName);
        }
        public void StopCoroutine(string methodName) { Engine.StopCoroutines(this, methodName); }
        public void StopCoroutine(Coroutine routine) { routine._done = true; }
        public void StopAllCoroutines() { Engine.StopCoroutines(this, null); }

        public void Invoke(string methodName, float time) { Engine.Schedule(this, methodName, time, 0f); }
        public void InvokeRepeating(string methodName, float time, float repeatRate) { Engine.Schedule(this, methodName, time, repeatRate); }
        public void CancelInvoke() { Engine.CancelInvoke(this, null); }
        public void CancelInvoke(string methodName) { Engine.CancelInvoke(this, methodName); }

        public static void print(object message) { Debug.Log(message); }
    }
}

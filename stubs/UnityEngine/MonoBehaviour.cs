// Stand-in for UnityEngine's MonoBehaviour and its yield instructions (coroutines, Invoke), run by Engine's frame loop.
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool engAwoken, engStarted, engEnabled;   // Awake called, Start called, OnEnable called (and no OnDisable since)

        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine, null); }
        public void StopCoroutine(IEnumerator routine) { Engine.StopCoroutine(this, routine); }
        public void StopAllCoroutines() { Engine.StopAll(this, false); }

        public void Invoke(string methodName, float time) { Engine.Invoke(this, methodName, time); }

        public static void print(object message) { Debug.Log(message); }
    }

    public class YieldInstruction { }

    // what StartCoroutine returns; yield it to wait until that coroutine ends
    public sealed class Coroutine : YieldInstruction
    {
        internal IEnumerator routine;
        internal MonoBehaviour owner;
        internal Coroutine parent;      // set when started by `yield return <IEnumerator>`: stops with its parent
        internal Coroutine waitFor;
        internal WWW waitWww;
        internal int readyFrame;
        internal double readyTime;
        internal bool done;
        internal Coroutine() { }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    // nothing loads in the background: an operation is done at once
    public class AsyncOperation : YieldInstruction { }
}

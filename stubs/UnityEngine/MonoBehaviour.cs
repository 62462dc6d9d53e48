// Stand-in for Unity's engine (UnityEngine): a script component with coroutines and invokes.
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;
        internal bool onEnableCalled;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return World.StartCoroutine(this, routine);
        }

        public Coroutine StartCoroutine(string methodName, object value = null)
        {
            object routine = World.Invoke(this, methodName, value);
            if (!(routine is IEnumerator))
                return null;
            Coroutine c = World.StartCoroutine(this, (IEnumerator)routine);
            c.methodName = methodName;
            return c;
        }

        /// <summary>
        /// Stops the coroutines started by this method name.
        /// </summary>
        public void StopCoroutine(string methodName)
        {
            World.StopCoroutines(this, methodName);
        }

        public void StopCoroutine(IEnumerator routine)
        {
            World.StopCoroutines(this, routine);
        }

        public void StopCoroutine(Coroutine routine)
        {
            World.StopCoroutines(this, routine);
        }

        public void StopAllCoroutines()
        {
            World.StopCoroutines(this, null);
        }

        public void Invoke(string methodName, float time)
        {
            World.AddInvoke(this, methodName, time, -1f);
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            World.AddInvoke(this, methodName, time, repeatRate);
        }

        public void CancelInvoke()
        {
            World.CancelInvoke(this, null);
        }

        public void CancelInvoke(string methodName)
        {
            World.CancelInvoke(this, methodName);
        }

        public bool IsInvoking(string methodName)
        {
            return World.IsInvoking(this, methodName);
        }

        public static void print(object message)
        {
            Debug.Log(message);
        }
    }
}

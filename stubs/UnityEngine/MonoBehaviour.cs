// Stand-in for UnityEngine.MonoBehaviour: messages by name, coroutines, Invoke.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Coroutine : YieldInstruction
    {
        internal IEnumerator routine;
        internal MonoBehaviour owner;
        internal object waitFor;
        internal float resumeTime;
        internal int yieldFrame;
        internal bool done;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;
        internal List<Coroutine> coroutines = new List<Coroutine>();
        internal List<Invocation> invocations = new List<Invocation>();

        internal class Invocation
        {
            public string method;
            public float next;
            public float rate;
        }

        internal void ResetState()
        {
            started = false;
            coroutines = new List<Coroutine>();
            invocations = new List<Invocation>();
        }

        internal void SendAwake()
        {
            SendMessageByName("Awake");
        }

        internal override void SendOnEnable()
        {
            SendMessageByName("OnEnable");
        }

        internal override void SendOnDisable()
        {
            SendMessageByName("OnDisable");
        }

        /// <summary>
        /// Calls the message on the most derived type that declares it, private ones too.
        /// </summary>
        internal bool SendMessageByName(string message, params object[] args)
        {
            MethodInfo m = Engine.FindMessage(GetType(), message, args.Length);
            if (m == null)
                return false;
            try
            {
                m.Invoke(this, args);
            }
            catch (TargetInvocationException e)
            {
                Engine.Report(e.InnerException);
            }
            return true;
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var co = new Coroutine { routine = routine, owner = this };
            coroutines.Add(co);
            // This runs the coroutine to its first yield even when the object is inactive. Unity
            // logs an error and does not start a coroutine on an inactive GameObject.
            Engine.Step(co);
            return co;
        }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine co in coroutines)
                if (co.routine == routine)
                    co.done = true;
        }

        public void Invoke(string methodName, float time)
        {
            invocations.Add(new Invocation { method = methodName, next = Time.time + time, rate = -1 });
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            invocations.Add(new Invocation { method = methodName, next = Time.time + time, rate = repeatRate });
        }

        public void CancelInvoke()
        {
            invocations.Clear();
        }

        public void CancelInvoke(string methodName)
        {
            invocations.RemoveAll(i => i.method == methodName);
        }

        public static void print(object message)
        {
            Debug.Log(message);
        }
    }
}

// Stand-in for UnityEngine.Events: runtime listeners, and persistent ones (target and method, as
// wired in the Inspector) that a copy made by Instantiate points at the copied target.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        internal List<(Object target, string method, object[] args)> persistent = new List<(Object, string, object[])>();

        /// <summary>A listener wired as in the Inspector: the target's method, with fixed arguments.</summary>
        public void AddPersistentListener(Object target, string method, params object[] args)
        {
            // Unity's UnityEvent has no runtime method like this: persistent listeners are wired
            // in the Inspector or through the editor-only UnityEventTools, so here the host adds
            // them in code.
            persistent.Add((target, method, args));
        }

        internal UnityEventBase CopyFor(Dictionary<Object, Object> map)
        {
            var copy = (UnityEventBase)Activator.CreateInstance(GetType());
            foreach (var p in persistent)
                copy.persistent.Add((map.TryGetValue(p.target, out Object t) ? t : p.target, p.method, p.args));
            return copy;
        }

        protected void InvokePersistent(object[] dynamicArgs)
        {
            foreach (var p in persistent.ToArray())
            {
                object[] args = p.args.Length > 0 ? p.args : dynamicArgs;
                MethodInfo m = p.target.GetType().GetMethod(p.method, BindingFlags.Instance | BindingFlags.Public, null, Array.ConvertAll(args, a => a.GetType()), null)
                    ?? p.target.GetType().GetMethod(p.method, BindingFlags.Instance | BindingFlags.Public, null, Type.EmptyTypes, null);
                try
                {
                    m.Invoke(p.target, m.GetParameters().Length == 0 ? null : args);
                }
                catch (TargetInvocationException e)
                {
                    Engine.Report(e.InnerException);
                }
            }
        }

        protected static void Call(Action a)
        {
            try
            {
                a();
            }
            catch (Exception e)
            {
                Engine.Report(e);
            }
        }
    }

    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            listeners.Add(call);
        }

        public void RemoveListener(UnityAction call)
        {
            listeners.Remove(call);
        }

        public void RemoveAllListeners()
        {
            listeners.Clear();
        }

        public void Invoke()
        {
            InvokePersistent(new object[0]);
            foreach (UnityAction a in listeners.ToArray())
                Call(() => a());
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call)
        {
            listeners.Add(call);
        }

        public void RemoveListener(UnityAction<T0> call)
        {
            listeners.Remove(call);
        }

        public void RemoveAllListeners()
        {
            listeners.Clear();
        }

        public void Invoke(T0 arg0)
        {
            InvokePersistent(new object[] { arg0 });
            foreach (UnityAction<T0> a in listeners.ToArray())
                Call(() => a(arg0));
        }
    }
}

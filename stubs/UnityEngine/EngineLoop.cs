// Stand-in for Unity's engine (UnityEngine): the frame loop, which the host drives with one Frame() call per
// frame: Start of added components, coroutines, InvokeRepeating, and Time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineLoop
    {
        internal static readonly List<GameObject> Objects = new List<GameObject>();
        private static readonly List<Component> s_toStart = new List<Component>();
        private static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
        private static readonly List<Invocation> s_invokes = new List<Invocation>();
        private static readonly Stopwatch s_clock = Stopwatch.StartNew();

        public static bool QuitRequested { get; internal set; }

        internal static float Now
        {
            get { return (float)s_clock.Elapsed.TotalSeconds; }
        }

        // Empties the scene and restarts the clock, for a new start in the same process.
        public static void Reset()
        {
            Objects.Clear();
            s_toStart.Clear();
            s_coroutines.Clear();
            s_invokes.Clear();
            s_clock.Restart();
            Time.time = 0;
            QuitRequested = false;
        }

        public static void Frame()
        {
            Time.time = Now;
            foreach (Component component in s_toStart.ToArray())
            {
                if (component.gameObject.activeInHierarchy)
                {
                    s_toStart.Remove(component);
                    if (Call(component, "Start") is IEnumerator routine)
                    {
                        StartCoroutine(routine);
                    }
                }
            }
            foreach (Coroutine coroutine in s_coroutines.ToArray())
            {
                if (coroutine.Ready())
                {
                    coroutine.Step();
                }
            }
            s_coroutines.RemoveAll(coroutine => coroutine.Done);
            foreach (Invocation invocation in s_invokes.ToArray())
            {
                if (s_invokes.Contains(invocation) && Time.realtimeSinceStartup >= invocation.Next)
                {
                    invocation.Next += invocation.Rate;
                    Run(() => invocation.Method.Invoke(invocation.Target, null));
                }
            }
        }

        internal static void Added(Component component)
        {
            // Awake runs here even when the object is inactive. Unity waits until the object first
            // becomes active before it calls Awake.
            Call(component, "Awake");
            s_toStart.Add(component);
        }

        // Runs the routine up to its first yield at once, the rest in later frames.
        internal static Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine(routine);
            coroutine.Step();
            if (!coroutine.Done)
            {
                s_coroutines.Add(coroutine);
            }
            return coroutine;
        }

        internal static void InvokeRepeating(MonoBehaviour target, string methodName, float time, float repeatRate)
        {
            MethodInfo method = Find(target.GetType(), methodName);
            s_invokes.Add(new Invocation { Target = target, Method = method, Next = Time.realtimeSinceStartup + time, Rate = repeatRate });
        }

        internal static void CancelInvoke(MonoBehaviour target, string methodName)
        {
            s_invokes.RemoveAll(invocation => invocation.Target == target && invocation.Method.Name == methodName);
        }

        // An exception ends the call that threw it and is printed, as Unity's console would show it.
        internal static object Run(Func<object> call)
        {
            try
            {
                return call();
            }
            catch (Exception ex)
            {
                Console.WriteLine("[exception] " + (ex is TargetInvocationException && ex.InnerException != null ? ex.InnerException : ex));
                return null;
            }
        }

        private static object Call(Component component, string methodName)
        {
            MethodInfo method = Find(component.GetType(), methodName);
            return method == null ? null : Run(() => method.Invoke(component, null));
        }

        private static MethodInfo Find(Type type, string methodName)
        {
            for (; type != null; type = type.BaseType)
            {
                MethodInfo method = type.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (method != null)
                {
                    return method;
                }
            }
            return null;
        }

        private class Invocation
        {
            public MonoBehaviour Target;
            public MethodInfo Method;
            public float Next;
            public float Rate;
        }
    }

    public sealed class Coroutine
    {
        private readonly IEnumerator _routine;
        private object _wait;
        private float _resumeAt;

        internal Coroutine(IEnumerator routine)
        {
            _routine = routine;
        }

        internal bool Done { get; private set; }

        internal bool Ready()
        {
            if (_wait is WaitForSeconds)
            {
                return Time.time >= _resumeAt;
            }
            if (_wait is WWW www)
            {
                return www.isDone;
            }
            if (_wait is Coroutine inner)
            {
                return inner.Done;
            }
            // Any other yield, WaitForEndOfFrame included, resumes at the next Frame call. Unity
            // resumes WaitForEndOfFrame at the end of the same frame.
            return true;
        }

        internal void Step()
        {
            if (!(bool)(EngineLoop.Run(() => _routine.MoveNext()) ?? false))
            {
                Done = true;
                return;
            }
            _wait = _routine.Current;
            if (_wait is WaitForSeconds delay)
            {
                _resumeAt = Time.time + delay.Seconds;
            }
        }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float Seconds;

        public WaitForSeconds(float seconds)
        {
            Seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame
    {
    }

    public static class Time
    {
        public static float time { get; internal set; }

        public static float realtimeSinceStartup
        {
            get { return EngineLoop.Now; }
        }
    }
}

// The engine stand-in's own frame loop, not a Unity name: the host calls Step once a frame. It runs
// Start and Update, due Invoke calls, coroutines and the time of playing animations.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    public static class EngineLoop
    {
        internal class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public int nextFrame;
            public double dueTime;
        }

        internal class Invocation
        {
            public MonoBehaviour owner;
            public string methodName;
            public double dueTime;
            public float repeatRate;
        }

        internal static List<GameObject> li_GameObject = new List<GameObject>();

        internal static List<Routine> li_Routine = new List<Routine>();

        internal static List<Invocation> li_Invoke = new List<Invocation>();

        private static HashSet<MonoBehaviour> set_Started = new HashSet<MonoBehaviour>();

        private static int frameCount;

        /// <summary>The game time in double precision, so long runs keep their timing.</summary>
        internal static double clock;

        /// <summary>Destroys every object and forgets what was pending, for a new scene.</summary>
        public static void Clear()
        {
            foreach (GameObject go in li_GameObject.ToArray())
                Object.Destroy(go);
            li_Routine.Clear();
            li_Invoke.Clear();
            set_Started.Clear();
            Input.heldKeys.Clear();
        }

        public static void Step(float _deltaTime)
        {
            frameCount++;
            clock += _deltaTime;
            Time.deltaTime = _deltaTime;
            Time.time = (float)clock;
            // Real time here is the stepped game clock, unlike Unity, where realtimeSinceStartup
            // follows the wall clock.
            Time.realtimeSinceStartup = (float)clock;
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (GameObject go in li_GameObject.ToArray())
            {
                if (go.activeInHierarchy)
                    list.AddRange(go.li_Component.FindAll(c => c is MonoBehaviour).ConvertAll(c => (MonoBehaviour)c));
            }
            foreach (MonoBehaviour behaviour in list)
            {
                if (behaviour.isActiveAndEnabled && set_Started.Add(behaviour))
                    Send(behaviour, "Start", null);
            }
            foreach (MonoBehaviour behaviour in list)
            {
                if (behaviour.isActiveAndEnabled && set_Started.Contains(behaviour))
                    Send(behaviour, "Update", null);
            }
            foreach (Invocation invocation in li_Invoke.ToArray())
            {
                // An Invoke whose owner was destroyed is skipped but stays in the list, unlike
                // Unity, where destroying the object ends its pending invokes.
                if (invocation.dueTime > clock + 1e-6 || invocation.owner.destroyed)
                    continue;
                if (invocation.repeatRate < 0f)
                    li_Invoke.Remove(invocation);
                else
                    invocation.dueTime += invocation.repeatRate;
                Send(invocation.owner, invocation.methodName, null);
            }
            foreach (Routine routine in li_Routine.ToArray())
            {
                if (li_Routine.Contains(routine) && !routine.owner.destroyed && routine.owner.gameObject.activeInHierarchy && frameCount >= routine.nextFrame && clock + 1e-6 >= routine.dueTime)
                {
                    li_Routine.Remove(routine);
                    Resume(routine);
                }
            }
            foreach (GameObject go in li_GameObject.ToArray())
            {
                Animation anim = go.GetComponent<Animation>();
                if (anim && anim.isActiveAndEnabled)
                    anim.Advance(_deltaTime);
            }
        }

        internal static void Resume(Routine _routine)
        {
            if (!_routine.body.MoveNext())
                return;
            _routine.nextFrame = frameCount + 1;
            _routine.dueTime = _routine.body.Current is WaitForSeconds wait ? clock + wait.seconds : 0.0;
            li_Routine.Add(_routine);
        }

        /// <summary>Calls the method of that name, private ones too, if the component has it.</summary>
        internal static void Send(Component _component, string _methodName, object _value)
        {
            for (Type type = _component.GetType(); type != null; type = type.BaseType)
            {
                foreach (MethodInfo method in type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    ParameterInfo[] parameters = method.GetParameters();
                    if (method.Name != _methodName || parameters.Length > 1 || parameters.Length == 0 && _value != null)
                        continue;
                    if (parameters.Length == 1 && _value != null && !parameters[0].ParameterType.IsInstanceOfType(_value))
                        continue;
                    try
                    {
                        method.Invoke(_component, parameters.Length == 0 ? null : new[] { _value });
                    }
                    catch (TargetInvocationException e)
                    {
                        // An exception in a message reaches the caller of Step and ends the frame
                        // there, unlike Unity, which logs it and goes on with the other scripts.
                        ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                    }
                    return;
                }
            }
        }
    }
}

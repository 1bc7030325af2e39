// Stand-in for UnityEngine.Events (UnityEvent with runtime listeners and persistent calls from object trees)
// and the pointer interfaces of UnityEngine.EventSystems, which the Player dispatches (DESIGN §4).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    /// <summary>A call set in the object tree: a method of a component, with an optional argument.</summary>
    [Serializable]
    public class PersistentCall
    {
        public Object target;
        public string method;
        public string arg;

        internal void Invoke(object[] args)
        {
            if (target == null) return;
            // Takes the public instance method of that name with the fewest parameters, unlike
            // Unity, whose persistent call is bound to one overload by its argument type.
            var m = target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)
                .Where(x => x.Name == method).OrderBy(x => x.GetParameters().Length).FirstOrDefault();
            if (m == null) { Debug.LogError($"{target.GetType().Name} has no method {method}"); return; }
            var ps = m.GetParameters();
            object[] callArgs = ps.Length == 0 ? Array.Empty<object>()
                : arg != null ? new[] { Convert.ChangeType(arg, ps[0].ParameterType, CultureInfo.InvariantCulture) }
                : args;
            m.Invoke(target, callArgs);
        }
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        [SerializeField] internal List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();

        private protected void RaisePersistent(params object[] args)
        {
            foreach (var call in m_PersistentCalls.ToList())
            {
                try { call.Invoke(args); }
                catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException ?? e).Throw(); }
            }
        }
    }

    /// <summary>
    /// This event has no RemoveListener in this stub, though Unity's UnityEvent has one.
    /// </summary>
    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> _listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => _listeners.Add(call);
        public void Invoke() { RaisePersistent(); foreach (var l in _listeners.ToList()) l(); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> _listeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => _listeners.Add(call);
        public void RemoveListener(UnityAction<T0> call) => _listeners.Remove(call);
        public void Invoke(T0 arg0) { RaisePersistent(arg0); foreach (var l in _listeners.ToList()) l(arg0); }
    }

    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        readonly List<UnityAction<T0, T1>> _listeners = new List<UnityAction<T0, T1>>();
        public void AddListener(UnityAction<T0, T1> call) => _listeners.Add(call);
        public void RemoveListener(UnityAction<T0, T1> call) => _listeners.Remove(call);
        public void Invoke(T0 arg0, T1 arg1) { RaisePersistent(arg0, arg1); foreach (var l in _listeners.ToList()) l(arg0, arg1); }
    }
}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }

    /// <summary>
    /// Empty in this stub, unlike Unity's, which carries the pointer's position, button and raycast
    /// hit.
    /// </summary>
    public class PointerEventData { }
}

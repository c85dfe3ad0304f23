// Stand-in for Unity's UI components and UnityEvent. Nothing is drawn: colours, alphas, values and
// listeners are state that code reads. A persistent listener (a target object and a method name) is
// what the inspector wires in a scene; Instantiate re-points its target like other references.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        [Serializable] internal class PersistentCall { public Object target; public string methodName; }
        internal List<PersistentCall> persistentCalls = new List<PersistentCall>();
        protected readonly List<Delegate> listeners = new List<Delegate>();

        // The stand-in's own: a listener as the inspector stores it.
        public void AddPersistentListener(Object target, string methodName) { persistentCalls.Add(new PersistentCall { target = target, methodName = methodName }); }

        protected void InvokeAll(object[] args)
        {
            foreach (var call in persistentCalls.ToList())
            {
                if (!call.target) continue;
                var method = call.target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)
                    .Where(m => m.Name == call.methodName && m.GetParameters().Length <= args.Length).OrderByDescending(m => m.GetParameters().Length).FirstOrDefault();
                if (method == null) { Debug.LogError("Missing method " + call.methodName + " on " + call.target); continue; }
                try { method.Invoke(call.target, args.Take(method.GetParameters().Length).ToArray()); }
                catch (TargetInvocationException e) { UnityHost.LogException(e.InnerException); }
            }
            foreach (var listener in listeners.ToList()) listener.DynamicInvoke(args);
        }

        internal UnityEventBase Copy(Dictionary<Object, Object> map)
        {
            var copy = (UnityEventBase)Activator.CreateInstance(GetType(), true);
            copy.persistentCalls = persistentCalls.Select(c => new PersistentCall { target = c.target != null && map.TryGetValue(c.target, out var t) ? t : c.target, methodName = c.methodName }).ToList();
            return copy;
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void RemoveListener(UnityAction call) { listeners.Remove(call); }
        public void Invoke() { InvokeAll(new object[0]); }
    }

    [Serializable]
    public abstract class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { listeners.Add(call); }
        public void RemoveListener(UnityAction<T0> call) { listeners.Remove(call); }
        public void Invoke(T0 arg0) { InvokeAll(new object[] { arg0 }); }
    }
}

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform), typeof(CanvasRenderer))]
    public abstract class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;
        public CanvasRenderer canvasRenderer { get { return GetComponent<CanvasRenderer>(); } }
    }
    public class Image : Graphic { }
    public class RawImage : Graphic { public Texture texture; }

    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        // The stand-in's own: a click as the event system delivers it, to an active, interactable button.
        public void Press() { if (isActiveAndEnabled && interactable) onClick.Invoke(); }
    }

    public class Slider : Selectable
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }
        public SliderEvent onValueChanged = new SliderEvent();
        /// <summary>
        /// Changing minValue or maxValue leaves the value unchanged here, and there is no
        /// wholeNumbers rounding. Unity's Slider differs on both: its min and max setters clamp the
        /// current value again, and wholeNumbers rounds it.
        /// </summary>
        public float minValue, maxValue = 1;
        [SerializeField] float m_Value;

        public float value
        {
            get { return m_Value; }
            set { var v = Mathf.Clamp(value, minValue, maxValue); if (v != m_Value) { m_Value = v; onValueChanged.Invoke(v); } }
        }
    }
}

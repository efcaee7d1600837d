// Stand-in of Unity's Object, GameObject, Component, Behaviour and MonoBehaviour: not the engine.
// It keeps the objects, their components and children, and finds messages by name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; }

        public static implicit operator bool(Object _object)
        {
            return !(_object is null) && !_object.destroyed;
        }

        public static bool operator ==(Object _a, Object _b)
        {
            if (!_a || !_b)
                return !_a && !_b;
            return ReferenceEquals(_a, _b);
        }

        public static bool operator !=(Object _a, Object _b)
        {
            return !(_a == _b);
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            // Inactive objects are searched too, unlike Unity, whose FindObjectOfType skips them
            // by default.
            foreach (GameObject go in EngineLoop.li_GameObject)
            {
                T component = go.GetComponent<T>();
                if (component != null)
                    return component;
            }
            return null;
        }

        /// <summary>Copies the object, its components and children under the parent.</summary>
        public static GameObject Instantiate(GameObject _original, Transform _parent)
        {
            GameObject clone = Clone(_original, _parent);
            clone.name = _original.name + "(Clone)";
            return clone;
        }

        private static GameObject Clone(GameObject _original, Transform _parent)
        {
            GameObject clone = new GameObject(_original.name) { tag = _original.tag };
            clone.transform.SetParent(_parent);
            clone.transform.localPosition = _original.transform.localPosition;
            clone.transform.localScale = _original.transform.localScale;
            clone.transform.localRotation = _original.transform.localRotation;
            foreach (Component component in _original.li_Component)
            {
                if (component is Transform)
                    continue;
                // Each component is a shallow field copy, so references to parts of the original
                // still point there, unlike Unity, which remaps them to the copies.
                Component copy = (Component)component.MemberwiseClone();
                clone.Attach(copy);
            }
            foreach (Transform child in _original.transform.li_Child)
                Clone(child.gameObject, clone.transform);
            clone.SetActive(_original.activeSelf);
            return clone;
        }

        public static void Destroy(Object _object)
        {
            if (_object is GameObject go)
            {
                foreach (Transform child in go.transform.li_Child.ToArray())
                    Destroy(child.gameObject);
                go.transform.SetParent(null);
                EngineLoop.li_GameObject.Remove(go);
                foreach (Component component in go.li_Component)
                    component.destroyed = true;
            }
            else if (_object is Component component)
            {
                component.gameObject.li_Component.Remove(component);
            }
            // Destruction takes effect at once and no OnDestroy is sent, unlike Unity, which
            // destroys at the end of the frame and calls OnDestroy.
            _object.destroyed = true;
        }

        public override bool Equals(object _other)
        {
            return base.Equals(_other);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }

    public class GameObject : Object
    {
        internal List<Component> li_Component = new List<Component>();

        public string tag = "Untagged";

        public bool activeSelf { get; private set; } = true;

        public Transform transform { get; private set; }

        public bool activeInHierarchy
        {
            get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public GameObject(string _name = "GameObject")
        {
            name = _name;
            transform = new Transform();
            Attach(transform);
            EngineLoop.li_GameObject.Add(this);
        }

        internal void Attach(Component _component)
        {
            _component.gameObject = this;
            li_Component.Add(_component);
            _component.destroyed = false;
            // Awake runs at once even on an inactive object, unlike Unity, which holds it until
            // the object first becomes active.
            EngineLoop.Send(_component, "Awake", null);
        }

        public void SetActive(bool value)
        {
            activeSelf = value;
            // No OnEnable or OnDisable is sent here, unlike Unity.
            if (!value)
            {
                foreach (MonoBehaviour behaviour in transform.GetComponentsInChildren<MonoBehaviour>(true))
                    behaviour.StopAllCoroutines();
            }
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            Attach(component);
            return component;
        }

        public T GetComponent<T>()
        {
            foreach (Component component in li_Component)
            {
                if (component is T found)
                    return found;
            }
            return default;
        }

        public void SendMessage(string _methodName, object _value = null)
        {
            foreach (Component component in li_Component.ToArray())
                EngineLoop.Send(component, _methodName, _value);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public string tag
        {
            get { return gameObject.tag; }
            set { gameObject.tag = value; }
        }

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T GetComponentInParent<T>()
        {
            for (Transform current = transform; current != null; current = current.parent)
            {
                T found = current.GetComponent<T>();
                if (found != null)
                    return found;
            }
            return default;
        }

        public T[] GetComponentsInChildren<T>(bool _includeInactive = false)
        {
            List<T> list = new List<T>();
            Collect(transform, list, _includeInactive);
            return list.ToArray();
        }

        private static void Collect<T>(Transform _transform, List<T> _list, bool _includeInactive)
        {
            if (!_includeInactive && !_transform.gameObject.activeSelf)
                return;
            foreach (Component component in _transform.gameObject.li_Component)
            {
                if (component is T found)
                    _list.Add(found);
            }
            foreach (Transform child in _transform.li_Child)
                Collect(child, _list, _includeInactive);
        }

        public void SendMessage(string _methodName, object _value = null)
        {
            gameObject.SendMessage(_methodName, _value);
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;

        public bool isActiveAndEnabled
        {
            get { return enabled && gameObject.activeInHierarchy; }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public void StartCoroutine(IEnumerator _routine)
        {
            EngineLoop.Resume(new EngineLoop.Routine { owner = this, body = _routine });
        }

        public void StopAllCoroutines()
        {
            EngineLoop.li_Routine.RemoveAll(r => r.owner == this);
        }

        public void Invoke(string _methodName, float _time)
        {
            EngineLoop.li_Invoke.Add(new EngineLoop.Invocation { owner = this, methodName = _methodName, dueTime = EngineLoop.clock + _time, repeatRate = -1f });
        }

        public void InvokeRepeating(string _methodName, float _time, float _repeatRate)
        {
            EngineLoop.li_Invoke.Add(new EngineLoop.Invocation { owner = this, methodName = _methodName, dueTime = EngineLoop.clock + _time, repeatRate = _repeatRate });
        }
    }
}

// Stand-in of the Unity engine (UnityEngine): its object model, Object, GameObject, Component,
// Transform, Behaviour and MonoBehaviour, with only the members that the game calls.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public Object() { EngineHost.objects.Add(this); }

        public virtual string name { get; set; }

        // A destroyed object equals null, as in Unity.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = (object)a == null || a.destroyed, bNull = (object)b == null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return o != null; }
        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject g = target as GameObject ?? ((Component)target).gameObject;
            foreach (GameObject child in g.transform.root.gameObject.Hierarchy()) child.scene = EngineHost.Kept;
        }

        public static void Destroy(Object obj)
        {
            if (obj is GameObject g)
            {
                foreach (GameObject child in g.Hierarchy()) child.Remove();
                if (g.transform.parent != null) g.transform.parent.children.Remove(g.transform);
            }
            else if (obj is Component c) { c.gameObject.components.Remove(c); c.Remove(); }
            else obj.Remove();
        }

        internal virtual void Remove()
        {
            destroyed = true;
            EngineHost.objects.Remove(this);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            GameObject copy = EngineHost.Clone((GameObject)(Object)original, null);
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            foreach (GameObject g in copy.Hierarchy()) g.Wake();
            return (T)(Object)copy;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            T[] found = FindObjectsOfType<T>();
            return found.Length > 0 ? found[0] : null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<T> found = new List<T>();
            foreach (GameObject g in EngineHost.gameObjects)
                if (g.activeInHierarchy)
                    foreach (Component c in g.components)
                        if (c is T t) found.Add(t);
            return found.ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal string scene;
        internal bool prefab;
        public string tag = "Untagged";
        public bool activeSelf { get; private set; } = true;
        public Transform transform { get; private set; }

        public GameObject(string name)
        {
            this.name = name;
            scene = EngineHost.buildingScene ?? EngineHost.activeScene;
            EngineHost.gameObjects.Add(this);
            transform = AddComponent<Transform>();
        }

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        internal IEnumerable<GameObject> Hierarchy()
        {
            yield return this;
            foreach (Transform child in transform.children.ToArray())
                foreach (GameObject g in child.gameObject.Hierarchy()) yield return g;
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            if (c is MonoBehaviour m) m.Wake();
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components) if (c is T t) return t;
            return default(T);
        }

        public T[] GetComponents<T>()
        {
            List<T> found = new List<T>();
            foreach (Component c in components) if (c is T t) found.Add(t);
            return found.ToArray();
        }

        public void SetActive(bool value)
        {
            if (activeSelf == value) return;
            List<KeyValuePair<GameObject, bool>> before = new List<KeyValuePair<GameObject, bool>>();
            foreach (GameObject g in Hierarchy()) before.Add(new KeyValuePair<GameObject, bool>(g, g.activeInHierarchy));
            activeSelf = value;
            foreach (KeyValuePair<GameObject, bool> g in before)
            {
                if (g.Key.activeInHierarchy == g.Value) continue;
                if (g.Value) foreach (Component c in g.Key.components.ToArray()) (c as MonoBehaviour)?.Sleep(true);
                else g.Key.Wake();
            }
        }

        internal void Wake()
        {
            if (activeInHierarchy) foreach (Component c in components.ToArray()) (c as MonoBehaviour)?.Wake();
        }

        internal override void Remove()
        {
            foreach (Component c in components.ToArray()) c.Remove();
            EngineHost.gameObjects.Remove(this);
            base.Remove();
        }

        public void SendMessage(string methodName, object value = null)
        {
            bool received = false;
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour m && EngineHost.Call(m, methodName, value)) received = true;
            if (!received) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public static GameObject Find(string name)
        {
            foreach (GameObject g in EngineHost.gameObjects) if (g.name == name && g.activeInHierarchy) return g;
            return null;
        }

        public static GameObject FindWithTag(string tag)
        {
            foreach (GameObject g in EngineHost.gameObjects) if (g.tag == tag && g.activeInHierarchy) return g;
            return null;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
    }

    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;

        // World position and Euler angles; a parent does not carry its children along.
        public Vector3 position { get; set; }
        public Vector3 eulerAngles { get; set; }
        public Quaternion rotation { get => Quaternion.Euler(eulerAngles); set => eulerAngles = value.eulerAngles; }
        public Vector3 forward => TransformDirection(Vector3.forward);

        public Transform parent
        {
            get => parentTransform;
            set
            {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }

        public Transform root => parentTransform == null ? this : parentTransform.root;
        public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                t = t.children.Find(c => c.name == part);
                if (t == null) return null;
            }
            return t;
        }

        public Vector3 TransformDirection(Vector3 direction) { return Quaternion.Euler(eulerAngles) * direction; }
        public Vector3 TransformPoint(Vector3 point) { return position + TransformDirection(point); }
        public Vector3 InverseTransformDirection(Vector3 direction) { return Quaternion.InverseRotate(eulerAngles, direction); }
        public void Rotate(float xAngle, float yAngle, float zAngle) { eulerAngles += new Vector3(xAngle, yAngle, zAngle); }

        public void LookAt(Transform target)
        {
            Vector3 d = target.position - position;
            eulerAngles = new Vector3(-Mathf.Atan2(d.y, Mathf.Sqrt(d.x * d.x + d.z * d.z)) * Mathf.Rad2Deg, Mathf.Atan2(d.x, d.z) * Mathf.Rad2Deg, 0);
        }
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;

        public bool enabled
        {
            get => isEnabled;
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                if (this is MonoBehaviour m)
                {
                    if (value) m.Wake();
                    else m.Sleep(false);
                }
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, onEnableCalled;

        // Awake on the first activation, then OnEnable while enabled; both wait while a scene is built.
        internal void Wake()
        {
            if (EngineHost.buildingScene != null || gameObject.prefab || destroyed || !gameObject.activeInHierarchy) return;
            if (!awoken)
            {
                awoken = true;
                EngineHost.Call(this, "Awake", null);
            }
            if (enabled && !onEnableCalled && !destroyed)
            {
                onEnableCalled = true;
                EngineHost.Call(this, "OnEnable", null);
            }
        }

        internal void Sleep(bool stopCoroutines)
        {
            if (onEnableCalled)
            {
                onEnableCalled = false;
                EngineHost.Call(this, "OnDisable", null);
            }
            if (stopCoroutines) EngineHost.coroutines.RemoveAll(c => c.owner == this);
        }

        internal override void Remove()
        {
            Sleep(true);
            base.Remove();
        }

        public Coroutine StartCoroutine(IEnumerator routine) { return EngineHost.StartCoroutine(this, routine); }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            return StartCoroutine((IEnumerator)EngineHost.Invoke(this, methodName, value));
        }

        public void Invoke(string methodName, float time) { EngineHost.invokes.Add(new EngineHost.Invocation(this, methodName, Time.time + time)); }

        public static void print(object message) { Debug.Log(message); }
    }
}

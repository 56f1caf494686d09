// Stand-in for the Unity engine: GameObject with its components and active state. Prefabs and
// scene content don't exist here, so GetComponent of a concrete component type that is missing
// adds one (the blank prefab's placeholder).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool isAsset;
        bool activeFlag = true;
        Transform tr;

        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, false) { }

        public GameObject(string name, params Type[] components) : this(name, false)
        {
            foreach (Type t in components) AddComponent(t);
        }

        internal GameObject(string name, bool asset)
        {
            this.name = name;
            isAsset = asset;
            // Every object gets a RectTransform here, unlike Unity, where a new GameObject has a
            // plain Transform.
            tr = new RectTransform();
            tr.Attach(this);
            components.Add(tr);
            if (!asset) EngineLoop.AddRoot(this);
        }

        public Transform transform { get { return tr; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return activeFlag; } }

        public bool activeInHierarchy
        {
            get
            {
                if (destroyed || isAsset || !activeFlag) return false;
                Transform p = tr.parent;
                return p == null || p.gameObject.activeInHierarchy;
            }
        }

        public bool CompareTag(string t) { return tag == t; }

        public void SetActive(bool value)
        {
            if (activeFlag == value || destroyed) return;
            bool was = activeInHierarchy;
            if (!value && was) EngineLoop.Deactivate(this);
            activeFlag = value;
            if (value && activeInHierarchy) EngineLoop.Activate(this);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type componentType)
        {
            if (componentType == null) throw new ArgumentNullException(nameof(componentType));
            if (componentType.IsAbstract || !typeof(Component).IsAssignableFrom(componentType))
                throw new ArgumentException("AddComponent: '" + componentType.Name + "' is not a concrete component type");
            if (typeof(Transform).IsAssignableFrom(componentType)) return tr;
            Component c = (Component)Activator.CreateInstance(componentType, true);
            c.Attach(this);
            components.Add(c);
            if (activeInHierarchy) EngineLoop.Awaken(c);
            return c;
        }

        internal Component GetComponentAt(int index) { return components[index]; }
        internal int IndexOfComponent(Component c) { return components.IndexOf(c); }

        internal Component FindComponent(Type type)
        {
            foreach (Component c in components)
                if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        public Component GetComponent(Type type)
        {
            Component c = FindComponent(type);
            if (c == null && !destroyed && !type.IsAbstract && !type.IsInterface && typeof(Component).IsAssignableFrom(type))
                c = AddComponent(type);
            return c;
        }

        public Component GetComponent(string type)
        {
            foreach (Component c in components)
                if (!c.destroyed && c.GetType().Name == type) return c;
            return null;
        }

        public bool TryGetComponent<T>(out T component)
        {
            component = (T)(object)FindComponent(typeof(T));
            return component != null;
        }

        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            foreach (Component c in components)
                if (!c.destroyed && c is T t) list.Add(t);
            return list.ToArray();
        }

        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            T[] all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> list = new List<T>();
            Collect(tr, includeInactive, list);
            return list.ToArray();
        }

        static void Collect<T>(Transform t, bool includeInactive, List<T> list)
        {
            if (!includeInactive && !t.gameObject.activeInHierarchy && !t.gameObject.isAsset) return;
            foreach (Component c in t.gameObject.components)
                if (!c.destroyed && c is T x) list.Add(x);
            foreach (Transform child in t.children) Collect(child, includeInactive, list);
        }

        public T GetComponentInParent<T>()
        {
            // Inactive parents are searched here too, unlike Unity's parameterless
            // GetComponentInParent, which returns only components on active objects.
            for (Transform t = tr; t != null; t = t.parent)
                foreach (Component c in t.gameObject.components)
                    if (!c.destroyed && c is T x) return x;
            return default(T);
        }

        public void SendMessage(string methodName) { SendMessage(methodName, null); }

        public void SendMessage(string methodName, object value)
        {
            // When no behaviour has the method, nothing happens here, unlike Unity, whose default
            // SendMessage logs an error about the missing receiver.
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour mb) EngineLoop.CallMessage(mb, methodName, value);
        }

        public static GameObject Find(string name)
        {
            foreach (GameObject go in EngineLoop.AllSceneObjects())
                if (go.activeInHierarchy && (go.name == name || PathOf(go.transform).EndsWith("/" + name)))
                    return go;
            return null;
        }

        static string PathOf(Transform t) { return t.parent == null ? "/" + t.name : PathOf(t.parent) + "/" + t.name; }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (GameObject go in EngineLoop.AllSceneObjects())
                if (go.activeInHierarchy && go.tag == tag) return go;
            return null;
        }

        public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            List<GameObject> list = new List<GameObject>();
            foreach (GameObject go in EngineLoop.AllSceneObjects())
                if (go.activeInHierarchy && go.tag == tag) list.Add(go);
            return list.ToArray();
        }

        internal GameObject CloneTree(Transform parent, bool worldPositionStays)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject copy = CopyShape(this, map);
            foreach (KeyValuePair<Object, Object> pair in map)
                if (pair.Key is Component src && !(src is Transform)) ((Component)pair.Value).CopyFieldsFrom(src, map);
            copy.name = name + "(Clone)";
            if (parent != null) copy.transform.SetParent(parent, worldPositionStays);
            if (copy.activeInHierarchy) EngineLoop.Activate(copy);
            return copy;
        }

        static GameObject CopyShape(GameObject src, Dictionary<Object, Object> map)
        {
            GameObject go = new GameObject(src.name, false);
            go.activeFlag = src.activeFlag;
            go.tag = src.tag;
            go.layer = src.layer;
            go.tr.CopyPlacement(src.tr);
            map[src] = go;
            map[src.tr] = go.tr;
            foreach (Component c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
                cc.Attach(go);
                go.components.Add(cc);
                map[c] = cc;
            }
            foreach (Transform child in src.tr.children)
            {
                GameObject cgo = CopyShape(child.gameObject, map);
                EngineLoop.RemoveRoot(cgo);
                cgo.tr.AttachTo(go.tr);
            }
            return go;
        }

        internal override void DestroyNow()
        {
            if (destroyed) return;
            if (activeInHierarchy) EngineLoop.Deactivate(this);
            destroyed = true;
            foreach (Transform child in tr.children.ToArray()) child.gameObject.DestroyNow();
            foreach (Component c in components.ToArray())
                if (!(c is Transform)) EngineLoop.DestroyComponent(c, false);
            tr.destroyed = true;
            if (tr.parent != null) tr.parent.children.Remove(tr);
            EngineLoop.RemoveRoot(this);
            destroyed = true;
        }
    }
}

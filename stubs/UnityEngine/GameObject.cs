// Stands in for the engine (Unity 4): GameObject (active state, components, messages) and the copying done by Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public sealed class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal bool activeFlag = true, keep, prefab;
        public string tag = "Untagged";
        public int layer { get; set; }

        public GameObject(string name)
        {
            objName = name;
            components.Add(new Transform { go = this });
            lock (EngineHost.objects) EngineHost.objects.Add(this);
        }

        public Transform transform { get { return (Transform)components[0]; } }
        public GameObject gameObject { get { return this; } }
        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public bool activeSelf { get { return activeFlag; } }
        public bool activeInHierarchy { get { Transform p = transform.parent; return activeFlag && (p == null || p.gameObject.activeInHierarchy); } }
        public bool active { get { return activeInHierarchy; } set { SetActive(value); } }
        /// <summary>
        /// Only the strings are compared, so a tag that was never defined simply gives false here,
        /// whereas Unity logs an error for an undefined tag.
        /// </summary>
        public bool CompareTag(string tag) { return this.tag == tag; }

        public void SetActive(bool value)
        {
            if (activeFlag == value) return;
            activeFlag = value;
            EngineHost.Refresh(this);
        }

        public void SetActiveRecursively(bool state)
        {
            foreach (Transform t in transform.Tree()) t.gameObject.activeFlag = state;
            EngineHost.Refresh(this);
        }

        public Component AddComponent(Type componentType)
        {
            Component c = (Component)Activator.CreateInstance(componentType, true);
            c.go = this;
            lock (EngineHost.objects) components.Add(c);
            EngineHost.RefreshOne(c as Behaviour);
            return c;
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(string className) { return AddComponent(TypeByName(className)); }

        internal static Type TypeByName(string name)
        {
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type t = a.GetType(name) ?? a.GetType("UnityEngine." + name);
                if (t != null) return t;
            }
            return null;
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components) if (type.IsInstanceOfType(c) && !c.destroyed) return c;
            return null;
        }

        public Component GetComponent(string type) { Type t = TypeByName(type); return t == null ? null : GetComponent(t); }
        public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }

        public T[] GetComponents<T>() where T : Component
        {
            List<T> list = new List<T>();
            foreach (Component c in components) if (c is T && !c.destroyed) list.Add((T)c);
            return list.ToArray();
        }

        public T GetComponentInChildren<T>() where T : Component
        {
            T[] all = GetComponentsInChildren<T>();
            return all.Length > 0 ? all[0] : null;
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : Component
        {
            List<T> list = new List<T>();
            foreach (Transform t in transform.Tree())
                if (includeInactive || t.gameObject.activeInHierarchy) list.AddRange(t.gameObject.GetComponents<T>());
            return list.ToArray();
        }

        public static GameObject Find(string name)
        {
            string[] parts = name.Split('/');
            foreach (GameObject go in EngineHost.All())
            {
                if (go.destroyed || go.prefab || !go.activeInHierarchy) continue;
                Transform t = go.transform;
                int i = parts.Length - 1;
                while (i >= 0 && t != null && parts[i] == t.gameObject.objName) { t = t.parent; i--; }
                if (i < 0 || (i == 0 && parts[0] == "" && t == null)) return go;
            }
            return null;
        }

        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool received = false;
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour && !c.destroyed) received |= EngineHost.Send(c, methodName, value);
            if (!received && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
    }

    // Copies a GameObject tree for Instantiate: components and their fields; references into the tree point to the copies.
    static class Cloner
    {
        internal static GameObject Copy(GameObject src, Dictionary<Object, Object> map)
        {
            List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
            GameObject root = CopyTree(src, null, map, pairs);
            foreach (KeyValuePair<Component, Component> p in pairs) CopyFields(p.Key, p.Value, map, 0);
            return root;
        }

        /// <summary>
        /// Every instance field declared below Component is copied, including private fields
        /// without SerializeField, onto a copy whose constructor has already run. Unity's
        /// Instantiate copies only serialized fields, so there a field it does not serialize keeps
        /// the new instance's own initial value rather than the source's value.
        /// </summary>
        static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth)
        {
            for (Type t = src.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != null; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    f.SetValue(dst, Map(f.GetValue(src), map, depth));
        }

        static GameObject CopyTree(GameObject src, Transform parent, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            GameObject go = new GameObject(src.objName) { tag = src.tag, layer = src.layer, activeFlag = src.activeFlag };
            map[src] = go;
            Transform t = go.transform, st = src.transform;
            map[st] = t;
            if (parent != null) { t.parentT = parent; parent.children.Add(t); }
            t.lp = st.lp; t.lr = st.lr; t.ls = st.ls;
            foreach (Component c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                Component n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.go = go;
                go.components.Add(n);
                Behaviour b = c as Behaviour;
                if (b != null) ((Behaviour)n).isEnabled = b.isEnabled;
                map[c] = n;
                pairs.Add(new KeyValuePair<Component, Component>(c, n));
            }
            foreach (Transform ch in st.children) CopyTree(ch.gameObject, t, map, pairs);
            return go;
        }

        // Objects in the tree -> their copies; arrays, lists and [Serializable] plain objects copied per clone (as serialization does).
        static object Map(object v, Dictionary<Object, Object> map, int depth)
        {
            if (v == null || depth > 7) return v;
            Object o = v as Object, m;
            if ((object)o != null) return map.TryGetValue(o, out m) ? m : v;
            Type t = v.GetType();
            Array a = v as Array;
            if (a != null)
            {
                Array n = (Array)a.Clone();
                if (!t.GetElementType().IsPrimitive)
                    for (int i = 0; i < n.Length; i++) n.SetValue(Map(n.GetValue(i), map, depth + 1), i);
                return n;
            }
            IList l = v as IList;
            if (l != null && t.IsGenericType)
            {
                IList n = (IList)Activator.CreateInstance(t);
                foreach (object e in l) n.Add(Map(e, map, depth + 1));
                return n;
            }
            // Core-library types other than arrays and generic lists, such as a Dictionary, are
            // returned unchanged, so the clone shares the source's instance; Unity does not
            // serialize such fields and leaves the clone's own value.
            if (!t.IsClass || !t.IsSerializable || t.Assembly == typeof(object).Assembly || v is Delegate) return v;
            object copy = System.Runtime.Serialization.FormatterServices.GetUninitializedObject(t);
            CopyFields(v, copy, map, depth + 1);
            return copy;
        }
    }
}

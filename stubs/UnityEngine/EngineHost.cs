// Stands in for the engine (Unity 4): the player loop, scene loading, message dispatch and the host-facing EngineHost API.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineHost
    {
        public static float frameStep = 1f / 30f;
        public static bool quit;
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
        static Dictionary<int, Action> builders = new Dictionary<int, Action>();
        static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        static bool building, loading, inFrame;
        static int pendingLoad = -1;

        public static void RegisterScene(int index, Action build) { builders[index] = build; }

        public static void LoadScene(int index)
        {
            if (inFrame || loading) { pendingLoad = index; return; }
            loading = true;
            try
            {
                foreach (GameObject go in All())
                    if (go.transform.parent == null && !go.keep && !go.prefab) DestroyNow(go);
                Application.loadedLevel = index;
                building = true;
                try { Action b; if (builders.TryGetValue(index, out b)) b(); else Debug.LogError("Level " + index + " is not registered"); }
                finally { building = false; }
                foreach (GameObject go in All())
                    foreach (Component c in go.components.ToArray()) RefreshOne(c as Behaviour);
            }
            finally { loading = false; }
            if (pendingLoad >= 0) { int n = pendingLoad; pendingLoad = -1; LoadScene(n); }
        }

        public static GameObject MakePrefab(GameObject go)
        {
            foreach (Transform t in go.transform.Tree()) t.gameObject.prefab = true;
            return go;
        }

        public static List<GameObject> Roots()
        {
            return new List<GameObject>(All()).FindAll(go => !go.destroyed && !go.prefab && go.transform.parent == null);
        }

        // Scripts may create objects from a worker thread (Loom): the lists are read and changed under this lock.
        internal static GameObject[] All() { lock (objects) return objects.ToArray(); }

        public static IEnumerable<KeyValuePair<string, object>> Prefs() { return PlayerPrefs.Entries(); }

        /// <summary>
        /// Each frame advances time by frameStep and runs the loop below; there is no FixedUpdate
        /// or physics step here, which Unity runs on its own fixed timestep before Update.
        /// </summary>
        public static void Frame()
        {
            inFrame = true;
            try
            {
                Time.Advance(frameStep);
                List<MonoBehaviour> list = Behaviours();
                foreach (MonoBehaviour mb in list)
                    if (!mb.destroyed && mb.enableSent && !mb.started) { mb.started = true; Send(mb, "Start", null); }
                foreach (MonoBehaviour mb in list)
                    if (!mb.destroyed && mb.enableSent && mb.started) Send(mb, "Update", null);
                foreach (MonoBehaviour mb in Behaviours())
                {
                    foreach (KeyValuePair<string, float> inv in mb.invokes.ToArray())
                        if (!mb.destroyed && inv.Value <= Time.time + 1e-4f) { mb.invokes.Remove(inv); Send(mb, inv.Key, null); }
                    foreach (Coroutine co in mb.coroutines.ToArray())
                        if (!mb.destroyed && co.frame < Time.frameCount && !(co.wait is WaitForEndOfFrame) && (!(co.wait is WaitForSeconds) || co.resumeAt <= Time.time + 1e-4f)) co.Step();
                }
                foreach (MonoBehaviour mb in list)
                    if (!mb.destroyed && mb.enableSent && mb.started) Send(mb, "LateUpdate", null);
                Render();
                foreach (MonoBehaviour mb in Behaviours())
                    foreach (Coroutine co in mb.coroutines.ToArray())
                        if (!mb.destroyed && co.wait is WaitForEndOfFrame) co.Step();
                foreach (KeyValuePair<Object, float> d in destroyQueue.ToArray())
                    if (d.Value <= Time.time + 1e-4f) { destroyQueue.Remove(d); DestroyNow(d.Key); }
            }
            finally { inFrame = false; }
            if (pendingLoad >= 0) { int n = pendingLoad; pendingLoad = -1; LoadScene(n); }
            Input.Roll();
        }

        // The cameras draw after LateUpdate: each active, enabled camera passes its image through the
        // enabled behaviours of its object (OnRenderImage, each one's destination the next one's
        // source); then OnGUI. Nothing is drawn.
        static void Render()
        {
            foreach (GameObject go in All())
            {
                Camera cam = go.destroyed || go.prefab ? null : go.GetComponent<Camera>();
                if (cam == null || !cam.enableSent) continue;
                RenderTexture source = new RenderTexture { width = Screen.width, height = Screen.height };
                foreach (Component c in go.components.ToArray())
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    RenderTexture destination = new RenderTexture { width = Screen.width, height = Screen.height };
                    if (mb != null && !mb.destroyed && mb.enableSent && mb.started && Send(mb, "OnRenderImage", source, destination)) source = destination;
                }
            }
            foreach (MonoBehaviour mb in Behaviours())
                if (!mb.destroyed && mb.enableSent && mb.started) Send(mb, "OnGUI", null);
        }

        public static void Pause(bool paused)
        {
            foreach (MonoBehaviour mb in Behaviours()) if (mb.go.activeInHierarchy) Send(mb, "OnApplicationPause", paused);
        }

        public static void Reset()
        {
            foreach (GameObject go in All()) if (go.transform.parent == null) DestroyNow(go);
            lock (objects) objects.Clear();
            destroyQueue.Clear();
            pendingLoad = -1;
            quit = false;
            Application.loadedLevel = 0;
            Time.Reset();
            Input.Reset();
            Screen.hostWidth = 800;
            Screen.hostHeight = 480;
            LightmapSettings.lightmaps = null;
            RenderTexture.active = null;
            PlayerPrefs.Load();
        }

        internal static List<MonoBehaviour> Behaviours()
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            lock (objects)
                foreach (GameObject go in objects)
                    if (!go.prefab && !go.destroyed)
                        foreach (Component c in go.components) { MonoBehaviour mb = c as MonoBehaviour; if (mb != null && !mb.destroyed) list.Add(mb); }
            return list;
        }

        // Awake/OnEnable/OnDisable as the object's active state and the behaviour's enabled flag say.
        internal static void Refresh(GameObject go)
        {
            if (building || go.prefab || go.destroyed) return;
            foreach (Component c in go.components.ToArray()) RefreshOne(c as Behaviour);
            foreach (Transform t in go.transform.children.ToArray()) Refresh(t.gameObject);
        }

        internal static void RefreshOne(Behaviour b)
        {
            if (b == null || building || b.destroyed || b.go.prefab) return;
            if (b.go.activeInHierarchy && !b.awoken) { b.awoken = true; Send(b, "Awake", null); }
            if (b.destroyed) return;
            bool want = b.go.activeInHierarchy && b.isEnabled;
            if (want && !b.enableSent) { b.enableSent = true; Send(b, "OnEnable", null); }
            else if (!want && b.enableSent) { b.enableSent = false; Send(b, "OnDisable", null); }
            MonoBehaviour mb = b as MonoBehaviour;
            if (mb != null && !b.go.activeInHierarchy) mb.coroutines.Clear();
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            GameObject go = obj as GameObject;
            if (go == null)
            {
                Component c = obj as Component;
                // A Transform only gets the destroyed flag here and stays in its object's
                // component list, where Unity refuses to destroy a Transform and logs an error.
                if (c == null || c is Transform) { obj.destroyed = true; return; }
                Behaviour b = c as Behaviour;
                if (b != null && b.enableSent) { b.enableSent = false; Send(b, "OnDisable", null); }
                if (b != null && b.awoken) Send(b, "OnDestroy", null);
                c.destroyed = true;
                lock (objects) c.go.components.Remove(c);
                return;
            }
            foreach (Transform t in go.transform.children.ToArray()) DestroyNow(t.gameObject);
            foreach (Component c in go.components.ToArray())
            {
                Behaviour b = c as Behaviour;
                if (b != null && b.enableSent) { b.enableSent = false; Send(b, "OnDisable", null); }
            }
            foreach (Component c in go.components.ToArray())
            {
                Behaviour b = c as Behaviour;
                if (b != null && b.awoken) Send(b, "OnDestroy", null);
                c.destroyed = true;
            }
            go.destroyed = true;
            Transform p = go.transform.parentT;
            if (p != null) p.children.Remove(go.transform);
            lock (objects) objects.Remove(go);
        }

        // Calls the named method (private too) with no argument or the one given (two: OnRenderImage); true when the object had it.
        internal static bool Send(Component target, string name, object arg, object arg2 = null)
        {
            int most = arg2 == null ? 1 : 2;
            Type type = target.GetType();
            string key = type.AssemblyQualifiedName + ":" + name + ":" + most;
            MethodInfo m;
            if (!methods.TryGetValue(key, out m))
            {
                for (Type t = type; t != null && m == null; t = t.BaseType)
                    foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (mi.Name == name && mi.GetParameters().Length <= most) { m = mi; break; }
                methods[key] = m;
            }
            if (m == null) return false;
            ParameterInfo[] ps = m.GetParameters();
            object[] args = ps.Length == 0 ? null : ps.Length == 2 ? new object[] { arg, arg2 } : new object[] { arg ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) };
            try
            {
                object r = m.Invoke(target, args);
                System.Collections.IEnumerator e = r as System.Collections.IEnumerator;
                MonoBehaviour mb = target as MonoBehaviour;
                // Any message whose method returns an IEnumerator is started as a coroutine here,
                // Update included, where Unity runs only some messages, such as Start, as
                // coroutines and reports an error for an Update that is one.
                if (e != null && mb != null) mb.StartCoroutine(e);
            }
            catch (Exception ex) { Debug.LogException(ex is TargetInvocationException ? ex.InnerException : ex); }
            return true;
        }
    }
}

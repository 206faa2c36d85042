// Stand-in for the part of the Unity engine that runs the open scene: its objects and the player loop (Awake, Start,
// Update, coroutines, physics, rendering, Destroy), with messages found by name as Unity finds them. Written from what
// src/ and the example host need, not Unity's code. The host calls Frame once a frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        private static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<Object> toDestroy = new List<Object>();
        private static readonly Dictionary<(Type, string, int), MethodInfo> messages = new Dictionary<(Type, string, int), MethodInfo>();
        private static bool loaded;

        // Live components of type T on active objects, in creation order.
        internal static IEnumerable<T> Live<T>() =>
            objects.ToArray().Where(o => o.activeInHierarchy).SelectMany(o => o.components.ToArray()).OfType<T>();

        // Unloads the open scene: every object is destroyed and time, input, sound and physics start over.
        internal static void NewScene()
        {
            foreach (GameObject o in objects) o.destroyed = true;
            objects.Clear();
            coroutines.Clear();
            toDestroy.Clear();
            loaded = false;
            Time.frameCount = 0;
            AudioSettings.dspTime = 0.0;
            AudioSource.played.Clear();
            Graphics.lastBlitMaterial = null;
            Input.EndFrame();
            Physics2D.Reset();
        }

        internal static void Add(GameObject o) => objects.Add(o);

        // A component added after the scene has loaded is woken at once.
        internal static void Added(Component c)
        {
            if (loaded && c is MonoBehaviour m) Awake(m);
        }

        // One frame: Awake (the first frame), Start, Update, coroutines, physics, OnRenderImage, then Destroy.
        public static void Frame()
        {
            // A routine started during this frame resumes on the next one, as yield return null does in Unity.
            Coroutine[] resuming = coroutines.ToArray();
            if (!loaded)
            {
                loaded = true;
                foreach (MonoBehaviour m in objects.SelectMany(o => o.components).OfType<MonoBehaviour>().ToArray()) Awake(m);
            }
            foreach (MonoBehaviour m in Live<MonoBehaviour>().Where(m => !m.started && m.enabled))
            {
                m.started = true;
                Send(m, "Start");
            }
            foreach (MonoBehaviour m in Live<MonoBehaviour>().Where(m => m.started && m.enabled)) Send(m, "Update");
            foreach (Coroutine c in resuming)
            {
                if (!c.owner || !c.owner.gameObject.activeInHierarchy || !c.routine.MoveNext()) coroutines.Remove(c);
            }
            Physics2D.Step(Time.deltaTime);
            Camera main = Camera.main;
            if (main != null)
            {
                RenderTexture source = new RenderTexture(Screen.width, Screen.height, 24);
                foreach (MonoBehaviour m in main.gameObject.components.OfType<MonoBehaviour>().Where(m => m.enabled)) Send(m, "OnRenderImage", source, null);
            }
            foreach (Object obj in toDestroy.ToArray()) Remove(obj);
            toDestroy.Clear();
            Input.EndFrame();
            Time.frameCount++;
            AudioSettings.dspTime += Time.deltaTime;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine c = new Coroutine(owner, routine);
            if (routine.MoveNext()) coroutines.Add(c);
            return c;
        }

        internal static void Destroy(Object obj)
        {
            if (obj) toDestroy.Add(obj);
        }

        // Sends a message to every script on the object, as collision and trigger messages are sent.
        internal static void SendAll(GameObject o, string message, params object[] args)
        {
            if (o.destroyed) return;
            foreach (MonoBehaviour m in o.components.OfType<MonoBehaviour>().ToArray()) Send(m, message, args);
        }

        private static void Awake(MonoBehaviour m)
        {
            if (m.awoken) return;
            m.awoken = true;
            Send(m, "Awake");
        }

        private static void Remove(Object obj)
        {
            if (obj is GameObject o)
            {
                foreach (GameObject child in objects.Where(c => c.transform.parent == o.transform).ToArray()) Remove(child);
                SendAll(o, "OnDestroy");
                o.destroyed = true;
                objects.Remove(o);
            }
            else if (obj is Component c && !c.IsDead)
            {
                if (c is MonoBehaviour m) Send(m, "OnDestroy");
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
        }

        // Private, protected and public methods all receive messages; the most derived declaration wins. An exception
        // is logged and the loop goes on, as in Unity.
        private static void Send(MonoBehaviour m, string message, params object[] args)
        {
            MethodInfo method = Find(m.GetType(), message, args.Length);
            if (method == null) return;
            try
            {
                method.Invoke(m, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
            }
        }

        private static MethodInfo Find(Type type, string message, int arity)
        {
            if (messages.TryGetValue((type, message, arity), out MethodInfo found)) return found;
            for (Type t = type; found == null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(mi => mi.Name == message && mi.GetParameters().Length == arity);
            }
            return messages[(type, message, arity)] = found;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // Closes the open scene and opens an empty one for the host to fill.
        public static void NewScene() => PlayerLoop.NewScene();
    }
}

// Stand-in for the Unity engine's player loop: not Unity's code. It keeps the scene's root
// objects, calls the script messages in Unity's order (Awake and OnEnable on activation, Start
// before the first Update, FixedUpdate in fixed steps, Update, invokes, animation events,
// LateUpdate, OnPreRender/OnPostRender on cameras), and destroys objects at the end of a frame.
// The start program (host/) drives it; the game never calls Engine itself.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Engine
    {
        internal class Invocation { public MonoBehaviour target; public string method; public float time, repeat; }

        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static readonly List<Animator> playing = new List<Animator>();
        static readonly List<Object> destroyQueue = new List<Object>();
        // What an outside service answers later: run at the start of the next frame.
        internal static readonly List<Action> later = new List<Action>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        static float fixedTime;
        internal static int exceptions;

        // The host puts what the scene held into the scene, in load order.
        internal static void Load(params GameObject[] objects)
        {
            foreach (var go in objects)
            {
                go.inScene = true;
                roots.Add(go);
            }
            foreach (var go in objects)
                if (go.activeInHierarchy) Activate(go);
        }

        internal static IEnumerable<GameObject> SceneObjects()
        {
            var stack = new Stack<GameObject>(roots.ToArray().Reverse());
            while (stack.Count > 0)
            {
                var go = stack.Pop();
                yield return go;
                for (int i = go.transform.children.Count - 1; i >= 0; i--) stack.Push(go.transform.children[i].gameObject);
            }
        }

        static IEnumerable<GameObject> Tree(GameObject go) => new[] { go }.Concat(go.transform.children.ToList().SelectMany(c => Tree(c.gameObject)));

        internal static void Activate(GameObject go)
        {
            foreach (var g in Tree(go))
                foreach (var c in g.components.ToList())
                    if (g.activeInHierarchy && !c.destroyed)
                    {
                        if (!c.awoken) { c.awoken = true; c.EngineAwake(); }
                        if (c.activeAndEnabled && g.activeInHierarchy) c.EngineEnable();
                    }
        }

        internal static void Wake(Component c)
        {
            c.awoken = true;
            c.EngineAwake();
            if (c.activeAndEnabled) c.EngineEnable();
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (var g in Tree(go))
                if (g.activeInHierarchy)
                    foreach (var c in g.components.ToList())
                        if (c.awoken && c.activeAndEnabled) c.EngineDisable();
        }

        internal static void Destroy(Object obj)
        {
            if (obj is GameObject || obj is Component) { if (!destroyQueue.Contains(obj)) destroyQueue.Add(obj); }
            else if (obj != null) obj.destroyed = true;
        }

        static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is Component c)
            {
                if (c.awoken && c.activeAndEnabled) c.EngineDisable();
                if (c.awoken) c.EngineDestroy();
                c.destroyed = true;
                c.gameObject.components.Remove(c);
                invokes.RemoveAll(i => i.target == (object)c);
                return;
            }
            var go = (GameObject)obj;
            if (go.activeInHierarchy) Deactivate(go);
            foreach (var g in Tree(go).ToList())
            {
                foreach (var comp in g.components.ToList())
                {
                    if (comp.awoken) comp.EngineDestroy();
                    comp.destroyed = true;
                    invokes.RemoveAll(i => i.target == (object)comp);
                }
                g.destroyed = true;
            }
            if (go.transform.parentTransform != null) go.transform.parentTransform.children.Remove(go.transform);
            roots.Remove(go);
        }

        // The most derived method of that name runs, private ones included, as Unity's messages do.
        static MethodInfo Find(Type type, string name, int argCount)
        {
            if (methods.TryGetValue((type, name, argCount), out var found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == argCount);
            return methods[(type, name, argCount)] = found;
        }

        internal static bool SendMessage(Component target, string name, params object[] args)
        {
            var m = Find(target.GetType(), name, args.Length);
            if (m == null) return false;
            try { m.Invoke(target, args); }
            catch (TargetInvocationException e)
            {
                exceptions++;
                Console.WriteLine($"Exception in {target.GetType().Name}.{name}: {e.InnerException}");
            }
            return true;
        }

        // Calls the method on every script of the object, as an animation event or SendMessage does.
        internal static void SendToObject(GameObject go, string name, params object[] args)
        {
            // A script without the method is passed over with no message, whereas Unity's
            // GameObject.SendMessage with its default options logs an error when no script on the
            // object has a receiver.
            foreach (var c in go.components.ToList())
                if (c is MonoBehaviour && !c.destroyed) SendMessage(c, name, args);
        }

        static List<MonoBehaviour> LiveScripts() =>
            SceneObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<MonoBehaviour>().Where(b => b.activeAndEnabled).ToList();

        static void Run(string message, Func<MonoBehaviour, bool> when)
        {
            foreach (var b in LiveScripts())
                if (b.activeAndEnabled && when(b)) SendMessage(b, message);
        }

        internal static void Frame(float dt)
        {
            float scaled = dt * Time.timeScale;
            Time.deltaTime = scaled;
            Time.time += scaled;
            foreach (var answer in later.ToList())
            {
                later.Remove(answer);
                try { answer(); }
                catch (Exception e) { exceptions++; Console.WriteLine("Exception in a service's answer: " + e); }
            }
            foreach (var b in LiveScripts())
                if (!b.started && b.activeAndEnabled) { b.started = true; SendMessage(b, "Start"); }
            fixedTime += scaled;
            // Unlike Unity, which caps a frame's fixed steps through Time.maximumDeltaTime, this
            // runs as many FixedUpdate steps as the carried time holds: dt 1 with timeScale 1 and
            // fixedDeltaTime 0.02 gives 50 steps in one frame.
            while (fixedTime >= Time.fixedDeltaTime && Time.fixedDeltaTime > 0)
            {
                fixedTime -= Time.fixedDeltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                Run("FixedUpdate", b => b.started);
                Time.deltaTime = scaled;
            }
            Run("Update", b => b.started);
            foreach (var i in invokes.ToList())
            {
                if (!invokes.Contains(i)) continue;
                i.time -= scaled;
                if (i.time > 0) continue;
                if (i.repeat >= 0) i.time += Math.Max(i.repeat, 0.0001f); else invokes.Remove(i);
                if (!i.target.destroyed) SendMessage(i.target, i.method);
            }
            foreach (var a in playing.ToList()) a.Advance(scaled);
            Run("LateUpdate", b => b.started);
            foreach (var cam in Camera.allCameras)
            {
                SendToObject(cam.gameObject, "OnPreRender");
                SendToObject(cam.gameObject, "OnPostRender");
            }
            // Queued objects are destroyed only after the cameras' OnPreRender and OnPostRender,
            // whereas Unity finishes a frame's delayed destruction before rendering.
            while (destroyQueue.Count > 0)
            {
                var o = destroyQueue[0];
                destroyQueue.RemoveAt(0);
                DestroyNow(o);
            }
        }

        internal static void ApplicationPause(bool paused) { foreach (var b in LiveScripts()) SendMessage(b, "OnApplicationPause", paused); }
        internal static void ApplicationQuit() { foreach (var b in LiveScripts()) SendMessage(b, "OnApplicationQuit"); PlayerPrefs.Save(); }
    }
}

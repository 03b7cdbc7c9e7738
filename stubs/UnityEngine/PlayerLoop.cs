// Stand-in for the engine's player loop: object registry, messages by name, Start/Update, coroutines, Invoke, deferred Destroy; the host runs it frame by frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        internal static readonly List<GameObject> gameObjects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<MonoBehaviour> startQueue = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        sealed class Invocation { public MonoBehaviour owner; public string name; public float due; }
        static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly List<Object> destroyQueue = new List<Object>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

        public static int frameCount { get; private set; }

        /// <summary>Destroys every object at once (no messages) and clears all engine state, scenes, prefabs, time, input and log listeners.</summary>
        public static void Reset()
        {
            foreach (var g in gameObjects)
            {
                g.destroyed = true;
                foreach (var c in g.components) c.destroyed = true;
            }
            gameObjects.Clear(); behaviours.Clear(); startQueue.Clear(); coroutines.Clear(); invokes.Clear(); destroyQueue.Clear();
            frameCount = 0;
            SceneManager.Reset(); Resources.Reset(); Time.Reset(); Input.Reset(); Application.Reset(); EventSystem.Reset();
        }

        /// <summary>One frame: time, pending Starts, Update, Invokes, coroutines, then deferred Destroys and a pending scene load.</summary>
        public static void RunFrame(float deltaTime)
        {
            frameCount++;
            Time.Advance(deltaTime);
            RunStarts();
            // Only Update is sent each frame; there is no FixedUpdate or LateUpdate, which Unity
            // also runs, FixedUpdate at its fixed time step and LateUpdate after Update.
            foreach (var b in behaviours.ToArray())
                if (!b.destroyed && b.started && b.enabledState) Send(b, "Update");
            RunInvokes();
            RunCoroutines();
            ProcessDestroys();
            SceneManager.LoadPending();
            Input.EndFrame();
        }

        // ---- messages ----
        internal static MethodInfo FindMethod(Type type, string name, int argCount)
        {
            if (methods.TryGetValue((type, name, argCount), out var found)) return found;
            for (var t = type; t != null && found == null; t = t.BaseType)
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length == argCount) { found = m; break; }
            return methods[(type, name, argCount)] = found;
        }

        internal static void Call(object target, MethodInfo m, object[] args)
        {
            try { m.Invoke(target, args); }
            catch (TargetInvocationException e) { Report(e.InnerException ?? e); }
            catch (Exception e) { Report(e); }
        }

        internal static void Report(Exception e) => Application.Log(e.GetType().Name + ": " + e.Message, e.StackTrace ?? "", LogType.Exception);

        static void Send(MonoBehaviour b, string name, object[] args = null)
        {
            var m = FindMethod(b.GetType(), name, args?.Length ?? 0);
            if (m != null) Call(b, m, args);
        }

        // ---- lifecycle ----
        internal static void Register(Component c) { if (c is MonoBehaviour mb) behaviours.Add(mb); }

        internal static void RefreshTree(GameObject g)
        {
            foreach (var c in g.components.ToArray())
                if (c is MonoBehaviour mb) RefreshBehaviour(mb);
            foreach (var child in g.transform.children.ToArray())
                RefreshTree(child.gameObject);
        }

        // Brings a behaviour's Awake/OnEnable/OnDisable state in line with its object's activity and its enabled flag.
        internal static void RefreshBehaviour(MonoBehaviour b)
        {
            if (b.destroyed || b.m_GameObject is null) return;
            var go = b.m_GameObject;
            if (!b.awoken)
            {
                if (!go.activeInHierarchy) return;
                b.awoken = true;
                Send(b, "Awake");
                if (b.destroyed) return;
            }
            bool active = go.activeInHierarchy, want = active && b.m_Enabled;
            if (want && !b.enabledState)
            {
                b.enabledState = true;
                if (!b.started && !b.startQueued) { b.startQueued = true; startQueue.Add(b); }
                Send(b, "OnEnable");
            }
            else if (!want && b.enabledState)
            {
                b.enabledState = false;
                if (b.startQueued) { b.startQueued = false; startQueue.Remove(b); }
                Send(b, "OnDisable");
            }
            if (!go.activeInHierarchy) StopCoroutines(b);
        }

        static void RunStarts()
        {
            while (startQueue.Count > 0)
            {
                var b = startQueue[0];
                startQueue.RemoveAt(0);
                b.startQueued = false;
                if (b.destroyed || b.started || !b.enabledState) continue;
                b.started = true;
                // Call discards the return value, so a Start that returns IEnumerator only creates
                // its enumerator and never runs past its first line, while Unity runs such a Start
                // as a coroutine.
                Send(b, "Start");
            }
        }

        // ---- coroutines and Invoke ----
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (!owner.m_GameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(co);
            Step(co);
            return co;
        }

        static void Step(Coroutine co)
        {
            object current;
            try
            {
                if (!co.routine.MoveNext()) { Finish(co); return; }
                current = co.routine.Current;
            }
            catch (Exception e) { Report(e); Finish(co); return; }
            if (co.done) return;
            co.frame = frameCount; co.until = float.MinValue; co.waitFor = null;
            if (current is WaitForSeconds w) co.until = Time.time + w.seconds;
            else if (current is Coroutine c && !c.done) co.waitFor = c;
            else if (current is IEnumerator e)
            {
                var child = StartCoroutine(co.owner, e);
                if (child != null && !child.done) co.waitFor = child;
            }
        }

        static void Finish(Coroutine co)
        {
            co.done = true;
            foreach (var w in coroutines.ToArray())
                if (w.waitFor == co && !w.done && !w.owner.destroyed) { w.waitFor = null; Step(w); }
        }

        static void RunCoroutines()
        {
            foreach (var co in coroutines.ToArray())
            {
                if (co.done) continue;
                if (co.owner.destroyed) { co.done = true; continue; }
                if (co.waitFor == null && frameCount > co.frame && Time.time >= co.until) Step(co);
            }
            coroutines.RemoveAll(c => c.done);
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (var co in coroutines) if (ReferenceEquals(co.owner, owner)) co.done = true;
        }

        internal static void AddInvoke(MonoBehaviour owner, string name, float delay)
        {
            if (FindMethod(owner.GetType(), name, 0) == null)
                Debug.LogError("Trying to Invoke method: " + owner.GetType().Name + "." + name + " couldn't be called.");
            else invokes.Add(new Invocation { owner = owner, name = name, due = Time.time + delay });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string name) =>
            invokes.RemoveAll(i => ReferenceEquals(i.owner, owner) && (name == null || i.name == name));

        static void RunInvokes()
        {
            foreach (var iv in invokes.ToArray())
            {
                if (!invokes.Contains(iv)) continue;
                if (iv.owner.destroyed) { invokes.Remove(iv); continue; }
                if (Time.time < iv.due) continue;
                invokes.Remove(iv);
                Send(iv.owner, iv.name);
            }
        }

        // ---- destruction ----
        internal static void QueueDestroy(Object obj)
        {
            if (obj is null || obj.destroyed || destroyQueue.Exists(o => ReferenceEquals(o, obj))) return;
            destroyQueue.Add(obj);
        }

        static void ProcessDestroys()
        {
            while (destroyQueue.Count > 0)
            {
                var batch = destroyQueue.ToArray();
                destroyQueue.Clear();
                foreach (var o in batch) DestroyNow(o);
            }
            Compact();
        }

        static void Compact()
        {
            gameObjects.RemoveAll(g => g.destroyed);
            behaviours.RemoveAll(b => b.destroyed);
            startQueue.RemoveAll(b => b.destroyed);
            coroutines.RemoveAll(c => c.done || c.owner.destroyed);
            invokes.RemoveAll(i => i.owner.destroyed);
        }

        // OnDisable then OnDestroy for the whole subtree, unparent, mark destroyed.
        static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is Component comp)
            {
                if (comp is Transform) { Debug.LogError("Destroying the transform component is not allowed."); return; }
                if (comp is MonoBehaviour mb)
                {
                    if (mb.enabledState) { mb.enabledState = false; Send(mb, "OnDisable"); }
                    if (mb.awoken) Send(mb, "OnDestroy");
                }
                comp.destroyed = true;
                comp.m_GameObject.components.Remove(comp);
                return;
            }
            if (obj is not GameObject g) { obj.destroyed = true; return; }
            var tree = new List<GameObject>();
            void Collect(GameObject x) { tree.Add(x); foreach (var ch in x.transform.children) Collect(ch.gameObject); }
            Collect(g);
            foreach (var x in tree)
                foreach (var c in x.components.ToArray())
                    if (c is MonoBehaviour mb && mb.enabledState) { mb.enabledState = false; Send(mb, "OnDisable"); }
            foreach (var x in tree)
                foreach (var c in x.components.ToArray())
                    if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed) Send(mb, "OnDestroy");
            g.transform.m_Parent?.children.Remove(g.transform);
            g.transform.m_Parent = null;
            foreach (var x in tree)
            {
                x.destroyed = true;
                foreach (var c in x.components) c.destroyed = true;
            }
        }

        // Scene unload: every root object except registered prefabs, with OnDisable/OnDestroy.
        internal static void DestroyScene()
        {
            foreach (var g in gameObjects.ToArray())
                if (!g.destroyed && g.transform.m_Parent is null && !Resources.IsPrefab(g)) DestroyNow(g);
            Compact();
        }

        internal static void SendToAll(string name, object[] args)
        {
            foreach (var g in gameObjects.ToArray())
                if (!g.destroyed && g.activeInHierarchy)
                    foreach (var c in g.components.ToArray())
                        if (c is MonoBehaviour mb && !mb.destroyed) Send(mb, name, args);
        }
    }
}

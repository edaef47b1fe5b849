// Stand-in for the Unity engine's player loop (not Unity): the scene, Awake/Start and the other
// messages by name, the frame, coroutines, delayed destroys and scene loads, and the lines that
// tell what a person would see or hear. The host program drives it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using GoogleMobileAds.Api;
using GooglePlayGames;
using UnityEngine;
using Object = UnityEngine.Object;

namespace StandIn
{
    public static class Engine
    {
        public const float FrameTime = 0.02f;

        private sealed class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator steps;
            public double resumeAt;
            public int notBeforeFrame;
        }

        private static readonly List<GameObject> scene = new List<GameObject>();
        private static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        private static readonly List<Object> toDestroy = new List<Object>();
        private static readonly List<Routine> routines = new List<Routine>();
        private static readonly List<Action> nextFrame = new List<Action>();
        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        private static string sceneToLoad;
        private static bool building;

        internal static double time;

        /// <summary>Every line printed since the last Reset, whether echoed or not.</summary>
        public static readonly List<string> Lines = new List<string>();
        /// <summary>Whether lines also go to Out.</summary>
        public static bool Echo = true;
        public static TextWriter Out = Console.Out;
        public static int FrameCount { get; private set; }

        /// <summary>Lines said while a scene is being built are not shown: it isn't on screen yet.</summary>
        public static void Say(string line)
        {
            if (building) return;
            Lines.Add(line);
            if (Echo) Out.WriteLine(line);
        }

        /// <summary>Scene objects that are active and not passed to Destroy, in creation order.</summary>
        public static IEnumerable<GameObject> Live()
        {
            foreach (GameObject go in scene)
                if (go.inScene && !go.pendingDestroy && !go.destroyed && go.activeInHierarchy) yield return go;
        }

        internal static void Register(GameObject go)
        {
            go.inScene = true;
            scene.Add(go);
        }

        /// <summary>Takes an object the host made (and its children) out of the scene: a prefab or asset.</summary>
        public static GameObject Prefab(GameObject go)
        {
            foreach (GameObject g in Subtree(go)) g.inScene = false;
            scene.RemoveAll(g => !g.inScene);
            return go;
        }

        public static void RegisterScene(string name, Action build) => builders[name] = build;

        /// <summary>Forgets every object, routine and stand-in state; PlayerPrefs reload from their file.</summary>
        public static void Reset()
        {
            foreach (GameObject go in scene) MarkDestroyed(go);
            scene.Clear();
            toDestroy.Clear();
            routines.Clear();
            nextFrame.Clear();
            Lines.Clear();
            sceneToLoad = null;
            time = 0;
            FrameCount = 0;
            Time.timeScale = 1f;
            Screen.orientation = ScreenOrientation.Portrait;
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            Physics2DWorld.Clear();
            PlayGamesPlatform.Reset();
            RewardBasedVideoAd.Reset();
            Social.Active = null;
            PlayerPrefs.Load();
        }

        /// <summary>Loads a registered scene now: the host's start.</summary>
        public static void LoadScene(string name)
        {
            sceneToLoad = name;
            LoadPending();
            FlushDestroys();
        }

        internal static void RequestLoad(string name) => sceneToLoad = name;

        private static void LoadPending()
        {
            string name = sceneToLoad;
            sceneToLoad = null;
            if (name == null) return;
            Physics2DWorld.Clear();
            foreach (GameObject go in scene.ToArray())
                if (go.transform.parent is null && !go.persistent && !go.destroyed) DestroyNow(go, false);
            scene.RemoveAll(g => !g.inScene);
            building = true;
            try { builders[name](); }
            finally { building = false; }
            foreach (GameObject go in scene.ToArray())
                if (go.inScene) foreach (Component c in go.components.ToArray()) Awake(c);
        }

        internal static Component Attach(GameObject go, Component c, bool isNew)
        {
            c.gameObject = go;
            go.components.Add(c);
            if (isNew) c.Added();
            if (!building && go.inScene) Awake(c);
            return c;
        }

        private static void Awake(Component c)
        {
            if (c.awoken || c.destroyed || !c.gameObject.activeInHierarchy) return;
            c.awoken = true;
            Send(c, "Awake");
        }

        /// <summary>
        /// Unity sends OnEnable and OnDisable when an object is shown or hidden; this stub sends
        /// neither. It only wakes components that become active, or ends contacts when the object
        /// is hidden.
        /// </summary>
        internal static void ActiveChanged(GameObject go)
        {
            if (!go.inScene || building) return;
            if (go.activeInHierarchy)
            {
                foreach (GameObject g in Subtree(go))
                    foreach (Component c in g.components.ToArray()) Awake(c);
            }
            else
            {
                Physics2DWorld.EndContacts(go, true);
            }
            Say((go.active ? "show " : "hide ") + go.name);
        }

        internal static List<GameObject> Subtree(GameObject go)
        {
            var all = new List<GameObject> { go };
            for (int i = 0; i < all.Count; i++)
                foreach (Transform child in all[i].transform.children) all.Add(child.gameObject);
            return all;
        }

        /// <summary>Instantiate: copies the object, its children and their components' fields, into the scene.</summary>
        internal static GameObject Clone(GameObject original, Vector3 position)
        {
            var map = new Dictionary<Object, Object>();
            GameObject copy = CopyTree(original, null, map);
            foreach (Object o in map.Values)
            {
                if (!(o is Component c) || c is Transform) continue;
                foreach (FieldInfo f in CopiedFields(c.GetType()))
                    if (f.GetValue(c) is Object referenced && map.TryGetValue(referenced, out Object mapped)) f.SetValue(c, mapped);
            }
            copy.transform.position = position;
            if (building) return copy;
            foreach (GameObject g in Subtree(copy))
                foreach (Component c in g.components.ToArray()) Awake(c);
            return copy;
        }

        /// <summary>A component's own fields, below the engine's bookkeeping in Component and Behaviour.</summary>
        private static IEnumerable<FieldInfo> CopiedFields(Type type)
        {
            for (Type t = type; t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    yield return f;
        }

        private static GameObject CopyTree(GameObject original, Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(original.name) { tag = original.tag, active = original.active };
            map[original] = copy;
            map[original.transform] = copy.transform;
            copy.transform.localScale = original.transform.localScale;
            if (parent != null) copy.transform.SetParent(parent);
            copy.transform.localPosition = original.transform.localPosition;
            foreach (Component c in original.components)
            {
                if (c is Transform) continue;
                var clone = (Component)Activator.CreateInstance(c.GetType());
                foreach (FieldInfo f in CopiedFields(c.GetType()))
                    f.SetValue(clone, f.GetValue(c));
                if (c is Behaviour b) ((Behaviour)clone).enabled = b.enabled;
                clone.gameObject = copy;
                copy.components.Add(clone);
                map[c] = clone;
            }
            foreach (Transform child in original.transform.children.ToArray())
                CopyTree(child.gameObject, copy.transform, map);
            return copy;
        }

        internal static void Destroy(Object obj)
        {
            if (Object.Dead(obj)) return;
            if (obj is GameObject go) go.pendingDestroy = true;
            toDestroy.Add(obj);
        }

        private static void FlushDestroys()
        {
            while (toDestroy.Count > 0)
            {
                Object[] batch = toDestroy.ToArray();
                toDestroy.Clear();
                foreach (Object o in batch)
                {
                    if (o.destroyed) continue;
                    if (o is GameObject go) DestroyNow(go, true);
                    else if (o is Component c)
                    {
                        if (c is Collider2D col) Physics2DWorld.Forget(col, true);
                        c.gameObject.components.Remove(c);
                        c.destroyed = true;
                    }
                }
            }
            scene.RemoveAll(g => !g.inScene);
        }

        private static void DestroyNow(GameObject go, bool tellOthers)
        {
            // Contacts of the object itself end first, so that a rider can leave before it goes.
            if (tellOthers) Physics2DWorld.EndContacts(go, false);
            go.transform.parentTransform?.children.Remove(go.transform);
            go.transform.parentTransform = null;
            foreach (GameObject g in Subtree(go))
            {
                if (tellOthers) Physics2DWorld.EndContacts(g, false);
                MarkDestroyed(g);
            }
        }

        private static void MarkDestroyed(GameObject g)
        {
            g.destroyed = true;
            g.inScene = false;
            foreach (Component c in g.components.ToArray())
            {
                if (c.awoken && !c.destroyed) Send(c, "OnDestroy");
                c.destroyed = true;
                if (c is Collider2D col) Physics2DWorld.Forget(col, false);
            }
        }

        internal static void StartRoutine(MonoBehaviour owner, IEnumerator steps)
        {
            var r = new Routine { owner = owner, steps = steps };
            if (Advance(r)) routines.Add(r);
        }

        private static bool Advance(Routine r)
        {
            bool more;
            try { more = r.steps.MoveNext(); }
            catch (Exception e) { Error(r.owner, "coroutine", e); return false; }
            if (!more) return false;
            r.notBeforeFrame = FrameCount + 1;
            r.resumeAt = r.steps.Current is WaitForSeconds w ? time + w.seconds - 1e-6 : time;
            return true;
        }

        private static void RunRoutines()
        {
            foreach (Routine r in routines.ToArray())
            {
                if (!routines.Contains(r)) continue;
                if (Object.Dead(r.owner) || !r.owner.gameObject.inScene || !r.owner.gameObject.activeInHierarchy)
                {
                    routines.Remove(r);
                }
                else if (FrameCount >= r.notBeforeFrame && time >= r.resumeAt && !Advance(r))
                {
                    routines.Remove(r);
                }
            }
        }

        /// <summary>Leaving the app (a browser, the share sheet): focus goes now and comes back next frame.</summary>
        internal static void LeaveAndReturn()
        {
            Broadcast("OnApplicationFocus", false, false);
            nextFrame.Add(() => Broadcast("OnApplicationFocus", false, true));
        }

        /// <summary>One frame of FrameTime real seconds.</summary>
        public static void Frame()
        {
            time += Time.deltaTime;
            foreach (Action a in nextFrame.ToArray()) a();
            nextFrame.Clear();
            RunStarts();
            // Unity may call FixedUpdate zero or several times in a frame to keep its fixed step;
            // here it runs exactly once per frame, and physics steps by the same scaled frame
            // time.
            Broadcast("FixedUpdate", true);
            Physics2DWorld.Step(Time.deltaTime);
            Broadcast("Update", true);
            RunRoutines();
            Broadcast("LateUpdate", true);
            FlushDestroys();
            if (sceneToLoad != null)
            {
                LoadPending();
                FlushDestroys();
            }
            FrameCount++;
        }

        public static void Run(float seconds)
        {
            for (int n = (int)Math.Round(seconds / FrameTime); n > 0; n--) Frame();
        }

        private static void RunStarts()
        {
            bool any = true;
            while (any)
            {
                any = false;
                foreach (GameObject go in scene.ToArray())
                {
                    if (!go.inScene || go.destroyed || !go.activeInHierarchy) continue;
                    foreach (Component c in go.components.ToArray())
                    {
                        if (c.started || !c.awoken || c.destroyed || (c is Behaviour b && !b.enabled)) continue;
                        c.started = true;
                        any = true;
                        Send(c, "Start");
                    }
                }
            }
        }

        internal static void Broadcast(string message, bool startedOnly, params object[] args)
        {
            foreach (GameObject go in scene.ToArray())
            {
                if (!go.inScene || go.destroyed || !go.activeInHierarchy) continue;
                foreach (Component c in go.components.ToArray())
                    if ((!startedOnly || c.started) && !c.destroyed && c is Behaviour b && b.enabled && go.activeInHierarchy) Send(c, message, args);
            }
        }

        /// <summary>Calls the message on every enabled behaviour of the object.</summary>
        internal static void SendToObject(GameObject go, string message, object arg)
        {
            if (go.destroyed || !go.activeInHierarchy) return;
            foreach (Component c in go.components.ToArray())
                if (c is Behaviour b && b.enabled && !c.destroyed) Send(c, message, arg);
        }

        private static void Send(Component c, string message, params object[] args)
        {
            Type type = c.GetType();
            if (!methods.TryGetValue((type, message), out MethodInfo m))
            {
                for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                    foreach (MethodInfo candidate in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (candidate.Name == message && candidate.GetParameters().Length == args.Length) { m = candidate; break; }
                methods[(type, message)] = m;
            }
            if (m == null) return;
            try { m.Invoke(c, args); }
            catch (TargetInvocationException e) { Error(c, message, e.InnerException); }
        }

        private static void Error(Component c, string where, Exception e)
        {
            Say($"error: {c.GetType().Name}.{where}: {e.GetType().Name}: {e.Message}");
        }
    }
}

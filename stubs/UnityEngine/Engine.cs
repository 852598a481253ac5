// Stand-in only, not Unity API: the engine loop that the host drives (scenes, frame step, messages by name,
// coroutines, Invoke, deferred Destroy, cloning, trigger physics, animators) and the host's settings and feeds.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FrameTime = 1f / 60f;
        const BindingFlags Declared = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        public static event Action<string> Output;
        public static bool QuitRequested { get; private set; }
        public static readonly Dictionary<string, object> RemoteSettingsValues = new Dictionary<string, object>();

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Component> components = new List<Component>();
        static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(MonoBehaviour owner, string name, float due)> invokes = new List<(MonoBehaviour, string, float)>();
        static readonly List<(Object obj, float due)> timedDestroys = new List<(Object, float)>();
        static readonly List<Object> destroys = new List<Object>();
        static readonly List<Action> posted = new List<Action>();
        static readonly List<Component> pendingWake = new List<Component>();
        static readonly List<Component> unstarted = new List<Component>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        static HashSet<(Collider, Collider)> overlaps = new HashSet<(Collider, Collider)>();
        static int suspend;
        static int pendingScene = -1;

        public static void Print(string line) { Output?.Invoke(line); }

        // ---- host side -------------------------------------------------------------------------------------------
        public static void RegisterScene(int index, Action build) { scenes[index] = build; }

        public static void LoadScene(int index)
        {
            foreach (GameObject root in objects.Where(g => g.transform.parent == null && !g.keepOnLoad).ToList()) DestroyNow(root);
            objects.RemoveAll(g => g.destroyed || IsPrefab(g));
            components.RemoveAll(c => c.destroyed || IsPrefab(c.go));
            suspend++;
            try { scenes[index](); }
            finally { EndSuspend(); }
        }

        public static void MarkPrefab(GameObject root) { root.isPrefab = true; }
        public static void Post(Action action) { posted.Add(action); }
        public static void PressKey(KeyCode key) { Input.keysDown.Add(key); }
        public static void SetPointer(bool down, Vector2 screenPosition) { Input.pointerDown = down; Input.mousePosition = screenPosition; }
        public static void RequestQuit() { QuitRequested = true; }

        public static void ApplicationPause(bool paused)
        {
            Broadcast("OnApplicationPause", paused);
            if (paused) PlayerPrefs.Save();
        }

        public static void ApplicationQuit()
        {
            Broadcast("OnApplicationQuit");
            PlayerPrefs.Save();
        }

        public static void Run(float seconds)
        {
            for (int i = 0, n = Mathf.Max(1, Mathf.RoundToInt(seconds / FrameTime)); i < n && !QuitRequested; i++) Step();
        }

        public static void Step()
        {
            // Each Step is one frame of fixed length FrameTime, and FixedUpdate runs exactly once
            // per frame, whereas Unity runs it zero or more times per frame on its own fixed
            // timestep.
            Time.Advance(FrameTime);
            var actions = posted.ToList();
            posted.Clear();
            actions.ForEach(Guard);
            RunStarts();
            Broadcast("FixedUpdate");
            Triggers();
            Broadcast("Update");
            foreach (var inv in invokes.Where(i => i.due <= Time.time).ToList())
            {
                invokes.Remove(inv);
                if (inv.owner) CallByName(inv.owner, inv.name, new object[0]);
            }
            RunCoroutines();
            foreach (Animator a in components.OfType<Animator>().ToList()) if (a.awoken && !a.destroyed && a.isActiveAndEnabled) a.Step();
            Broadcast("LateUpdate");
            Broadcast("OnGUI");
            Input.keysDown.Clear();
            foreach (var d in timedDestroys.Where(d => d.due <= Time.time).ToList()) { timedDestroys.Remove(d); destroys.Add(d.obj); }
            FlushDestroys();
            if (pendingScene >= 0)
            {
                int scene = pendingScene;
                pendingScene = -1;
                LoadScene(scene);
                FlushDestroys();
            }
        }

        static void FlushDestroys()
        {
            while (destroys.Count > 0)
            {
                var list = destroys.ToList();
                destroys.Clear();
                list.ForEach(DestroyNow);
            }
        }

        public static void Reset()
        {
            foreach (GameObject root in objects.Where(g => g.transform.parent == null).ToList()) DestroyNow(root);
            objects.Clear(); components.Clear(); coroutines.Clear(); invokes.Clear(); timedDestroys.Clear();
            destroys.Clear(); posted.Clear(); pendingWake.Clear(); unstarted.Clear(); scenes.Clear(); overlaps.Clear();
            RemoteSettingsValues.Clear();
            suspend = 0; pendingScene = -1; QuitRequested = false;
            Time.Reset(); Input.Reset(); PlayerPrefs.Unload(); Random.InitState(0);
            Output = null;
        }

        // ---- object model ----------------------------------------------------------------------------------------
        internal static void Register(GameObject go) { objects.Add(go); }

        internal static bool IsPrefab(GameObject go) { return go.transform == null ? go.isPrefab : go.transform.root.gameObject.isPrefab; }

        internal static IEnumerable<GameObject> SceneObjects() { return objects.Where(g => !g.destroyed && !IsPrefab(g)).ToList(); }

        internal static Component AddComponent(GameObject go, Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = go;
            go.components.Add(c);
            components.Add(c);
            if (c is MonoBehaviour) Serialization.InitFields(c);
            if (suspend > 0) pendingWake.Add(c);
            else if (go.activeInHierarchy && !IsPrefab(go)) Wake(c);
            return c;
        }

        static void EndSuspend()
        {
            if (--suspend > 0) return;
            var list = pendingWake.ToList();
            pendingWake.Clear();
            foreach (Component c in list) if (!c.destroyed && !IsPrefab(c.go) && c.go.activeInHierarchy) Wake(c);
        }

        static void Wake(Component c)
        {
            if (c.awoken) return;
            c.awoken = true;
            if (c is MonoBehaviour) unstarted.Add(c);
            if (c is MonoBehaviour) Send(c, "Awake");
            if (!c.destroyed && c.go.activeInHierarchy) Enable(c);
        }

        static void Enable(Component c)
        {
            if (!(c is Behaviour b) || !b.enabled || c.enabledSent) return;
            c.enabledSent = true;
            if (c is Animator a) a.Restart();
            Send(c, "OnEnable");
        }

        static void Disable(Component c)
        {
            if (!c.enabledSent) return;
            c.enabledSent = false;
            Send(c, "OnDisable");
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (!b.awoken || !b.go.activeInHierarchy) return;
            if (b.enabled) Enable(b); else Disable(b);
        }

        internal static void ActiveChanged(GameObject go, bool wasActive)
        {
            bool now = go.activeInHierarchy;
            if (now == wasActive || IsPrefab(go)) return;
            if (now) Activate(go); else Deactivate(go);
        }

        static void Activate(GameObject go)
        {
            if (!go.activeSelf) return;
            foreach (Component c in go.components.ToList())
            {
                if (c.destroyed || !go.activeInHierarchy) return;
                if (!c.awoken) { if (suspend == 0) Wake(c); else pendingWake.Add(c); }
                else Enable(c);
            }
            foreach (Transform child in go.transform) Activate(child.gameObject);
        }

        static void Deactivate(GameObject go)
        {
            foreach (Component c in go.components.ToList())
            {
                Disable(c);
                if (c is MonoBehaviour mb) StopCoroutines(mb, null);
            }
            foreach (Transform child in go.transform) if (child.gameObject.activeSelf) Deactivate(child.gameObject);
        }

        internal static void KeepOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.keepOnLoad = true;
        }

        internal static void Destroy(Object obj, float t)
        {
            if (!obj) return;
            if (t > 0) timedDestroys.Add((obj, Time.time + t));
            else destroys.Add(obj);
        }

        static void DestroyNow(Object obj)
        {
            if (!obj) return;
            if (obj is Component c)
            {
                if (c is Transform) return;
                Disable(c);
                if (c.awoken) Send(c, "OnDestroy");
                c.destroyed = true;
                c.go.components.Remove(c);
                Forget(c);
                return;
            }
            var go = (GameObject)obj;
            if (go.activeInHierarchy && !IsPrefab(go)) Deactivate(go);
            var all = go.GetComponentsInChildren<Component>(true);
            foreach (Component comp in all) if (comp is MonoBehaviour && comp.awoken && !comp.destroyed) Send(comp, "OnDestroy");
            foreach (Component comp in all) { comp.destroyed = true; comp.go.destroyed = true; Forget(comp); }
            go.transform.parent?.children.Remove(go.transform);
        }

        static void Forget(Component c)
        {
            components.Remove(c);
            if (c is MonoBehaviour mb)
            {
                coroutines.RemoveAll(co => ReferenceEquals(co.owner, mb));
                invokes.RemoveAll(i => ReferenceEquals(i.owner, mb));
            }
            if (c is Transform) objects.Remove(c.go);
        }

        internal static GameObject Clone(GameObject source, Transform parent)
        {
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            suspend++;
            try
            {
                GameObject root = CloneTree(source, map);
                foreach (var pair in map.ToList())
                    if (pair.Key is Component src && !(src is Transform)) Serialization.CopyFields(src, (Component)pair.Value, map);
                root.name = source.name + "(Clone)";
                root.transform.SetParent(parent, false);
                return root;
            }
            finally { EndSuspend(); }
        }

        static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
        {
            var dst = new GameObject(src.name) { tag = src.tag, layer = src.layer };
            if (!src.activeSelf) dst.SetActive(false);
            map[src] = dst;
            map[src.transform] = dst.transform;
            dst.transform.localPosition = src.transform.localPosition;
            dst.transform.localRotation = src.transform.localRotation;
            dst.transform.localScale = src.transform.localScale;
            foreach (Component c in src.components.Skip(1)) map[c] = dst.AddComponent(c.GetType());
            foreach (Transform child in src.transform) CloneTree(child.gameObject, map).transform.SetParent(dst.transform, false);
            return dst;
        }

        // ---- messages, coroutines, Invoke ------------------------------------------------------------------------
        static MethodInfo FindMethod(Type type, string name, int argCount)
        {
            var key = (type, name, argCount);
            if (methods.TryGetValue(key, out MethodInfo found)) return found;
            for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
                found = t.GetMethods(Declared).FirstOrDefault(m => m.Name == name && m.GetParameters().Length == argCount);
            return methods[key] = found;
        }

        static object Call(object target, MethodInfo method, object[] args)
        {
            try
            {
                var parameters = method.GetParameters();
                for (int i = 0; i < args.Length; i++)
                    if (args[i] is IConvertible && parameters[i].ParameterType.IsPrimitive && args[i].GetType() != parameters[i].ParameterType)
                        args[i] = Convert.ChangeType(args[i], parameters[i].ParameterType);
                return method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Print("[exception] " + e.InnerException);
                return null;
            }
        }

        internal static object Send(Component c, string message, params object[] args)
        {
            MethodInfo m = FindMethod(c.GetType(), message, args.Length);
            if (m == null) return null;
            object result = Call(c, m, args);
            if (message == "Start" && result is IEnumerator routine && c is MonoBehaviour mb) StartCoroutine(mb, routine, null);
            return result;
        }

        internal static object CallByName(MonoBehaviour mb, string name, object[] args)
        {
            MethodInfo m = FindMethod(mb.GetType(), name, args.Length);
            if (m != null) return Call(mb, m, args);
            Debug.LogError("Trying to Invoke method: " + mb.GetType().Name + "." + name + " couldn't be called.");
            return null;
        }

        internal static bool HasMethod(Component c, string name, int argCount) { return FindMethod(c.GetType(), name, argCount) != null; }

        static void Broadcast(string message, params object[] args)
        {
            foreach (Component c in components.ToList())
                if (c is MonoBehaviour mb && !mb.destroyed && mb.started && mb.isActiveAndEnabled) Send(mb, message, args);
        }

        static void RunStarts()
        {
            List<Component> ready;
            while ((ready = unstarted.Where(c => c.destroyed || ((MonoBehaviour)c).isActiveAndEnabled).ToList()).Count > 0)
                foreach (Component c in ready)
                {
                    unstarted.Remove(c);
                    if (c.destroyed) continue;
                    c.started = true;
                    Send(c, "Start");
                }
        }

        static void Guard(Action a)
        {
            try { a(); }
            catch (Exception e) { Print("[exception] " + e); }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner, routine = routine, name = name };
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        static void Advance(Coroutine co)
        {
            bool more;
            try { more = co.routine.MoveNext(); }
            catch (Exception e)
            {
                Print("[exception] " + e);
                more = false;
            }
            if (!more)
            {
                co.done = true;
                coroutines.Remove(co);
                return;
            }
            object wait = co.routine.Current;
            co.wait = wait;
            co.resumeFrame = Time.frameCount + 1;
            if (wait is WaitForSeconds w) co.resumeTime = Time.time + w.seconds;
            else if (wait is WaitForSecondsRealtime r) r.until = Time.realtimeSinceStartup + r.seconds;
            else if (wait is IEnumerator nested) co.wait = StartCoroutine(co.owner, nested, null);
        }

        static bool Ready(Coroutine co)
        {
            if (Time.frameCount < co.resumeFrame) return false;
            switch (co.wait)
            {
                case WaitForSeconds _: return Time.time >= co.resumeTime;
                case CustomYieldInstruction custom: return !custom.keepWaiting;
                case Coroutine child: return child.done;
                // An AsyncOperation is finished by blocking on its task, for up to 30 seconds,
                // when it is checked, so the coroutine resumes on the next frame; Unity lets the
                // operation run in the background across frames.
                case AsyncOperation op: op.Complete(); return true;
                default: return true;
            }
        }

        static void RunCoroutines()
        {
            foreach (Coroutine co in coroutines.ToList())
                if (!co.done && coroutines.Contains(co) && Ready(co)) Advance(co);
        }

        internal static void StopCoroutines(MonoBehaviour owner, string name)
        {
            foreach (Coroutine co in coroutines.Where(c => ReferenceEquals(c.owner, owner) && (name == null || c.name == name)).ToList())
            {
                co.done = true;
                coroutines.Remove(co);
            }
        }

        internal static void Invoke(MonoBehaviour owner, string name, float time) { invokes.Add((owner, name, Time.time + time)); }

        internal static void CancelInvoke(MonoBehaviour owner, string name)
        {
            invokes.RemoveAll(i => ReferenceEquals(i.owner, owner) && (name == null || i.name == name));
        }

        internal static void RequestScene(int index) { pendingScene = index; }

        internal static void SendToObject(GameObject go, string message)
        {
            bool received = false;
            foreach (Component c in go.components.ToList())
                if (c is MonoBehaviour && HasMethod(c, message, 0)) { received = true; Send(c, message); }
            if (!received) Debug.LogError("AnimationEvent '" + message + "' on '" + go.name + "' has no receiver!");
        }

        // ---- trigger physics -------------------------------------------------------------------------------------
        internal static IEnumerable<Collider> ActiveColliders()
        {
            return components.OfType<Collider>().Where(c => !c.destroyed && c.enabled && c.go.activeInHierarchy && !IsPrefab(c.go));
        }

        /// <summary>
        /// Triggers here come only from overlapping bounds of enabled colliders on active objects,
        /// with no Rigidbody or isTrigger check as in Unity, and only OnTriggerEnter is ever
        /// raised, never OnTriggerStay or OnTriggerExit.
        /// </summary>
        static void Triggers()
        {
            var all = ActiveColliders().ToList();
            var receivers = all.Where(c => c.go.components.Any(m => m is MonoBehaviour && HasMethod(m, "OnTriggerEnter", 1))).ToList();
            var now = new HashSet<(Collider, Collider)>();
            var entered = new List<(Collider, Collider)>();
            foreach (Collider r in receivers)
            {
                Bounds rb = r.bounds;
                foreach (Collider other in all)
                {
                    if (ReferenceEquals(other, r) || !rb.Intersects(other.bounds)) continue;
                    var pair = r.id < other.id ? (r, other) : (other, r);
                    if (now.Add(pair) && !overlaps.Contains(pair)) entered.Add(pair);
                }
            }
            overlaps = now;
            foreach (var (a, b) in entered)
            {
                Touch(a, b);
                Touch(b, a);
            }
        }

        static void Touch(Collider self, Collider other)
        {
            foreach (Component c in self.go.components.ToList())
            {
                if (!self.enabled || !other.enabled || !self.go.activeInHierarchy || !other.go.activeInHierarchy) return;
                // Disabled scripts receive no trigger message here, whereas Unity sends trigger
                // messages to disabled MonoBehaviours as well.
                if (c is MonoBehaviour mb && mb.isActiveAndEnabled) Send(c, "OnTriggerEnter", other);
            }
        }
    }
}

// Stand-in for the Unity player loop: the scene's objects, messages, coroutines, Invoke, destroy,
// Instantiate, the placeholders for unwritten scene objects and prefabs, and the host that runs frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public class YieldInstruction { }

    public class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class WaitForEndOfFrame : YieldInstruction { }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone;
        public float progress;
    }

    public class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string methodName;
        internal bool done;
        // what the routine waits for: null (next frame), a time, the frame's end, a WWW, an operation, a nested routine
        internal object waitFor;
        internal float resumeAt;
        internal int startFrame;

        internal void stop() { done = true; owner.coroutines.Remove(this); }

        internal bool ready(bool endOfFrame)
        {
            if (waitFor is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame) return false;
            if (waitFor == null) return Engine.frameCount > startFrame;
            if (waitFor is WaitForSeconds) return Time.time >= resumeAt;
            if (waitFor is WWW w) return w.isDone;
            if (waitFor is AsyncOperation op) return op.isDone;
            if (waitFor is Coroutine c) return c.done;
            return true;
        }

        // runs the routine up to its next yield
        internal void step()
        {
            bool more;
            try { more = routine.MoveNext(); }
            catch (Exception e) { Debug.LogException(e); more = false; }
            if (!more || done || owner.destroyed) { stop(); return; }
            object cur = routine.Current;
            startFrame = Engine.frameCount;
            if (cur is IEnumerator inner) cur = Engine.startCoroutine(owner, inner, null);
            if (cur is WaitForSeconds ws) resumeAt = Time.time + ws.seconds;
            waitFor = cur is YieldInstruction || cur is WWW ? cur : null;
        }
    }

    public static class Engine
    {
        // the fixed game time of one frame
        public static float frameTime = 1f / 30;
        public static int frameCount;
        // real time paces frames (the start); otherwise frames run back to back (tests)
        public static bool realTime;
        public static bool quit;

        static readonly List<GameObject> roots = new List<GameObject>();
        static readonly List<KeyValuePair<Object, float>> toDestroy = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
        static readonly List<Invocation> invokes = new List<Invocation>();
        static string pendingScene;
        // the components of a scene being built, filled and woken once it is whole
        static List<Component> building;
        static AsyncOperation pendingOp;
        internal static string activeScene = "";

        class Invocation { public MonoBehaviour target; public string method; public float at; }

        // ---- the host ----
        public static void registerScene(string name, Action builder) { sceneBuilders[name] = builder; }

        // clears the scene and time: a fresh player
        public static void reset()
        {
            foreach (GameObject go in roots.ToArray()) destroyNow(go);
            roots.Clear(); toDestroy.Clear(); invokes.Clear();
            pendingScene = null; pendingOp = null; quit = false;
            Time.time = 0; Time.timeScale = 1; Time.deltaTime = 0; frameCount = 0;
            Input.axes.Clear();
            DG.Tweening.DOTween.killAll();
        }

        // runs one frame of game time
        public static void frame()
        {
            frameCount++;
            // Each frame advances game time by the same fixed step times timeScale, whatever real
            // time the frame took. In Unity, deltaTime follows the real length of the frame.
            Time.deltaTime = frameTime * Time.timeScale;
            Time.time += Time.deltaTime;
            List<MonoBehaviour> live = behaviours();
            foreach (MonoBehaviour b in live) if (b.isActiveAndEnabled && !b.started) { b.started = true; send(b, "Start"); }
            // FixedUpdate is sent exactly once per frame, and physics steps by the frame's own
            // delta. Unity runs FixedUpdate zero or more times per frame at its fixed timestep.
            foreach (MonoBehaviour b in live) if (b.isActiveAndEnabled && b.started) send(b, "FixedUpdate");
            Physics2D.step(Time.deltaTime);
            // This frame sends no LateUpdate after the Updates, while Unity calls LateUpdate every
            // frame after all Update calls.
            foreach (MonoBehaviour b in live) if (b.isActiveAndEnabled && b.started) send(b, "Update");
            runInvokes();
            runCoroutines(live, false);
            DG.Tweening.DOTween.update(Time.deltaTime);
            runCoroutines(live, true);
            runDestroys();
            if (pendingScene != null) loadNow();
            awaitRequests();
        }

        public static void frames(int n) { for (int i = 0; i < n && !quit; i++) frame(); }

        // runs frames until the condition holds; false when maxFrames pass first
        public static bool runUntil(Func<bool> done, int maxFrames)
        {
            for (int i = 0; i < maxFrames && !quit; i++) { if (done()) return true; frame(); }
            return done();
        }

        // runs frames paced in real time until the game quits or the time passes
        public static void runRealTime(float seconds)
        {
            realTime = true;
            DateTime end = DateTime.Now.AddSeconds(seconds);
            while (!quit && DateTime.Now < end)
            {
                DateTime next = DateTime.Now.AddSeconds(frameTime);
                frame();
                TimeSpan wait = next - DateTime.Now;
                if (wait > TimeSpan.Zero) Thread.Sleep(wait);
            }
        }

        // ---- scenes ----
        internal static void addRoot(GameObject go) { if (!roots.Contains(go)) { roots.Add(go); go.scene = activeScene; } }
        internal static void removeRoot(GameObject go) { roots.Remove(go); }

        public static IEnumerable<GameObject> sceneObjects() { return allObjects(); }
        internal static IEnumerable<GameObject> allObjects()
        {
            foreach (GameObject r in roots.ToArray())
                foreach (GameObject g in subtree(r)) yield return g;
        }
        static IEnumerable<GameObject> subtree(GameObject go)
        {
            yield return go;
            foreach (Transform c in go.transform.children.ToArray())
                foreach (GameObject g in subtree(c.gameObject)) yield return g;
        }
        public static string pathOf(GameObject go)
        {
            return go.transform.parent == null ? go.name : pathOf(go.transform.parent.gameObject) + "/" + go.name;
        }

        internal static void loadScene(string name, AsyncOperation op)
        {
            if (!sceneBuilders.ContainsKey(name)) { Debug.LogError("Scene '" + name + "' is not registered"); return; }
            pendingScene = name;
            pendingOp = op;
        }

        static void loadNow()
        {
            string name = pendingScene;
            AsyncOperation op = pendingOp;
            pendingScene = null; pendingOp = null;
            foreach (GameObject go in roots.ToArray()) destroyNow(go);
            activeScene = name;
            Debug.Log("Loaded scene " + name);
            // as a scene file loads: every object and reference first, then placeholders, then Awake
            building = new List<Component>();
            sceneBuilders[name]();
            List<Component> built = building;
            building = null;
            foreach (Component c in built) fill(c);
            foreach (Component c in built)
                if (c is MonoBehaviour mb && !mb.awoken && !mb.destroyed && mb.go.activeInHierarchy) wake(mb);
            if (op != null) { op.progress = 1; op.isDone = true; }
        }

        internal static bool unloadScene(string name)
        {
            bool any = false;
            foreach (GameObject go in roots.ToArray()) if (go.scene == name) { destroyNow(go); any = true; }
            return any;
        }

        // ---- messages ----
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        internal static MethodInfo findMethod(Type t, string name)
        {
            string key = t.FullName + ":" + name;
            if (!methods.TryGetValue(key, out MethodInfo m))
            {
                for (Type x = t; x != null && m == null; x = x.BaseType)
                    m = x.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(mi => mi.Name == name);
                methods[key] = m;
            }
            return m;
        }

        internal static void send(Component c, string message, params object[] args)
        {
            MethodInfo m = findMethod(c.GetType(), message);
            if (m == null) return;
            try { m.Invoke(c, m.GetParameters().Length == 0 ? null : args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }

        internal static List<MonoBehaviour> behaviours()
        {
            List<MonoBehaviour> r = new List<MonoBehaviour>();
            foreach (GameObject go in allObjects()) r.AddRange(go.components.OfType<MonoBehaviour>());
            return r;
        }

        // the behaviours under go that are active and enabled now
        internal static List<Behaviour> liveBehaviours(GameObject go)
        {
            return subtree(go).SelectMany(g => g.components.OfType<Behaviour>()).Where(b => b.isActiveAndEnabled).ToList();
        }

        static void wake(MonoBehaviour mb)
        {
            mb.awoken = true;
            send(mb, "Awake");
            if (mb.isActiveAndEnabled && !mb.destroyed) send(mb, "OnEnable");
        }

        internal static void enable(Behaviour b)
        {
            if (b.go.asset || building != null) return;
            if (b is MonoBehaviour mb && !mb.awoken) { mb.awoken = true; send(mb, "Awake"); }
            if (b.isActiveAndEnabled) send(b, "OnEnable");
        }

        internal static void disable(Behaviour b)
        {
            if (b.go.asset || building != null) return;
            send(b, "OnDisable");
            // deactivating the object stops its coroutines
            if (b is MonoBehaviour mb && !b.go.activeInHierarchy) mb.StopAllCoroutines();
        }

        internal static Component addComponent(GameObject go, Type t)
        {
            Component c = (Component)Activator.CreateInstance(t);
            c.gameObject = go;
            go.components.Add(c);
            foreach (RequireComponent rc in t.GetCustomAttributes<RequireComponent>(true))
                if (go.GetComponent(rc.type) == null) addComponent(go, rc.type);
            if (building != null && !go.asset) { building.Add(c); return c; }
            fill(c);
            // Awake waits until the object is first active, as in Unity
            if (c is MonoBehaviour mb && !go.asset && go.activeInHierarchy) wake(mb);
            return c;
        }

        // ---- coroutines and Invoke ----
        internal static Coroutine startCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
        {
            if (routine == null) return null;
            if (!owner.go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine { owner = owner, routine = routine, methodName = name };
            owner.coroutines.Add(c);
            c.step();
            return c;
        }

        static void runCoroutines(List<MonoBehaviour> live, bool endOfFrame)
        {
            foreach (MonoBehaviour b in live)
                foreach (Coroutine c in b.coroutines.ToArray())
                    if (!c.done && !b.destroyed && c.ready(endOfFrame)) c.step();
        }

        // requests sent in a frame are awaited (up to ten seconds each) at its end when frames run
        // back to back, so tests count frames, not seconds
        internal static readonly List<WWW> requests = new List<WWW>();
        static void awaitRequests()
        {
            foreach (WWW w in requests.ToArray()) if (!realTime) w.wait(10000);
            requests.RemoveAll(w => w.isDone);
        }

        internal static void invoke(MonoBehaviour b, string method, float delay)
        {
            invokes.Add(new Invocation { target = b, method = method, at = Time.time + delay });
        }
        static void cancelInvoke(MonoBehaviour b)
        {
            invokes.RemoveAll(i => i.target == b);
        }
        internal static void cancelInvoke(MonoBehaviour b, string method)
        {
            invokes.RemoveAll(i => i.target == b && i.method == method);
        }
        static void runInvokes()
        {
            foreach (Invocation i in invokes.ToArray())
            {
                if (i.at > Time.time) continue;
                invokes.Remove(i);
                // If the behaviour has no method of that name, send returns without a word, so a
                // misspelt Invoke fails silently here. Unity logs an error when an invoked method
                // cannot be called.
                if (!i.target.destroyed) send(i.target, i.method);
            }
        }

        // ---- destroy ----
        internal static void destroy(Object o, float delay)
        {
            if (ReferenceEquals(o, null) || o.destroyed) return;
            toDestroy.Add(new KeyValuePair<Object, float>(o, Time.time + delay));
        }

        static void runDestroys()
        {
            foreach (var p in toDestroy.ToArray())
            {
                if (p.Value > Time.time) continue;
                toDestroy.Remove(p);
                if (!p.Key.destroyed) destroyNow(p.Key);
            }
        }

        internal static void destroyNow(Object o)
        {
            if (o is Component c)
            {
                if (c is Behaviour b && b.isActiveAndEnabled) disable(b);
                if (c is MonoBehaviour mb) { mb.StopAllCoroutines(); cancelInvoke(mb); send(mb, "OnDestroy"); }
                c.go.components.Remove(c);
                c.destroyed = true;
                return;
            }
            if (!(o is GameObject go)) { o.destroyed = true; return; }
            if (go.activeInHierarchy && !go.asset) foreach (Behaviour b in liveBehaviours(go)) disable(b);
            foreach (GameObject g in subtree(go).ToList())
            {
                foreach (Component comp in g.components.ToArray())
                {
                    if (comp is MonoBehaviour mb) { mb.StopAllCoroutines(); cancelInvoke(mb); if (!go.asset) send(mb, "OnDestroy"); }
                    comp.destroyed = true;
                }
                g.destroyed = true;
            }
            if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
            roots.Remove(go);
        }

        // ---- Instantiate: a deep copy whose inner references point at the copies ----
        internal static Object instantiate(Object original, Transform parent)
        {
            if (original is Component oc) return ((GameObject)instantiate(oc.gameObject, parent)).GetComponent(oc.GetType());
            // Anything that is neither a GameObject nor a component comes back as the very same
            // object. Unity's Instantiate returns a clone for other objects too, such as a
            // ScriptableObject.
            if (!(original is GameObject src)) return original;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject copy = copyTree(src, map, false);
            copy.name = src.name + "(Clone)";
            foreach (var p in map.ToList())
                if (p.Key is Component from) copyFields(from, (Component)p.Value, map);
            copy.transform.localPosition = src.transform.localPosition;
            if (parent != null) copy.transform.SetParent(parent, false);
            // the copy is in the scene now: wake its behaviours
            foreach (GameObject g in subtree(copy).ToList())
                foreach (MonoBehaviour mb in g.components.OfType<MonoBehaviour>().ToList())
                    if (g.activeInHierarchy) wake(mb);
            return copy;
        }

        static GameObject copyTree(GameObject src, Dictionary<Object, Object> map, bool child)
        {
            GameObject go = new GameObject(src.name, child) { tag = src.tag, active = src.active, placeholder = src.placeholder };
            map[src] = go;
            map[src.transform] = go.transform;
            foreach (Component c in src.components.Skip(1))
            {
                Component n = (Component)Activator.CreateInstance(c.GetType());
                n.gameObject = go;
                go.components.Add(n);
                map[c] = n;
            }
            foreach (Transform t in src.transform.children)
            {
                GameObject cg = copyTree(t.gameObject, map, true);
                cg.asset = false;
                cg.transform.parentTf = go.transform;
                go.transform.children.Add(cg.transform);
            }
            return go;
        }

        static void copyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            if (from is Behaviour fb) ((Behaviour)to).isEnabled = fb.isEnabled;
            for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.Name == "children" || f.Name == "parentTf") continue;
                    bool serialized = f.IsPublic || f.IsDefined(typeof(SerializeField)) || t.Assembly == typeof(Engine).Assembly;
                    if (!serialized || f.Attributes.HasFlag(FieldAttributes.NotSerialized) || f.IsInitOnly) continue;
                    object v = f.GetValue(from);
                    f.SetValue(to, remap(v, f.FieldType, map));
                }
        }

        /// <summary>
        /// A UnityEvent field comes back as a new empty event, so any persistent listeners are
        /// dropped as well, which Unity's Instantiate keeps. Any other value that is not an engine
        /// Object, an array or a List, such as an instance of a serializable class, is shared with
        /// the original instead of being copied by value as Unity does.
        /// </summary>
        static object remap(object v, Type type, Dictionary<Object, Object> map)
        {
            if (v is Object o) return map.TryGetValue(o, out Object n) ? n : o;
            // a copy's event has its own listeners: those added in code aren't copied, as in Unity
            for (Type t = v?.GetType(); t != null; t = t.BaseType)
                if (t == typeof(Events.UnityEvent) || t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Events.UnityEvent<>)) return Activator.CreateInstance(v.GetType());
            if (v is Array a)
            {
                Array r = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) r.SetValue(remap(a.GetValue(i), null, map), i);
                return r;
            }
            if (v is IList l && v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>))
            {
                IList r = (IList)Activator.CreateInstance(v.GetType());
                foreach (object x in l) r.Add(remap(x, null, map));
                return r;
            }
            return v;
        }

        // ---- placeholders for the scene objects and prefabs that aren't written ----
        // an object of a scene file or prefab that isn't written (the scene builders make them too):
        // it makes the children and components that the code asks of it
        public static GameObject placeholderChild(Transform parent, string name)
        {
            GameObject go = new GameObject(name, parent.gameObject.asset) { placeholder = true };
            go.transform.SetParent(parent, false);
            return go;
        }

        static bool inspectorVisible(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.Attributes.HasFlag(FieldAttributes.NotSerialized) || f.IsDefined(typeof(HideInInspector))) return false;
            return f.IsPublic || f.IsDefined(typeof(SerializeField));
        }

        // each null inspector reference gets a blank placeholder
        internal static void fill(Component c)
        {
            // Unity leaves an unassigned inspector reference null. Here each such field of a game
            // component gets a placeholder, a null or empty object array gets ten placeholder
            // slots, and a null List of objects gets ten placeholders.
            if (c.GetType().Assembly == typeof(Engine).Assembly) return;
            for (Type t = c.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!inspectorVisible(f)) continue;
                    Type ft = f.FieldType;
                    object v = f.GetValue(c);
                    if (typeof(Object).IsAssignableFrom(ft))
                    {
                        if ((Object)v == null) f.SetValue(c, placeholderFor(ft, f.Name, c, true));
                    }
                    else if (ft.IsArray && typeof(Object).IsAssignableFrom(ft.GetElementType()))
                    {
                        Array a = (Array)v;
                        if (a == null || a.Length == 0) a = Array.CreateInstance(ft.GetElementType(), 10);
                        for (int i = 0; i < a.Length; i++)
                            if ((Object)a.GetValue(i) == null) a.SetValue(placeholderFor(ft.GetElementType(), f.Name + i, c, false), i);
                        f.SetValue(c, a);
                    }
                    // a list that the code makes itself (new List<>() beside it) is the code's to fill
                    else if (v == null && ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>) && typeof(Object).IsAssignableFrom(ft.GetGenericArguments()[0]))
                    {
                        Type et = ft.GetGenericArguments()[0];
                        IList l = (IList)Activator.CreateInstance(ft);
                        for (int i = 0; i < 10; i++) l.Add(null);
                        for (int i = 0; i < l.Count; i++) if ((Object)l[i] == null) l[i] = placeholderFor(et, f.Name + i, c, false);
                        f.SetValue(c, l);
                    }
                }
        }

        static Object placeholderFor(Type t, string name, Component owner, bool shared)
        {
            if (t == typeof(GameObject)) return inactiveChild(owner, name);
            if (typeof(Component).IsAssignableFrom(t))
            {
                if (t.IsAbstract) return null;
                // the scene's own object of a game type is shared (every UM is the one UIUtilManager); slots of a list are not
                if (shared && t.Assembly != typeof(Engine).Assembly && !owner.go.asset)
                    foreach (GameObject go in allObjects())
                        foreach (Component c in go.components)
                            if (t.IsInstanceOfType(c) && !partOf(c, owner)) return c;
                // a game component waits inactive to be opened; a part of the engine's (a Text, a Button) shows with its owner
                GameObject holder = inactiveChild(owner, name);
                if (t.Assembly == typeof(Engine).Assembly) holder.active = true;
                return holder.GetComponent(t);
            }
            return Resources.blank(t, name);
        }

        // a placeholder made for the owner's own fields is its part, not the scene's to share
        static bool partOf(Component c, Component owner)
        {
            if (!c.go.placeholder) return false;
            for (Transform t = c.transform.parent; t != null; t = t.parent) if (t == owner.transform) return true;
            return false;
        }

        static GameObject inactiveChild(Component owner, string name)
        {
            GameObject go = new GameObject(name, owner.go.asset) { placeholder = true, active = false };
            go.transform.SetParent(owner.transform, false);
            return go;
        }

        // a prefab placeholder: an asset object holding the components that its settings name
        internal static GameObject prefab(string name, System.Text.Json.JsonElement? settings)
        {
            GameObject go = new GameObject(name, true) { placeholder = true };
            if (settings != null) apply(go, settings.Value);
            return go;
        }

        static readonly System.Text.Json.JsonSerializerOptions jsonFields = new System.Text.Json.JsonSerializerOptions
            { IncludeFields = true, Converters = { new System.Text.Json.Serialization.JsonStringEnumConverter() } };

        // "Type" or "child/path/Type" (a component, or GameObject for tag/active) -> field values
        static void apply(GameObject go, System.Text.Json.JsonElement settings)
        {
            foreach (var comp in settings.EnumerateObject())
            {
                int slash = comp.Name.LastIndexOf('/');
                GameObject holder = slash < 0 ? go : go.transform.Find(comp.Name.Substring(0, slash)).gameObject;
                string typeName = comp.Name.Substring(slash + 1);
                Type t = typeName == "GameObject" ? typeof(GameObject) : findType(typeName);
                if (t == null) { Debug.LogError("Prefab " + go.name + ": no component type " + typeName); continue; }
                object c = t == typeof(GameObject) ? holder : holder.GetComponent(t);
                foreach (var f in comp.Value.EnumerateObject())
                {
                    FieldInfo fi = t.GetField(f.Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                    if (fi != null) fi.SetValue(c, settingValue(f.Value, fi.FieldType, fi.GetValue(c)));
                }
            }
        }

        // an engine object is a Resources path (another prefab) or the settings of its placeholder
        static object settingValue(System.Text.Json.JsonElement v, Type t, object current)
        {
            if (typeof(Object).IsAssignableFrom(t))
            {
                if (v.ValueKind == System.Text.Json.JsonValueKind.String) return Resources.Load(v.GetString(), t);
                apply(current is Component c ? c.gameObject : (GameObject)current, v);
                return current;
            }
            if (t.IsArray && typeof(Object).IsAssignableFrom(t.GetElementType()))
            {
                Array cur = (Array)current, a = Array.CreateInstance(t.GetElementType(), v.GetArrayLength());
                for (int i = 0; i < a.Length; i++) a.SetValue(settingValue(v[i], t.GetElementType(), cur != null && i < cur.Length ? cur.GetValue(i) : null), i);
                return a;
            }
            return System.Text.Json.JsonSerializer.Deserialize(v.GetRawText(), t, jsonFields);
        }

        internal static Type findType(string name)
        {
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type t = a.GetType(name) ?? a.GetType("UnityEngine." + name) ?? a.GetType("UnityEngine.UI." + name);
                if (t != null && typeof(Component).IsAssignableFrom(t)) return t;
            }
            return null;
        }
    }
}

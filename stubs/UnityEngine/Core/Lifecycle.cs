// Stand-in for the Unity engine, written for this project: the frame loop, script lifecycle, coroutines, invokes, messages and destruction.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class YieldInstruction { }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction { internal float m_Seconds; public WaitForSeconds(float seconds) { m_Seconds = seconds; } }
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }
    public sealed class WaitUntil : CustomYieldInstruction { readonly Func<bool> m_p; public WaitUntil(Func<bool> predicate) { m_p = predicate; } public override bool keepWaiting => !m_p(); }
    public sealed class WaitWhile : CustomYieldInstruction { readonly Func<bool> m_p; public WaitWhile(Func<bool> predicate) { m_p = predicate; } public override bool keepWaiting => m_p(); }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_owner;
        internal IEnumerator m_root;
        internal string m_method;
        internal readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
        internal object m_wait;
        internal int m_waitFrame;
        internal double m_resumeTime;
        internal bool m_done;
    }

    public class AsyncOperation : YieldInstruction
    {
        internal bool m_done;
        public bool isDone => m_done;
        /// <summary>
        /// Progress in this stub is only ever 0 or 1, unlike Unity, whose operations report values
        /// in between while they load.
        /// </summary>
        public float progress => m_done ? 1f : 0f;
        internal void Complete() { m_done = true; }
    }

    internal sealed class InvokeEntry { public MonoBehaviour target; public string method; public double time; public float repeat; }

    internal static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        internal static readonly List<(Object obj, double time)> destroys = new List<(Object, double)>();
        internal static readonly List<(int frame, Action action)> nextFrame = new List<(int, Action)>();
        internal static int frame;
        static readonly Dictionary<(Type, string), MethodInfo> s_methods = new Dictionary<(Type, string), MethodInfo>();
        const BindingFlags Declared = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        internal static void Register(GameObject go) => objects.Add(go);
        internal static bool IsAsset(GameObject go) => go.transform.root.m_go.m_isAsset;
        internal static IEnumerable<GameObject> SceneObjects() => objects.Where(g => !g.m_destroyed && !IsAsset(g)).ToList();
        internal static IEnumerable<GameObject> Roots() => objects.Where(g => !g.m_destroyed && g.transform.m_parent == null && !g.m_isAsset).ToList();
        internal static bool IsScreenCanvas(GameObject go) => go.GetComponent<Canvas>() is Canvas c && c != null;
        internal static bool IsEngineType(Type t) => t.Assembly == typeof(Engine).Assembly;

        internal static IEnumerable<GameObject> Subtree(GameObject go)
        {
            yield return go;
            foreach (var c in go.transform.m_children.ToArray()) foreach (var g in Subtree(c.m_go)) yield return g;
        }
        internal static IEnumerable<Component> InChildren(GameObject go, Type type, bool includeInactive)
        {
            foreach (var g in Subtree(go).ToList())
                if (includeInactive || g.activeInHierarchy)
                    foreach (var c in g.m_components.ToArray()) if (type.IsInstanceOfType(c)) yield return c;
        }
        internal static IEnumerable<Object> FindObjects(Type type, bool includeInactive)
        {
            foreach (var g in SceneObjects())
            {
                if (!includeInactive && !g.activeInHierarchy) continue;
                if (type.IsInstanceOfType(g)) yield return g;
                foreach (var c in g.m_components) if (type.IsInstanceOfType(c) && !c.m_destroyed) yield return c;
            }
        }
        internal static GameObject FindGameObject(string name)
        {
            if (name == null) return null;
            if (!name.Contains('/')) return SceneObjects().FirstOrDefault(g => g.activeInHierarchy && g.name == name);
            bool rooted = name.StartsWith("/");
            var parts = name.Split('/', StringSplitOptions.RemoveEmptyEntries);
            foreach (var g in SceneObjects())
            {
                if (!g.activeInHierarchy || parts.Length == 0) continue;
                var t = g.transform; bool ok = true;
                for (int i = parts.Length - 1; i >= 0; i--)
                {
                    if (t == null || t.name != parts[i]) { ok = false; break; }
                    if (i > 0) t = t.m_parent;
                }
                if (ok && (!rooted || t.m_parent == null)) return g;
            }
            return null;
        }

        // ---- components and waking
        internal static Component CreateComponent(GameObject go, Type type)
        {
            if (type.IsAbstract || !typeof(Component).IsAssignableFrom(type)) throw new ArgumentException("AddComponent asking for invalid type " + type);
            var c = (Component)RuntimeHelpers.GetUninitializedObject(type);
            c.m_go = go;
            var ctor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            try { ctor?.Invoke(c, null); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            c.m_go = go;
            go.m_components.Add(c);
            if (c is MonoBehaviour mb) behaviours.Add(mb);
            if (!IsEngineType(type)) Serializer.InitFields(c, 0);
            return c;
        }
        internal static RectTransform MakeRectTransform(GameObject go)
        {
            var old = go.m_transform;
            var rt = (RectTransform)CreateComponent(go, typeof(RectTransform));
            go.m_components.Remove(rt);
            go.m_components[go.m_components.IndexOf(old)] = rt;
            rt.m_parent = old.m_parent;
            if (old.m_parent != null) old.m_parent.m_children[old.m_parent.m_children.IndexOf(old)] = rt;
            rt.m_children.AddRange(old.m_children);
            foreach (var ch in rt.m_children) ch.m_parent = rt;
            rt.m_localRotation = old.m_localRotation; rt.m_localScale = old.m_localScale;
            rt.SetLocalPosition(old.m_localPosition);
            old.m_destroyed = true;
            go.m_transform = rt;
            return rt;
        }
        internal static void Wake(Component c)
        {
            if (!(c is MonoBehaviour b) || b.m_awoken || !Object.Alive(b)) return;
            b.m_awoken = true;
            Call(b, "Awake");
            if (b.m_enabled && Object.Alive(b) && b.m_go.activeInHierarchy && !b.m_onEnabled) CallOnEnable(b);
        }
        internal static void CallOnEnable(Behaviour b) { if (b.m_onEnabled || !(b is MonoBehaviour)) return; b.m_onEnabled = true; Call(b, "OnEnable"); }
        internal static void CallOnDisable(Behaviour b) { if (!b.m_onEnabled) return; b.m_onEnabled = false; Call(b, "OnDisable"); }
        internal static void Activate(GameObject go)
        {
            foreach (var g in Subtree(go).ToList())
            {
                if (!g.activeInHierarchy) continue;
                foreach (var c in g.m_components.ToArray())
                {
                    if (!(c is MonoBehaviour b) || !Object.Alive(b) || !g.activeInHierarchy) continue;
                    if (!b.m_awoken) Wake(b);
                    else if (b.m_enabled) CallOnEnable(b);
                }
            }
        }
        internal static void Deactivate(GameObject go, bool stopCoroutines)
        {
            foreach (var g in Subtree(go).ToList())
                foreach (var c in g.m_components.ToArray())
                    if (c is MonoBehaviour b)
                    {
                        CallOnDisable(b);
                        if (stopCoroutines && !g.activeInHierarchy) StopCoroutines(b, x => true);
                    }
        }

        // ---- reflection calls
        internal static MethodInfo FindMethod(Type t, string name, bool oneArg = false)
        {
            var key = (t, oneArg ? name + "/1" : name);
            if (s_methods.TryGetValue(key, out var m)) return m;
            for (var k = t; k != null && k != typeof(object) && m == null; k = k.BaseType)
                m = k.GetMethods(Declared).FirstOrDefault(x => x.Name == name && x.GetParameters().Length == (oneArg ? 1 : 0) && !x.IsGenericMethodDefinition);
            return s_methods[key] = m;
        }
        internal static void Call(object target, string name)
        {
            var m = FindMethod(target.GetType(), name);
            if (m != null) Invoke(target, m, null);
        }
        internal static object Invoke(object target, MethodInfo m, object[] args)
        {
            try
            {
                var r = m.Invoke(target, args);
                if (r is IEnumerator e && target is MonoBehaviour mb) StartCoroutine(mb, e, null);
                return r;
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            catch (ArgumentException e) { Debug.LogException(e); }
            return null;
        }
        internal static void SendMessage(GameObject go, string name, object value, bool hasValue, SendMessageOptions options)
        {
            if (!Object.Alive(go) || !go.activeInHierarchy) return;
            int receivers = 0;
            foreach (var c in go.m_components.ToArray())
            {
                if (!(c is MonoBehaviour) || !Object.Alive(c)) continue;
                var m1 = FindMethod(c.GetType(), name, true);
                var m0 = FindMethod(c.GetType(), name, false);
                if (hasValue && m1 != null && Accepts(m1.GetParameters()[0].ParameterType, ref value)) { receivers++; Invoke(c, m1, new[] { value }); }
                else if (m0 != null) { receivers++; Invoke(c, m0, null); }
                else if (m1 != null)
                {
                    receivers++;
                    Debug.LogError("Failed to call function " + name + " of class " + c.GetType().Name + "\nCalling function " + name + (hasValue ? " with a parameter of the wrong type" : " with no parameters but the function requires 1."));
                }
            }
            if (receivers == 0 && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + name + " has no receiver!");
        }
        static bool Accepts(Type p, ref object value)
        {
            if (value == null) return !p.IsValueType;
            if (p.IsInstanceOfType(value)) return true;
            if (value is IConvertible && (p.IsPrimitive || p == typeof(string) || p.IsEnum))
            {
                try { value = p.IsEnum ? Enum.ToObject(p, value) : Convert.ChangeType(value, p, System.Globalization.CultureInfo.InvariantCulture); return true; } catch { }
            }
            return false;
        }

        // ---- coroutines
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string method)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (!Object.Alive(owner)) return null;
            if (!owner.m_go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { m_owner = owner, m_root = routine, m_method = method };
            c.m_stack.Push(routine);
            coroutines.Add(c);
            Step(c);
            return c;
        }
        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (var c in coroutines.ToArray()) if (c.m_owner == (object)owner && which(c)) { c.m_done = true; coroutines.Remove(c); }
        }
        static void Step(Coroutine c)
        {
            while (!c.m_done)
            {
                if (!Object.Alive(c.m_owner) || !c.m_owner.m_go.activeInHierarchy) { c.m_done = true; coroutines.Remove(c); return; }
                var top = c.m_stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); c.m_done = true; coroutines.Remove(c); return; }
                if (c.m_done) return;
                if (!moved)
                {
                    c.m_stack.Pop();
                    if (c.m_stack.Count == 0) { Finish(c); return; }
                    continue;
                }
                var y = top.Current;
                if (y is IEnumerator nested && !(y is CustomYieldInstruction)) { c.m_stack.Push(nested); continue; }
                if (y is Coroutine other && other.m_done) continue;
                c.m_wait = y; c.m_waitFrame = frame;
                if (y is WaitForSeconds ws) c.m_resumeTime = Time.timeAsDouble + ws.m_Seconds;
                return;
            }
        }
        static void Finish(Coroutine c)
        {
            c.m_done = true; coroutines.Remove(c);
            foreach (var w in coroutines.ToArray()) if (w.m_wait == c && !w.m_done) { w.m_wait = null; Step(w); }
        }
        static bool Ready(Coroutine c, bool endOfFrame)
        {
            switch (c.m_wait)
            {
                case WaitForEndOfFrame _: return endOfFrame;
                case WaitForSeconds _: return !endOfFrame && frame > c.m_waitFrame && Time.timeAsDouble >= c.m_resumeTime - 1e-9;
                case WWW w: return !endOfFrame && frame > c.m_waitFrame && w.isDone;
                case AsyncOperation a: return !endOfFrame && a.isDone;
                case CustomYieldInstruction y: return !endOfFrame && !y.keepWaiting;
                case Coroutine o: return !endOfFrame && o.m_done;
                default: return !endOfFrame && frame > c.m_waitFrame;
            }
        }
        static void RunCoroutines(bool endOfFrame)
        {
            foreach (var c in coroutines.ToArray())
                if (!c.m_done && Ready(c, endOfFrame)) { c.m_wait = null; Step(c); }
        }

        // ---- invokes
        internal static void AddInvoke(MonoBehaviour mb, string method, float time, float repeat)
        {
            if (repeat == 0) { Debug.LogError("Invoke repeat rate has to be larger than 0.00001F)"); return; }
            invokes.Add(new InvokeEntry { target = mb, method = method, time = Time.timeAsDouble + Math.Max(0, time), repeat = repeat });
        }
        internal static void CancelInvoke(MonoBehaviour mb, string method) => invokes.RemoveAll(i => i.target == (object)mb && (method == null || i.method == method));
        static void RunInvokes()
        {
            foreach (var i in invokes.OrderBy(x => x.time).ToArray())
            {
                if (!invokes.Contains(i)) continue;
                if (!Object.Alive(i.target)) { invokes.Remove(i); continue; }
                if (Time.timeAsDouble < i.time - 1e-9) continue;
                if (i.repeat > 0) i.time += i.repeat; else invokes.Remove(i);
                var m = FindMethod(i.target.GetType(), i.method);
                if (m == null) Debug.LogError("Trying to Invoke method: " + i.target.GetType().Name + "." + i.method + " couldn't be called.");
                else Invoke(i.target, m, null);
            }
        }

        // ---- destruction
        internal static void ScheduleDestroy(Object obj, float t) => destroys.Add((obj, Time.timeAsDouble + Math.Max(0, t)));
        internal static void DestroyNow(Object obj, bool immediate)
        {
            if (!Object.Alive(obj)) return;
            if (obj is GameObject go)
            {
                var all = Subtree(go).ToList();
                if (go.activeInHierarchy) foreach (var g in all) foreach (var c in g.m_components.ToArray()) if (c is MonoBehaviour b) CallOnDisable(b);
                foreach (var g in all) foreach (var c in g.m_components.ToArray()) if (c is MonoBehaviour b && b.m_awoken && !b.m_destroyed) Call(b, "OnDestroy");
                if (go.transform.m_parent != null) go.transform.m_parent.m_children.Remove(go.transform);
                foreach (var g in all) Forget(g);
            }
            else if (obj is Transform) Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            else if (obj is Component comp)
            {
                if (comp is MonoBehaviour b) { CallOnDisable(b); if (b.m_awoken) Call(b, "OnDestroy"); }
                ForgetComponent(comp);
                comp.m_go.m_components.Remove(comp);
            }
            else obj.m_destroyed = true;
        }
        internal static void Forget(GameObject g)
        {
            foreach (var c in g.m_components.ToArray()) ForgetComponent(c);
            g.m_destroyed = true;
            objects.Remove(g);
        }
        static void ForgetComponent(Component c)
        {
            c.m_destroyed = true;
            if (c is MonoBehaviour b) { behaviours.Remove(b); StopCoroutines(b, x => true); CancelInvoke(b, null); }
        }

        // ---- the frame
        static bool Eligible(MonoBehaviour b) => !b.m_destroyed && b.m_enabled && b.m_awoken && b.m_go.activeInHierarchy;
        internal static void RunFrame()
        {
            WWW.WaitAll();
            frame++;
            Time.Advance();
            Input.BeginFrame();
            foreach (var b in behaviours.ToArray()) if (!b.m_started && Eligible(b)) { b.m_started = true; Call(b, "Start"); }
            foreach (var b in behaviours.ToArray()) if (b.m_started && Eligible(b)) Call(b, "Update");
            foreach (var a in nextFrame.Where(x => x.frame < frame).ToList()) { nextFrame.Remove(a); a.action(); }
            RunInvokes();
            RunCoroutines(false);
            foreach (var b in behaviours.ToArray()) if (b.m_started && Eligible(b)) Call(b, "LateUpdate");
            Camera.EndOfFrame();
            RunCoroutines(true);
            foreach (var d in destroys.Where(d => d.time <= Time.timeAsDouble + 1e-9).ToList()) { destroys.Remove(d); DestroyNow(d.obj, false); }
            SceneManagement.SceneManager.ProcessPending();
            Input.EndFrame();
        }
        internal static void Reset()
        {
            foreach (var g in objects.ToArray()) Forget(g);
            lock (WWW.s_pending) WWW.s_pending.Clear();
            objects.Clear(); behaviours.Clear(); coroutines.Clear(); invokes.Clear(); destroys.Clear(); nextFrame.Clear();
            frame = 0;
        }
    }

    // Unity's serialization rules, for the fields of new components and for Instantiate.
    internal static class Serializer
    {
        const BindingFlags Declared = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        internal static IEnumerable<FieldInfo> Fields(Type t)
        {
            for (var k = t; k != null && k != typeof(object) && k != typeof(MonoBehaviour) && k != typeof(Behaviour) && k != typeof(Component) && k != typeof(Object); k = k.BaseType)
                foreach (var f in k.GetFields(Declared)) yield return f;
        }
        internal static bool IsSerialized(FieldInfo f) =>
            !f.IsStatic && !f.IsInitOnly && !f.IsLiteral && !f.IsDefined(typeof(NonSerializedAttribute), false) &&
            (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && IsSerializableType(f.FieldType, false);
        internal static bool IsSerializableType(Type t, bool inCollection)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return !inCollection && t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType(), true);
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return !inCollection && IsSerializableType(t.GetGenericArguments()[0], true);
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract || t.IsPointer) return false;
            if (Engine.IsEngineType(t) && t.IsValueType) return true;
            return t.IsDefined(typeof(SerializableAttribute), false) && !(t.Namespace ?? "").StartsWith("System");
        }
        static bool IsPlainClass(Type t) => t.IsClass && !t.IsArray && t != typeof(string) && !typeof(Object).IsAssignableFrom(t) && IsSerializableType(t, false) && !(t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>));

        internal static object New(Type t)
        {
            var ctor = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            return ctor != null ? ctor.Invoke(null) : RuntimeHelpers.GetUninitializedObject(t);
        }
        internal static void InitFields(object target, int depth)
        {
            if (depth > 7) return;
            foreach (var f in Fields(target.GetType()))
            {
                if (!IsSerialized(f)) continue;
                var v = f.GetValue(target);
                var t = f.FieldType;
                if (v == null)
                {
                    if (t.IsArray) f.SetValue(target, Array.CreateInstance(t.GetElementType(), 0));
                    else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(target, Activator.CreateInstance(t));
                    else if (IsPlainClass(t)) { try { v = New(t); f.SetValue(target, v); } catch (Exception) { } }
                }
                if (v != null && IsPlainClass(t) && !(v is Events.UnityEventBase)) InitFields(v, depth + 1);
            }
        }

        internal static object CopyValue(object v, Dictionary<Object, Object> map, bool engine, int depth)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var r) ? r : o;
                case string _: return v;
                case Delegate _: return v;
                case Events.UnityEventBase e:
                    // Listeners on objects of the cloned tree stand for the editor's persistent calls: they follow the clones.
                    var copy = (Events.UnityEventBase)Activator.CreateInstance(e.GetType());
                    foreach (var call in e.Calls)
                        if (call.Target is Object target && map.TryGetValue(target, out var clone)) copy.Add(Delegate.CreateDelegate(call.GetType(), clone, call.Method));
                    return copy;
            }
            var t = v.GetType();
            if (t.IsValueType || depth > 10) return v;
            if (v is Array a)
            {
                var n = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) n.SetValue(CopyValue(a.GetValue(i), map, engine, depth + 1), i);
                return n;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var l = (IList)Activator.CreateInstance(t);
                foreach (var x in (IList)v) l.Add(CopyValue(x, map, engine, depth + 1));
                return l;
            }
            if (v is IDictionary d && engine)
            {
                var nd = (IDictionary)Activator.CreateInstance(t);
                foreach (DictionaryEntry e in d) nd[e.Key] = CopyValue(e.Value, map, engine, depth + 1);
                return nd;
            }
            if (engine && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(HashSet<>)) return Activator.CreateInstance(t, v);
            if (IsPlainClass(t))
            {
                var n = New(t);
                CopyFields(v, n, map, depth + 1);
                return n;
            }
            return v;
        }
        internal static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth)
        {
            foreach (var f in Fields(src.GetType()))
            {
                if (f.IsStatic || f.IsLiteral) continue;
                bool engine = Engine.IsEngineType(f.DeclaringType);
                if (!engine && !IsSerialized(f)) continue;
                f.SetValue(dst, CopyValue(f.GetValue(src), map, engine, depth));
            }
        }
    }

    internal static class Cloner
    {
        internal static Object Instantiate(Object original, Transform parent, bool worldStays, Vector3? pos, Quaternion? rot)
        {
            if (!Object.Alive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            var srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo == null)
            {
                var copy = original.CloneAsset();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<(Component, Component)>();
            var actives = new List<(GameObject, bool)>();
            var root = CloneTree(srcGo, map, pairs, actives);
            root.name = srcGo.name + "(Clone)";
            foreach (var (s, d) in pairs)
            {
                Serializer.CopyFields(s, d, map, 0);
                d.AfterClone();
                if (s is Behaviour sb) ((Behaviour)d).m_enabled = sb.m_enabled;
            }
            var rt = root.transform;
            if (parent != null) rt.SetParent(parent, false);
            if (pos.HasValue) { rt.position = pos.Value; rt.rotation = rot.Value; }
            else if (parent == null || worldStays)
            {
                rt.position = srcGo.transform.position; rt.rotation = srcGo.transform.rotation;
                if (parent == null) rt.localScale = srcGo.transform.lossyScale;
            }
            foreach (var (g, a) in actives) g.m_activeSelf = a;
            if (root.activeInHierarchy) Engine.Activate(root);
            return map[original];
        }
        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map, List<(Component, Component)> pairs, List<(GameObject, bool)> actives)
        {
            var st = src.transform;
            var g = st is RectTransform ? new GameObject(src.name, typeof(RectTransform)) : new GameObject(src.name);
            g.m_activeSelf = false;
            actives.Add((g, src.m_activeSelf));
            g.layer = src.layer; g.tag = src.tag;
            var t = g.transform;
            map[src] = g; map[st] = t;
            t.m_localPosition = st.m_localPosition; t.m_localRotation = st.m_localRotation; t.m_localScale = st.m_localScale;
            if (st is RectTransform sr && t is RectTransform dr)
            {
                dr.m_anchorMin = sr.m_anchorMin; dr.m_anchorMax = sr.m_anchorMax; dr.m_anchoredPosition = sr.m_anchoredPosition;
                dr.m_sizeDelta = sr.m_sizeDelta; dr.m_pivot = sr.m_pivot; dr.m_z = sr.m_z;
            }
            foreach (var c in src.m_components.ToArray())
            {
                if (c is Transform) continue;
                var n = Engine.CreateComponent(g, c.GetType());
                map[c] = n; pairs.Add((c, n));
            }
            foreach (var ch in st.m_children.ToArray())
            {
                var cg = CloneTree(ch.m_go, map, pairs, actives);
                cg.transform.m_parent = t; t.m_children.Add(cg.transform);
            }
            return g;
        }
    }
}

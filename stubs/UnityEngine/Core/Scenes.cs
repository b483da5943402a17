// Stand-in for the Unity engine, written for this project: scenes (built by the host's registered builders) and UnityEvent.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public struct Scene : IEquatable<Scene>
    {
        internal string m_name; internal int m_index; internal bool m_valid;
        public string name => m_name;
        public int buildIndex => m_valid ? m_index : -1;
        public string path => m_valid ? "Assets/Scenes/" + m_name + ".unity" : "";
        public bool isLoaded => m_valid && SceneManager.s_active.m_index == m_index && SceneManager.s_active.m_name == m_name;
        public int handle => m_valid ? m_index + 1 : 0;
        public bool isDirty => false;
        public int rootCount => GetRootGameObjects().Length;
        public bool IsValid() => m_valid;
        public GameObject[] GetRootGameObjects() => isLoaded ? Engine.Roots().ToArray() : new GameObject[0];
        public void GetRootGameObjects(List<GameObject> roots) { roots.Clear(); roots.AddRange(GetRootGameObjects()); }
        public static bool operator ==(Scene a, Scene b) => a.Equals(b);
        public static bool operator !=(Scene a, Scene b) => !a.Equals(b);
        public bool Equals(Scene o) => m_valid == o.m_valid && m_index == o.m_index && m_name == o.m_name;
        public override bool Equals(object o) => o is Scene s && Equals(s);
        public override int GetHashCode() => HashCode.Combine(m_index, m_name);
    }

    public static class SceneManager
    {
        sealed class Entry { public int index; public string name; public Action build; }
        static readonly List<Entry> s_scenes = new List<Entry>();
        static readonly List<(Entry entry, LoadSceneMode mode, AsyncOperation op)> s_pending = new List<(Entry, LoadSceneMode, AsyncOperation)>();
        internal static Scene s_active;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static event UnityAction<Scene> sceneUnloaded;
        public static event UnityAction<Scene, Scene> activeSceneChanged;

        /// <summary>Host-facing: build() creates the scene's objects when the scene is loaded.</summary>
        public static void RegisterScene(int buildIndex, string name, Action build)
        {
            s_scenes.RemoveAll(e => e.index == buildIndex || e.name == name);
            s_scenes.Add(new Entry { index = buildIndex, name = name, build = build });
        }
        internal static void Reset() { s_scenes.Clear(); s_pending.Clear(); s_active = default; }

        public static int sceneCount => s_active.m_valid ? 1 : 0;
        public static int sceneCountInBuildSettings => s_scenes.Count;
        public static Scene GetActiveScene() => s_active;
        public static bool SetActiveScene(Scene scene) => scene == s_active;
        public static Scene GetSceneAt(int index) => s_active;
        public static Scene GetSceneByBuildIndex(int buildIndex) => Make(s_scenes.FirstOrDefault(e => e.index == buildIndex));
        public static Scene GetSceneByName(string name) => Make(s_scenes.FirstOrDefault(e => e.name == name));
        static Scene Make(Entry e) => e == null ? default : new Scene { m_name = e.name, m_index = e.index, m_valid = true };

        public static void LoadScene(int sceneBuildIndex) => LoadScene(sceneBuildIndex, LoadSceneMode.Single);
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode) => Queue(s_scenes.FirstOrDefault(e => e.index == sceneBuildIndex), "index " + sceneBuildIndex, mode);
        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);
        public static void LoadScene(string sceneName, LoadSceneMode mode) => Queue(Find(sceneName), "'" + sceneName + "'", mode);
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) => LoadSceneAsync(sceneBuildIndex, LoadSceneMode.Single);
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode) => Queue(s_scenes.FirstOrDefault(e => e.index == sceneBuildIndex), "index " + sceneBuildIndex, mode);
        public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) => Queue(Find(sceneName), "'" + sceneName + "'", mode);
        static Entry Find(string name) => s_scenes.FirstOrDefault(e => e.name == name) ?? s_scenes.FirstOrDefault(e => e.name.EndsWith("/" + name));
        static AsyncOperation Queue(Entry e, string what, LoadSceneMode mode)
        {
            if (e == null)
            {
                Debug.LogError("Scene " + what + " couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
                return null;
            }
            var op = new AsyncOperation();
            s_pending.Add((e, mode, op));
            return op;
        }
        public static AsyncOperation UnloadSceneAsync(int sceneBuildIndex) { var a = new AsyncOperation(); a.Complete(); return a; }
        public static AsyncOperation UnloadSceneAsync(string sceneName) { var a = new AsyncOperation(); a.Complete(); return a; }

        // At the end of a frame: the old scene's roots (but DontDestroyOnLoad ones) are destroyed and the new scene is built.
        internal static void ProcessPending()
        {
            while (s_pending.Count > 0)
            {
                var (e, mode, op) = s_pending[0];
                s_pending.RemoveAt(0);
                var old = s_active;
                if (mode == LoadSceneMode.Single)
                {
                    foreach (var g in Engine.Roots()) if (!g.m_dontDestroy) Engine.DestroyNow(g, true);
                    if (old.m_valid) sceneUnloaded?.Invoke(old);
                    s_active = Make(e);
                    Time.LevelLoaded();
                }
                var scene = Make(e);
                try { e.build?.Invoke(); }
                catch (Exception ex) { Debug.LogException(ex); }
                op.Complete();
                sceneLoaded?.Invoke(scene, mode);
                if (mode == LoadSceneMode.Single) activeSceneChanged?.Invoke(old, s_active);
            }
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);
    public delegate void UnityAction<T0, T1, T2, T3>(T0 arg0, T1 arg1, T2 arg2, T3 arg3);
    public enum UnityEventCallState { Off = 0, EditorAndRuntime = 1, RuntimeOnly = 2 }

    [Serializable]
    public abstract class UnityEventBase
    {
        [NonSerialized] internal List<Delegate> m_calls = new List<Delegate>();
        internal void Add(Delegate d) { if (d != null) (m_calls ??= new List<Delegate>()).Add(d); }
        internal void Remove(Delegate d) { var i = (m_calls ??= new List<Delegate>()).FindLastIndex(x => Equals(x, d)); if (i >= 0) m_calls.RemoveAt(i); }
        internal Delegate[] Calls => (m_calls ??= new List<Delegate>()).ToArray();
        public void RemoveAllListeners() => (m_calls ??= new List<Delegate>()).Clear();
        public int GetPersistentEventCount() => 0;
        public string GetPersistentMethodName(int index) => "";
        public Object GetPersistentTarget(int index) => null;
        public void SetPersistentListenerState(int index, UnityEventCallState state) { }
        public override string ToString() => base.ToString() + " " + GetType().FullName;
    }
    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => Add(call);
        public void RemoveListener(UnityAction call) => Remove(call);
        public void Invoke() { foreach (UnityAction c in Calls) c(); }
    }
    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => Add(call);
        public void RemoveListener(UnityAction<T0> call) => Remove(call);
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> c in Calls) c(arg0); }
    }
    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) => Add(call);
        public void RemoveListener(UnityAction<T0, T1> call) => Remove(call);
        public void Invoke(T0 arg0, T1 arg1) { foreach (UnityAction<T0, T1> c in Calls) c(arg0, arg1); }
    }
    [Serializable]
    public class UnityEvent<T0, T1, T2> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1, T2> call) => Add(call);
        public void RemoveListener(UnityAction<T0, T1, T2> call) => Remove(call);
        public void Invoke(T0 arg0, T1 arg1, T2 arg2) { foreach (UnityAction<T0, T1, T2> c in Calls) c(arg0, arg1, arg2); }
    }
    [Serializable]
    public class UnityEvent<T0, T1, T2, T3> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1, T2, T3> call) => Add(call);
        public void RemoveListener(UnityAction<T0, T1, T2, T3> call) => Remove(call);
        public void Invoke(T0 arg0, T1 arg1, T2 arg2, T3 arg3) { foreach (UnityAction<T0, T1, T2, T3> c in Calls) c(arg0, arg1, arg2, arg3); }
    }
}

// Stand-in for the Unity engine, written for this project: scenes (built by the host's registered builders) and UnityEvent.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// Scene loads are queued with an AsyncOperation and carried out later by ProcessPending. For
    /// Single mode, it destroys every root not marked DontDestroyOnLoad, makes the new scene active
    /// and then runs the registered build delegate. UnityEvent keeps runtime listeners and invokes
    /// a snapshot of them.
    /// </summary>
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public struct Scene : IEquatable<Scene>
    {
        internal string m_name; internal int m_index; internal bool m_valid;
        public string name => m_name;
        public bool IsValid() => m_valid;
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

        /// <summary>Host-facing: build() creates the scene's objects when the scene is loaded.</summary>
        public static void RegisterScene(int buildIndex, string name, Action build)
        {
            s_scenes.RemoveAll(e => e.index == buildIndex || e.name == name);
            s_scenes.Add(new Entry { index = buildIndex, name = name, build = build });
        }
        internal static void Reset() { s_scenes.Clear(); s_pending.Clear(); s_active = default; }

        public static Scene GetActiveScene() => s_active;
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

        // At the end of a frame: the old scene's roots (but DontDestroyOnLoad ones) are destroyed and the new scene is built.
        internal static void ProcessPending()
        {
            while (s_pending.Count > 0)
            {
                var (e, mode, op) = s_pending[0];
                s_pending.RemoveAt(0);
                if (mode == LoadSceneMode.Single)
                {
                    foreach (var g in Engine.Roots()) if (!g.m_dontDestroy) Engine.DestroyNow(g, true);
                    s_active = Make(e);
                }
                try { e.build?.Invoke(); }
                catch (Exception ex) { Debug.LogException(ex); }
                op.Complete();
            }
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public abstract class UnityEventBase
    {
        [NonSerialized] internal List<Delegate> m_calls = new List<Delegate>();
        internal void Add(Delegate d) { if (d != null) (m_calls ??= new List<Delegate>()).Add(d); }
        internal Delegate[] Calls => (m_calls ??= new List<Delegate>()).ToArray();
        public override string ToString() => base.ToString() + " " + GetType().FullName;
    }
    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => Add(call);
        /// <summary>
        /// Only listeners added with AddListener are called here, while Unity also invokes the
        /// persistent listeners set up in the Inspector, which this stub never stores.
        /// </summary>
        public void Invoke() { foreach (UnityAction c in Calls) c(); }
    }
    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => Add(call);
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> c in Calls) c(arg0); }
    }
}

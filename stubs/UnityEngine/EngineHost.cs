// Stand-in for the Unity engine, written for this project: the host-facing side (the only members Unity does not have).
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineHost
    {
        /// <summary>Folder behind Application.persistentDataPath.</summary>
        public static string dataPath;
        /// <summary>The file PlayerPrefs live in (JSON).</summary>
        public static string prefsFile;
        /// <summary>Root folder of Resources.Load (e.g. ".../Assets/Resources").</summary>
        public static string resourcesRoot;
        /// <summary>Set by Application.Quit.</summary>
        public static bool quitRequested;
        /// <summary>Every AndroidJavaObject.Call, as "method(arg1, arg2)".</summary>
        public static List<string> androidCalls = new List<string>();
        public static Vector3 mousePosition;
        /// <summary>Raised by Debug.Log/LogWarning/LogError/LogException.</summary>
        public static event Action<string> onLog;
        internal static void RaiseLog(string message) => onLog?.Invoke(message);

        /// <summary>Destroys every object and clears all engine state, registered scenes and prefabs included.</summary>
        public static void Reset()
        {
            Engine.Reset();
            SceneManager.Reset();
            Resources.Reset();
            Input.Reset();
            Time.Reset();
            PlayerPrefs.Reset();
            ScreenBuffer.Reset();
            RenderTexture.active = null;
            androidCalls.Clear();
            quitRequested = false;
        }
        public static void SetScreen(int w, int h) { Screen.s_width = w; Screen.s_height = h; }

        /// <summary>Runs one frame: Start, Update, coroutines, LateUpdate, end of frame, destruction, scene loads.</summary>
        public static void Frame() => Engine.RunFrame();
        public static void Frames(int n) { for (int i = 0; i < n; i++) Frame(); }
        public static bool RunUntil(Func<bool> condition, int maxFrames = 3000)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                if (condition()) return true;
                Frame();
            }
            return condition();
        }

        public static void PressKey(KeyCode k) => Input.Queue(k, true, true);
        public static void SetMouseButton(int button, bool down) => Input.Queue(Input.MouseKey(button), down, false);
        public static void SetAxis(string name, float value) => Input.s_axes[name] = value;
        public static void SetTouches(params Touch[] touches) => Input.s_touches = (Touch[])(touches ?? new Touch[0]).Clone();

        /// <summary>The object becomes an asset: out of the scene, kept over scene loads; its root is activeSelf without waking.</summary>
        public static GameObject MakePrefab(GameObject root)
        {
            if (root == null) return root;
            var t = root.transform;
            if (t.m_parent != null) t.SetParent(null, true);
            if (root.activeInHierarchy) Engine.Deactivate(root, true);
            root.m_isAsset = true;
            root.m_activeSelf = true;
            return root;
        }
    }
}

/*
 * Gives each fact a fresh start of the game: its own data folder, the game assembly's writable
 * statics reset to the first session's values, an optional JerseyServer on the development link's
 * port, and a captured log. Cmd, Wait and Until drive the engine frame by frame, and Restart
 * reruns the game on the same folder and server. Parallel runs are disabled because these statics
 * and EngineHost belong to the whole process.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// One run of the game as a user starts it: a fresh data folder, the scripts' statics as at the
// first start, optionally the web-service stand-in on the development address, and the log kept.
public sealed class Session : IDisposable
{
    /// <summary>
    /// Filled once, by the first session's reset before any game start, and reused by every later
    /// session.
    /// </summary>
    static Dictionary<FieldInfo, object> initialStatics;

    public readonly string dir;
    public readonly List<string> log = new List<string>();
    public JerseyServer.Server server;

    public Session(bool withServer = false, string dataDir = null)
    {
        dir = dataDir ?? Path.Combine(Path.GetTempPath(), "jersey-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        RestoreStatics();
        if (withServer)
        {
            // Listens on the port of Constants.DEVLink, with its files under the session folder
            // and its output discarded.
            server = JerseyServer.Server.Start(new Uri(Constants.DEVLink).Port, Path.Combine(dir, "server"), TextWriter.Null);
        }
        EngineHost.onLog += log.Add;
        Game.Setup(dir);
        Game.Start();
    }

    public void Cmd(params string[] lines)
    {
        foreach (var line in lines)
        {
            Game.Command(line);
            EngineHost.Frame();
        }
    }

    public void Wait(float seconds)
    {
        EngineHost.Frames((int)(seconds * Game.FramesPerSecond));
    }

    public void Until(Func<bool> condition, string what)
    {
        Assert.True(EngineHost.RunUntil(condition), "never happened: " + what);
    }

    public static GameObject Find(string name)
    {
        // Find sees only active objects; the fallback adds inactive ones from loaded scenes and
        // skips assets.
        return GameObject.Find(name) ?? Resources.FindObjectsOfTypeAll<GameObject>().FirstOrDefault(g => g != null && g.scene.IsValid() && g.name == name);
    }

    public static T Get<T>(string name) where T : Component
    {
        return Find(name).GetComponent<T>();
    }

    public bool Logged(string text)
    {
        return log.Any(l => l.Contains(text));
    }

    public void NoErrors()
    {
        Assert.DoesNotContain(log, l => l.Contains("Exception"));
    }

    // A new start of the game on the same data folder (the server keeps running).
    public void Restart()
    {
        // Unhooking before the reset and hooking after keeps exactly one log.Add handler, whether
        // or not the reset touches onLog.
        EngineHost.onLog -= log.Add;
        RestoreStatics();
        EngineHost.onLog += log.Add;
        Game.Setup(dir);
        Game.Start();
    }

    public void Dispose()
    {
        EngineHost.onLog -= log.Add;
        EngineHost.Reset();
        if (server != null)
        {
            server.Stop();
        }
        Environment.SetEnvironmentVariable("FACEBOOK_USER_ID", null);
        try
        {
            // An IOException, including a missing folder, is ignored so a leftover folder does not
            // fail the fact.
            Directory.Delete(dir, true);
        }
        catch (IOException)
        {
        }
    }

    // The scripts keep state in statics, which a new process would start afresh.
    static void RestoreStatics()
    {
        var fields = typeof(GameManager).Assembly.GetTypes()
            .Where(t => !t.ContainsGenericParameters)
            .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            .Where(f => !f.IsLiteral && !f.IsInitOnly && !f.Name.Contains("<"));
        if (initialStatics == null)
        {
            initialStatics = fields.ToDictionary(f => f, f => f.GetValue(null));
        }
        foreach (var pair in initialStatics)
        {
            // Reference values go back as the same objects, so only field assignments are undone,
            // not changes made inside them.
            pair.Key.SetValue(null, pair.Value);
        }
    }
}

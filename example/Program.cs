/*
 * Drives the game from standard input. A background thread queues each line, and the main loop
 * runs one EngineHost.Frame per pass, paced against a stopwatch. Each pass either counts down a
 * wait or takes one line, which Game.WaitFrames turns into a wait or else Game.Command runs. Once
 * input has ended and the queue is empty, one more second of frames runs; EngineHost.quitRequested
 * stops the loop sooner.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Threading;
using UnityEngine;

// Runs the game: about 30 frames a real second, one input line taken per frame.
public static class Program
{
    static volatile bool inputClosed;

    public static int Main(string[] args)
    {
        string dataDir = Path.Combine(Directory.GetCurrentDirectory(), "example-data");
        // Stops one short of the end so args[i + 1] exists; a trailing --data with no value is
        // ignored and the default folder is kept.
        for (int i = 0; i < args.Length - 1; i++)
        {
            if (args[i] == "--data")
            {
                dataDir = args[i + 1];
            }
        }

        Game.Setup(dataDir);
        Game.Start();

        var lines = new ConcurrentQueue<string>();
        var reader = new Thread(() =>
        {
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                lines.Enqueue(line);
            }
            inputClosed = true;
        });
        reader.IsBackground = true;
        reader.Start();

        var clock = Stopwatch.StartNew();
        long frame = 0;
        int waiting = 0;
        int closing = -1;
        while (!EngineHost.quitRequested && closing != 0)
        {
            bool closed = inputClosed;
            if (waiting > 0)
            {
                waiting--;
            }
            else if (lines.TryDequeue(out string line))
            {
                int frames = Game.WaitFrames(line);
                if (frames >= 0)
                {
                    // The current frame counts as the first, so a line asking for 3 frames leaves
                    // 2 to skip; 0 gives -1, which the next pass treats as no wait.
                    waiting = frames - 1;
                }
                else
                {
                    Game.Command(line);
                }
            }
            else if (closed && closing < 0)
            {
                closing = Game.FramesPerSecond;
            }

            EngineHost.Frame();
            if (closing > 0)
            {
                closing--;
            }

            frame++;
            // This is the target time for the frames done so far, minus the time used. At 30
            // frames a second, frame 30 is due at 1000 ms, so at 990 ms elapsed the loop sleeps 10
            // ms; when it runs behind it does not sleep.
            long due = frame * 1000 / Game.FramesPerSecond - clock.ElapsedMilliseconds;
            if (due > 0)
            {
                Thread.Sleep((int)due);
            }
        }
        return 0;
    }
}

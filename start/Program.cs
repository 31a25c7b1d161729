/*
 * Parses the command-line switches into Options, boots App in real time, then reads commands from
 * standard input on a background thread. The lines reach the main thread through a blocking queue,
 * and only the main thread runs App.Execute and Engine.Frame. When no line arrives within one
 * frame step, the main thread runs a frame itself. Returns 2 on an unknown switch and 0 otherwise.
 */
using System;
using System.Collections.Concurrent;
using System.Threading;
using UnityEngine;

namespace Start
{
    public static class Program
    {
        const string Usage = "usage: start [--domain URL] [--clear-prefs] [--data DIR] [--offline]";

        public static int Main(string[] args)
        {
            var options = new Options();
            for (int i = 0; i < args.Length; i++)
            {
                switch (args[i])
                {
                    case "--domain": options.DomainName = args[++i]; break;
                    case "--clear-prefs": options.ClearPrefs = true; break;
                    case "--data": options.DataPath = args[++i]; break;
                    case "--offline": options.Offline = true; break;
                    // An unknown switch exits before anything is booted.
                    default: Console.Error.WriteLine(Usage); return 2;
                }
            }
            App.RealTime = true;
            App.Boot(options);

            // Lines are read on their own thread so that frames run while nothing is typed.
            var lines = new BlockingCollection<string>();
            new Thread(() =>
            {
                string line;
                while ((line = Console.ReadLine()) != null) lines.Add(line);
                // End of input completes the queue, so the loop below stops once the lines already
                // queued have been taken.
                lines.CompleteAdding();
            }) { IsBackground = true }.Start();

            while (!Engine.QuitRequested && !lines.IsCompleted)
            {
                if (lines.TryTake(out var line, (int)(Engine.FrameStep * 1000)))
                {
                    // Quit leaves the loop directly without calling Application.Quit.
                    if (line.Trim() == "quit") break;
                    try { App.Execute(line); }
                    catch (Exception ex) { Console.WriteLine("command failed: " + ex.Message); }
                }
                else Engine.Frame();
            }
            return 0;
        }
    }
}

using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Start;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>Boots the start's Welcome scene on a fresh data folder and steps its frames.</summary>
    public static class Game
    {
        /// <summary>A port on this machine where nothing listens, so the app config fetch fails at once.</summary>
        public const string NoServer = "http://127.0.0.1:9/";

        public static string NewDataDir()
        {
            return Path.Combine(Path.GetTempPath(), "arlib-tests", Guid.NewGuid().ToString("N"));
        }

        /// <summary>A free port on this machine, for the content server's stand-in.</summary>
        public static int FreePort()
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        public static string Boot(string data = null, string domain = NoServer, bool offline = false, bool clearPrefs = false)
        {
            data = data ?? NewDataDir();
            App.Boot(new Options { DataPath = data, DomainName = domain, Offline = offline, ClearPrefs = clearPrefs });
            return data;
        }

        /// <summary>Runs frames until the condition holds; fails once that many seconds have passed in
        /// game time and in real time, as network calls take real time.</summary>
        public static void Until(Func<bool> condition, float seconds = 20f)
        {
            var watch = System.Diagnostics.Stopwatch.StartNew();
            for (float t = 0; t < seconds || watch.Elapsed.TotalSeconds < seconds; t += Engine.FrameStep)
            {
                if (condition()) return;
                Engine.Frame();
                Thread.Sleep(1);
            }
            Assert.Fail("condition not met in " + seconds + " s; screen:\n" + App.Show());
        }

        /// <summary>What is printed during the action.</summary>
        public static string Printed(Action action)
        {
            var old = Console.Out;
            var w = new StringWriter();
            Console.SetOut(w);
            try { action(); } finally { Console.SetOut(old); }
            return w.ToString();
        }

        public static bool Shows(string text) { return App.Show().Contains(text); }

        public static void Run(float seconds) { App.Run(seconds); }

        /// <summary>Boots a second start on a folder whose first start has passed the guide.</summary>
        public static string BootToShelf(string domain = NoServer)
        {
            var data = Boot(domain: domain);
            Until(() => Shows("UIGuide"));
            Boot(data, domain);
            Until(() => Shows("\"Little Bear Sleeps\""));
            return data;
        }

        /// <summary>Taps the book's slot on the shelf (a fresh one unless boot is false) and waits for its menu.</summary>
        public static void OpenBook(string name, string slot, string menu, bool boot = true)
        {
            if (boot) BootToShelf();
            Until(() => Shows("\"" + name + "\""));
            App.Execute("click " + slot);
            Until(() => Shows(menu));
        }
    }
}

using System;
using System.Collections.Generic;
using System.IO;
using ContentServer;
using Start;
using UnityEngine;
using Vuforia;
using Xunit;

namespace Tests
{
    /// <summary>The content update at start, a book's download and loads from bundles, on the content server stand-in.</summary>
    public class ContentUpdateTests
    {
        /// <summary>A copy of the sample folder, its app config pointed at a free port.</summary>
        static Server Serve(string extra = "")
        {
            // Every sample file is copied, with port 8080 moved to a free port. The extra entries
            // go after the opening bracket only where a list starts exactly "[", a newline, two
            // spaces and { "path"; other line endings or indents get none.
            int port = Game.FreePort();
            string from = Path.Combine(AppContext.BaseDirectory, "www"), root = Game.NewDataDir();
            foreach (var f in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
            {
                var to = Path.Combine(root, Path.GetRelativePath(from, f));
                Directory.CreateDirectory(Path.GetDirectoryName(to));
                File.WriteAllText(to, File.ReadAllText(f).Replace(":8080/", ":" + port + "/").Replace("[\n  { \"path\"", "[" + extra + "{ \"path\""));
            }
            ResPool.waitForCheck = true; // as a fresh process has it
            return new Server(root, port);
        }

        static string DLC(string data, string file = "") { return Path.Combine(data, "DLC", file); }

        /// <summary>Waits for the panel and its Start (listeners); the network runs in real time: many frames.</summary>
        static void Shown(string panel = "UICheckBox")
        {
            Game.Until(() => Game.Shows(panel), 300);
            Engine.Frame();
        }

        /// <summary>Runs until the condition holds; progress must show between 0 and 1.</summary>
        static void Progress(Func<bool> until)
        {
            var seen = new List<float>();
            // Progress is sampled every frame; one value strictly between 0 and 1 shows it moved
            // in steps rather than jumping from 0 to 1.
            Game.Until(() => { seen.Add(UIDownload.progress); return until(); }, 300);
            Assert.Contains(seen, p => p > 0 && p < 1);
        }

        static string Update(Server server, string data = null)
        {
            // With null data a new folder is made and returned.
            data = Game.Boot(data, server.Url);
            Shown();
            App.Execute("click BtnYes");
            return data;
        }

        static void Search()
        {
            Shown("UIGuide");
            App.Execute("click Btn_Start");
            Shown("UIBookShelf");
            App.Execute("type Input_Search Bird");
            // "Bird Cards" exists only in the downloaded book list, so finding it proves the
            // update was applied.
            Game.Until(() => Game.Shows("\"Bird Cards\""));
        }

        [Fact]
        public void UpdateAtStartQuitsOnNoDownloadsOnYesAndIsNotAskedAgain()
        {
            using var server = Serve();
            var data = Game.Boot(domain: server.Url);
            Shown();
            App.Execute("click BtnNo");
            Assert.True(Engine.QuitRequested);
            // Declining quits before anything is written.
            Assert.False(Directory.Exists(DLC(data)));

            Update(server, data);
            Progress(() => Game.Shows("UIGuide"));
            // Eight books ship with the app; the update brings a ninth.
            Assert.Equal(9, MBookProxy.list.Count);
            var books = MResVersionProxy.GetLocal("booksconfig.json"); // reloaded from the saved list
            // The saved md5 equals the remote one, so this file is not offered again, which the
            // third boot checks.
            Assert.Equal(MResVersionProxy.GetRemote(books.path).md5, books.md5);
            Search();

            Game.Boot(data, server.Url);
            Shown("UIBookShelf");
            Assert.False(Game.Shows("UICheckBox"));
        }

        [Fact]
        public void BookDownloadsOnYesOpensAndLoadsFromItsBundle()
        {
            using var server = Serve();
            var data = Update(server);
            Search();
            // The package is not downloaded yet, so tapping asks first.
            Assert.True(App.Find("Slot1/Download").activeInHierarchy);
            App.Execute("click Slot1");
            Shown();
            App.Execute("click BtnYes");
            Progress(() => DataPool.Instance.CurrentBook?.res_id == "birdcards");

            GameObject root = null, owl = null, cat = null;
            bool done = false;
            // A second load before the bundle has come shares it.
            ResPool.Instance.Load<GameObject>("birdcards", ResType.Package, g => root = g, "birdcards");
            ResPool.Instance.Load<GameObject>("birdcards", ResType.Package, g => owl = g, "owl");
            Game.Until(() => root != null && owl != null);
            // The package root holds the "owl" target as its first child.
            Assert.Equal("owl", root.transform.GetChild(0).GetComponent<ImageTargetBehaviour>().TrackableName);
            // The bundle stays cached.
            File.Delete(DLC(data, "Package_birdcards.assetbundle"));
            owl = null;
            ResPool.Instance.Load<GameObject>("birdcards", ResType.Package, g => owl = g, "owl");
            Game.Until(() => owl != null);
            Assert.NotNull(owl.GetComponent<ModelBhvr>());
            // A package with no bundle falls back to Resources.
            ResPool.Instance.Load<GameObject>("animalcards", ResType.Package, g => { cat = g; done = true; }, "cat");
            Game.Until(() => done);
            Assert.Equal(Resources.Load<GameObject>("Prefabs/Package/animalcards/cat")?.name, cat?.name);
        }

        [Fact]
        public void OfflineDownloadPromptsThreeSecondsAndSkips()
        {
            using var server = Serve();
            var data = Game.Boot(domain: server.Url);
            Shown();
            App.Execute("network off");
            App.Execute("click BtnYes");
            Game.Until(() => Game.Shows("UIPrompt"));
            float shown = Time.time;
            Game.Until(() => !Game.Shows("UIPrompt"));
            // The prompt lasts three seconds; the range allows one frame's step either way.
            Assert.InRange(Time.time - shown, 2.9f, 3.1f);
            Game.Until(() => Game.Shows("UIGuide"));
            Assert.False(Directory.Exists(DLC(data))); // no file, no new version
        }

        [Fact]
        public void PathsLeavingTheDlcFolderAreRefusedAndNothingIsWritten()
        {
            // This entry's path climbs out of the DLC folder to the app config.
            using var server = Serve("{ \"path\": \"../appconfig/com.example.arlibrary.linuxplayer.json\", \"md5\": \"1\" },");
            var data = Update(server);
            Shown("UIGuide");
            // The refused entry is not kept in the saved version list either.
            Assert.DoesNotContain("appconfig", File.ReadAllText(DLC(data, "base_version.json")));

            // PlayerPrefs.json and the update's three files.
            Assert.Equal(4, Directory.GetFiles(data, "*", SearchOption.AllDirectories).Length);
        }

        [Fact]
        public void WithDlcOnAPackageIsUpOnlyWhenAlsoListedLocally()
        {
            Game.Boot();
            Engine.Frame();
            MResVersionProxy.LocalList = new List<MResVersion> { new MResVersion { path = "a", md5 = "1" } };
            MResVersionProxy.RemoteList = null;
            AppSetting.remote.enableDLC = true;
            // The remote list is null, so with DLC on only the local list decides: "a" is listed
            // and "c" is not.
            Assert.True(MResVersionProxy.AlreadyUp("a"));
            Assert.False(MResVersionProxy.AlreadyUp("c"));
        }
    }
}

/*
 * Boots the start through Game and drives it frame by frame, reading the screen text to check the
 * splash, guide and shelf flow, offline start, local data loading, the UI panel history, resource
 * path choice and the update list. Each boot gets a new data folder unless one is passed back in,
 * so a second start sees what the first saved. The static proxy lists outlive a boot, so tests
 * reading them set them first.
 */
using System.Collections.Generic;
using System.IO;
using Start;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>The start, local data and the panel history.</summary>
    public class StartTests
    {
        [Fact]
        public void FirstStartShowsSplashThenGuideWhoseButtonOpensTheShelf()
        {
            Game.Boot();
            // One frame is enough to show the splash; the guide appears only once the active scene
            // is Main.
            Engine.Frame();
            Assert.True(Game.Shows("UISplashScreen"));
            Game.Until(() => Game.Shows("UIGuide") && Engine.ActiveScene == "Main");
            Assert.False(Game.Shows("UISplashScreen"));

            App.Execute("click Btn_Start");
            Game.Until(() => Game.Shows("\"Little Bear Sleeps\""));
            Assert.False(Game.Shows("UIGuide"));
        }

        [Fact]
        public void SecondStartOpensTheShelfAndClearingPrefsBringsTheGuideBack()
        {
            var data = Game.BootToShelf();
            Assert.False(Game.Shows("UIGuide"));

            // The same data folder, but clearing prefs makes this start behave like a first one
            // again.
            Game.Boot(data, clearPrefs: true);
            Game.Until(() => Game.Shows("UIGuide"));
        }

        [Fact]
        public void OfflineFirstStartShowsThePromptAndStays()
        {
            Game.Boot(offline: true);
            Game.Until(() => Game.Shows("UIPrompt"));
            // Five more seconds show that the prompt is not a passing state and the scene stays
            // Welcome.
            Game.Run(5);
            Assert.True(Game.Shows("No network connection"));
            Assert.Equal("Welcome", Engine.ActiveScene);
        }

        [Fact]
        public void LocalDataLoadsThroughFixedFrameCallbacksOnGameMain()
        {
            // Both lists are cleared so the checks below see only what this boot loads.
            MBookProxy.list = null;
            MARCardProxy.list = null;
            Game.Boot();
            var game = Object.FindObjectOfType<GameMain>();
            // With GameMain disabled, a second of frames leaves the book list null, so loading
            // depends on that component running.
            game.enabled = false;
            Game.Run(1);
            Assert.Null(MBookProxy.list);

            game.enabled = true;
            // The card list is waited on; the book list and local versions are checked once it is
            // set.
            Game.Until(() => MARCardProxy.list != null);
            Assert.Equal(8, MBookProxy.list.Count);
            Assert.Contains(MResVersionProxy.LocalList, v => v.path == "Package_animalcards.assetbundle");
            Assert.Equal("Cat", MARCardProxy.GetByID("animalcards", "cat").name);
        }

        [Fact]
        public void PanelHistoryClosesGroupsReopensThemAndClosesByType()
        {
            Game.BootToShelf();
            var ui = UIManager.Instance;
            ui.OpenPanel("UIMissing", null, true); // a panel that fails to load opens nothing
            ui.OpenPanel<UIPrompt>(null, true);
            Engine.Frame();
            // Closing the prompt by type leaves the shelf showing beneath it.
            ui.Close<UIPrompt>();
            Assert.False(Game.Shows("UIPrompt"));
            Assert.True(Game.Shows("UIBookShelf"));

            ui.OpenPanel<UIGuide>();
            ui.OpenPanel<UIPrompt>();
            Engine.Frame();
            // Opening without the extra argument hides what was shown before, so neither the shelf
            // nor the guide stays visible beside the prompt.
            Assert.False(Game.Shows("UIBookShelf") || Game.Shows("UIGuide"));
            // Backward closes the prompt and reopens the guide.
            ui.Backward();
            Game.Until(() => Game.Shows("UIGuide"));
            // A second Backward goes further back, not forward again.
            ui.Backward();
            Game.Until(() => Game.Shows("UIBookShelf"));
            Assert.False(Game.Shows("UIGuide") || Game.Shows("UIPrompt"));

            // An empty group is recorded too, so Backward after it reopens nothing.
            ui.CloseGroup();
            ui.CloseGroup();
            ui.Backward();
            Engine.Frame();
            Assert.False(Game.Shows("UIBookShelf"));
        }

        [Fact]
        public void ResourcePathPrefersDownloadedFilesThenPicksTheFolderByKind()
        {
            Game.Boot();
            string config = ResourcePath.URI("booksconfig.json");
            // With no downloaded copy, a json name maps to the Config folder under streaming
            // assets as a file URI, and an assetbundle name maps to the bundles folder.
            Assert.Equal("file://" + Application.streamingAssetsPath + "/ClientRes/Config/booksconfig.json", config);
            Assert.EndsWith("/ClientRes/Assetbundles_WebPlayer/UI_X.assetbundle", ResourcePath.URI("UI_X.assetbundle"));
            // Full URLs and names of no known kind come back unchanged.
            Assert.Equal("http://host/a.json", ResourcePath.URI("http://host/a.json"));
            Assert.Equal("plain", ResourcePath.URI("plain"));

            // Once a file of that name exists in the downloaded-content folder, its URI is
            // preferred over the streaming-assets one.
            FileHelper.CreateFile(ResourcePath.DLCPath + "booksconfig.json", "[]");
            Assert.Equal(ResourcePath.DLCUri + "/booksconfig.json", ResourcePath.URI("booksconfig.json"));
        }

        [Fact]
        public void UpdateListSkipsTheVersionFileFilteredKindsAndUnchangedItems()
        {
            // The local list holds the md5 each file had when last stored.
            MResVersionProxy.LocalList = new List<MResVersion> {
                new MResVersion { path = "booksconfig.json", md5 = "a" },
                new MResVersion { path = "arcardconfig.json", md5 = "b" },
            };
            MResVersionProxy.RemoteList = new List<MResVersion> {
                new MResVersion { path = "base_version.json", md5 = "x" },
                new MResVersion { path = "booksconfig.json", md5 = "a" },
                new MResVersion { path = "arcardconfig.json", md5 = "changed" },
                new MResVersion { path = "Package_new.assetbundle", md5 = "p" },
            };
            // base_version.json is always left out, booksconfig.json matches its local md5 and is
            // skipped, arcardconfig.json changed, and the new package has no local entry, so two
            // paths remain in remote order.
            var all = MResVersionProxy.GetUpdateList();
            Assert.Equal(new[] { "arcardconfig.json", "Package_new.assetbundle" }, all.ConvertAll(v => v.path));
            // Passing ResType.Package filters that kind out, leaving only the changed config.
            var noPackages = MResVersionProxy.GetUpdateList(ResType.Package);
            Assert.Equal(new[] { "arcardconfig.json" }, noPackages.ConvertAll(v => v.path));
            // With no remote list the result is an empty list rather than an error.
            MResVersionProxy.RemoteList = null;
            Assert.Empty(MResVersionProxy.GetUpdateList());
        }
    }
}

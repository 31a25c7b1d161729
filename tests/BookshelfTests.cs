using System;
using System.IO;
using System.Linq;
using Start;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>The shelf's pages, swipes, type toggles and search, its slots, and opening a book.</summary>
    public class BookshelfTests
    {
        /// <summary>
        /// App.Find throws ArgumentException for a path it cannot resolve; that case reads as
        /// absent, so hidden slots and the slider can be asserted gone. Any other exception still
        /// fails the test.
        /// </summary>
        static bool Active(string path)
        {
            try { App.Find(path); return true; }
            catch (ArgumentException) { return false; }
        }

        /// <summary>
        /// Slots are numbered from 1 and always show the current page, not the whole list.
        /// </summary>
        static string Name(int slot) { return App.Find("Slot" + slot + "/TextName").GetComponent<Text>().text; }

        /// <summary>Boots to the shelf and waits for its Start to fill the slots.</summary>
        static string Shelf(string data = null)
        {
            // With no data a fresh folder is booted through to the shelf; with data the same
            // folder is rebooted, so saved prefs and downloaded files carry over.
            if (data == null) data = Game.BootToShelf();
            else Game.Boot(data);
            Game.Until(() => Game.Shows("Little Bear"));
            return data;
        }

        static Slider Page { get { return App.Find("Slider_Page").GetComponent<Slider>(); } }

        [Fact]
        public void PagesHoldSixBooksAndSwipesTurnThemWithinBothEnds()
        {
            Shelf();
            Assert.Equal("Moon Lullaby", Name(6));
            // Eight books at six a page make pages 0 and 1; the second page holds only two, as
            // checked after the loop.
            Assert.Equal(1, Page.maxValue);

            // Right, up and their diagonals go forward, the rest back; neither end is passed.
            var swipes = new[] { (-100, 0, 0), (100, -90, 1), (0, 100, 1), (-100, 90, 0), (80, 60, 1), (0, -100, 0), (100, 0, 1), (-100, -90, 0) };
            // Swipes apply in order, so each expected page follows from the one before: the first
            // swipe checks the lower end and (0, 100) on page 1 checks the upper end.
            foreach (var (dx, dy, page) in swipes)
            {
                App.Execute("swipe " + dx + " " + dy);
                Assert.Equal(page, Page.value);
                // Slot 1's title tells the pages apart, so a slider that moved without the slots
                // refilling would fail here.
                Assert.Equal(page == 0 ? "Little Bear Sleeps" : "Farm Sounds", Name(1));
            }
            // The loop ends on page 0, so this turns to the last page, where slot 3 stays hidden.
            App.Execute("swipe 100 0");
            Assert.Equal("Counting Stars", Name(2));
            Assert.False(Active("Slot3"));
        }

        [Fact]
        public void TypeTogglesShowTheirBooksFromTheFirstPageAndNormalMatchesNone()
        {
            Shelf();
            // Starting on page 1 shows that a type toggle goes back to page 0.
            App.Execute("swipe 100 0");
            App.Execute("click Tgl_Hudong");
            Assert.Equal(new[] { "Animal Cards", "Colour the Garden", "Under the Sea" }, new[] { Name(1), Name(2), Name(3) });
            Assert.False(Active("Slot4"));
            // Three books fit on one page, so the slider's maximum is 0.
            Assert.Equal(0, Page.maxValue);

            App.Execute("click Tgl_YouSheng");
            Assert.Equal(new[] { "The Singing Frog", "Farm Sounds" }, new[] { Name(1), Name(2) });
            App.Execute("click Tgl_Shuiqian");
            Assert.Equal(new[] { "Little Bear Sleeps", "Moon Lullaby", "Counting Stars" }, new[] { Name(1), Name(2), Name(3) });
            App.Execute("click Tgl_Other");
            // A type with no books hides every slot and the page slider.
            Assert.False(Active("Slot1") || Active("Slider_Page"));
        }

        [Fact]
        public void SearchNarrowsTheCurrentTypeFromTheFirstPage()
        {
            Shelf();
            // Starting on page 1 shows that a search goes back to page 0.
            App.Execute("swipe 100 0");
            App.Execute("type Input_Search Moon");
            Assert.Equal("Moon Lullaby", Name(1));
            Assert.False(Active("Slot2"));
            Assert.Equal(0, Page.value);

            App.Execute("click Tgl_Shuiqian");
            App.Execute("type Input_Search Frog");
            // The search text still applies after the type changes; an empty result hides slots
            // and slider and raises nothing.
            Assert.False(Active("Slot1") || Active("Slider_Page"));
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void SlotsShowCoverNameDownloadMarkAndLockMark()
        {
            var root = Game.NewDataDir() + "-server";
            Directory.CreateDirectory(root + "/appconfig");
            Directory.CreateDirectory(root + "/dlc");
            using (var server = new ContentServer.Server(root, Game.FreePort()))
            {
                // No enableQRCode in the remote config, so no book is locked until one is marked.
                File.WriteAllText(root + "/appconfig/com.example.arlibrary.linuxplayer.json",
                    "{\"enableDLC\":true,\"dlcURL\":\"" + server.Url + "dlc/\"}");
                // The garden package has a newer version on the server, so it is not downloaded.
                File.WriteAllText(root + "/dlc/base_version.json", "[{\"path\":\"Package_garden.assetbundle\",\"md5\":\"new\"}]");

                // The first boot gets past the update check, so the data folder exists and the
                // lock can be stored; the second boot reads it back.
                var data = Game.Boot(domain: server.Url);
                Game.Until(() => Game.Shows("UIGuide"));
                MBookProxy.SetLock(1001, true);
                Game.Boot(data, server.Url);
                // With DLC on, covers load a frame later, after the bundle is looked for.
                Game.Until(() => Game.Shows("[image cover_littlebear]"));
            }
            // The remote list is static and would leak this server's entries into later tests.
            MResVersionProxy.RemoteList = null;
            Assert.Equal("Little Bear Sleeps", Name(1));
            Assert.True(Active("Slot1/IsLock") && !Active("Slot1/Download"));
            Assert.False(Active("Slot3/IsLock"));
            // A pending download does not imply a lock, and a lock does not imply a pending
            // download.
            Assert.True(Active("Slot4/Download") && !Active("Slot4/IsLock"));
        }

        [Fact]
        public void TappingABookOpensItByTypeAndAShelfOfOneOpensAtOnce()
        {
            var data = Shelf();
            App.Execute("click Tgl_Hudong");
            // Under this type slot 2 is "Colour the Garden", which opens its own menu in the Main
            // scene and leaves the shelf.
            App.Execute("click Slot2");
            Game.Until(() => Game.Shows("UIARGraffitiMenu") && Engine.ActiveScene == "Main");
            Assert.False(Game.Shows("UIBookShelf"));

            Shelf(data);
            App.Execute("click Slot2");
            Game.Run(0.5f);
            // A book of another type is selected, yet the shelf is still open after half a second.
            Assert.Equal(1002, DataPool.Instance.CurrentBook.id);
            Assert.True(Game.Shows("UIBookShelf"));

            // This takes one line of the shipped config, one book per line, and strips its
            // trailing comma so the one-element array parses; the copy in the DLC folder is read
            // in place of the shipped one.
            var one = File.ReadAllLines(Application.streamingAssetsPath + "/ClientRes/Config/booksconfig.json").First(l => l.Contains("1004"));
            FileHelper.CreateFile(ResourcePath.DLCPath + "booksconfig.json", "[" + one.TrimEnd(',') + "]");
            Game.Boot(data);
            // With a single book the shelf opens it without a tap.
            Game.Until(() => Game.Shows("UIARGraffitiMenu"));

            // A locked one stays on the shelf, so a failed activation comes back to it.
            MBookProxy.SetLock(1004, true);
            Game.Boot(data);
            Game.Until(() => Game.Shows("\"Colour the Garden\""));
            Game.Run(0.5f);
            Assert.True(Engine.ActiveScene == "Main" && !Game.Shows("UIActivationHelper"));

            // One whose package is not downloaded (DLC on, none listed) asks first, as a tap does.
            MBookProxy.SetLock(1004, false);
            FileHelper.CreateFile(ResourcePath.DLCPath + "base_version.json", "[]");
            FileHelper.CreateFile(data + "/appconfig/com.example.arlibrary.linuxplayer.json", "{\"enableDLC\":true}");
            Game.Boot(data, "file://" + data + "/");
            Game.Until(() => Game.Shows("UICheckBox"));
            Assert.False(Game.Shows("UIARGraffitiMenu"));
        }
    }
}

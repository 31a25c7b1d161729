using System;
using System.Collections.Generic;
using System.IO;
using Start;
using UnityEngine;
using Vuforia;
using Xunit;

namespace Tests
{
    /// <summary>Jobs 8 to 11 (card book menu, card viewer, AR card scene, models) and the AR part of 14.</summary>
    public class ARCardTests
    {
        static void OpenMenu()
        {
            Game.BootToShelf();
            OpenBook();
        }

        static void OpenBook()
        {
            Game.Until(() => Game.Shows("\"Animal Cards\""));
            App.Execute("click Slot3");
            Game.Until(() => Game.Shows("UIARCardMenu"));
        }

        static void OpenScene()
        {
            App.Execute("click Btn_Scene");
            Game.Until(() => Engine.ActiveScene == "ARCard" && Game.Shows("UIARCardScene"));
        }

        /// <summary>What the stand-ins print while the action runs.</summary>
        public static string Printed(Action action)
        {
            var old = Console.Out;
            var w = new StringWriter();
            Console.SetOut(w);
            try { action(); } finally { Console.SetOut(old); }
            return w.ToString();
        }

        [Fact]
        public void MenuShowsTheBooksBackgroundAndOpensViewerShelfAndScene()
        {
            OpenMenu();
            Assert.True(Game.Shows("Background [image menu_animalcards]"));
            App.Execute("click Btn_View");
            Assert.True(Game.Shows("UIARCardView") && !Game.Shows("UIARCardMenu"));
            App.Execute("click Btn_Back");
            App.Execute("click Btn_Home");
            OpenBook();
            OpenScene();
        }

        [Fact]
        public void ViewerPagesThroughTheCardsAndHidesPreAndNextAtTheEnds()
        {
            OpenMenu();
            App.Execute("click Btn_View");
            Assert.True(Game.Shows("Text_Title \"Cat\"") && Game.Shows("cat(Clone)"));
            Assert.True(Game.Shows("Btn_Next") && !Game.Shows("Btn_Pre"));
            App.Execute("click Btn_Next");
            Assert.True(Game.Shows("Text_Title \"Dog\"") && Game.Shows("dog(Clone)") && !Game.Shows("cat(Clone)"));
            Assert.True(Game.Shows("Btn_Next") && Game.Shows("Btn_Pre"));
            App.Execute("click Btn_Next");
            Assert.True(Game.Shows("Text_Title \"Rabbit\"") && !Game.Shows("Btn_Next") && Game.Shows("Btn_Pre"));
            App.Execute("click Btn_Pre");
            Assert.True(Game.Shows("Text_Title \"Dog\""));
            App.Execute("click Btn_Back");
            Game.Until(() => Game.Shows("UIARCardMenu") && !Game.Shows("UIARCardView"));
        }

        [Fact]
        public void SceneLoadsThePackageShowsTheFoundCardsModelAndTheViewerWhenLost()
        {
            OpenMenu();
            OpenScene();
            var db = UnityEngine.Object.FindObjectOfType<DatabaseLoadBehaviour>();
            Assert.Equal(new[] { "animalcards" }, db.mDataSetsToLoad);
            Assert.Equal(new[] { "animalcards" }, db.mDataSetsToActivate);
            App.Find("animalcards/rabbit");

            var printed = Printed(() => App.Execute("track cat found"));
            var model = App.Find("cat/Model Root/cat(Clone)");
            Assert.Equal(new Vector3(0.5f, 0.5f, 0.5f), model.transform.localScale);
            Assert.Contains("[Audio] cat(Clone) plays cat_PeiYin", printed);
            Assert.True(Game.Shows("Text_Title \"Cat\"") && !Game.Shows("UIShowModel"));

            App.Execute("track cat lost");
            Assert.False(model.activeInHierarchy);
            App.Find("UIShowModel/Model/cat(Clone)");

            App.Execute("click Btn_Back");
            Game.Until(() => Engine.ActiveScene == "Main" && Game.Shows("UIARCardMenu"));
        }

        [Fact]
        public void ModelsPlayTheirVoiceOverTheirActionAndSoundOnTapAndRotateAsSet()
        {
            OpenMenu();
            Assert.Contains("[Audio] cat(Clone) plays cat_PeiYin", Printed(() => App.Execute("click Btn_View")));
            var printed = Printed(() => App.Execute("tap cat(Clone)"));
            Assert.Contains("[Animator] cat(Clone) plays Sound", printed);
            Assert.Contains("[Audio] cat(Clone) plays cat_YinXiao", printed);
            Assert.True(App.Find("cat(Clone)").GetComponent<DragRecognizer>().enabled);
            App.Execute("click Btn_Next");
            App.Execute("click Btn_Next");
            Assert.False(App.Find("rabbit(Clone)").GetComponent<DragRecognizer>().enabled);
        }

        [Fact]
        public void FocusModeIsSetWhenVuforiaStartsAndAgainOnResume()
        {
            OpenMenu();
            CameraDevice.Instance.SetFocusMode(CameraDevice.FocusMode.FOCUS_MODE_NORMAL);
            OpenScene();
            Game.Until(() => CameraDevice.Instance.Focus == CameraDevice.FocusMode.FOCUS_MODE_CONTINUOUSAUTO);
            CameraDevice.Instance.SetFocusMode(CameraDevice.FocusMode.FOCUS_MODE_NORMAL);
            App.Execute("pause");
            Assert.Equal(CameraDevice.FocusMode.FOCUS_MODE_NORMAL, CameraDevice.Instance.Focus);
            App.Execute("resume");
            Assert.Equal(CameraDevice.FocusMode.FOCUS_MODE_CONTINUOUSAUTO, CameraDevice.Instance.Focus);
        }

        [Fact]
        public void SceneOpensItsPanelOnceAndOnlyAfterEveryPackageHasLoaded()
        {
            OpenMenu();
            ARCardSceneManager.Load(new List<string> { "animalcards", "nosuch" });
            Game.Run(0.5f);
            App.Find("animalcards");
            Assert.False(Game.Shows("UIARCardScene"));

            ARCardSceneManager.Load(new List<string> { "animalcards", "animalcards" });
            Game.Until(() => Game.Shows("UIARCardScene"));
            // Opened twice, the panel would be its own history, and Back would reopen it.
            App.Execute("click Btn_Back");
            Game.Until(() => Game.Shows("UIARCardMenu") && !Game.Shows("UIARCardScene"));
        }

        [Fact]
        public void DetectedTrackedAndExtendedTrackedCountAsFoundAndOtherStatusesAsLost()
        {
            OpenMenu();
            OpenScene();
            var cat = App.Find("animalcards/cat").GetComponent<TrackableBehaviour>();
            foreach (TrackableBehaviour.Status status in Enum.GetValues(typeof(TrackableBehaviour.Status)))
            {
                cat.ChangeStatus(status);
                Engine.Frame();
                bool found = status == TrackableBehaviour.Status.DETECTED || status == TrackableBehaviour.Status.TRACKED
                    || status == TrackableBehaviour.Status.EXTENDED_TRACKED;
                Assert.Equal(found, Game.Shows("Model Root"));
                Assert.Equal(!found, Game.Shows("UIShowModel"));
            }
        }
    }
}

using System;
using System.Linq;
using Start;
using UnityEngine;
using Vuforia;
using Xunit;
using Focus = Vuforia.CameraDevice.FocusMode;
using Status = Vuforia.TrackableBehaviour.Status;

namespace Tests
{
    /// <summary>The card menu, viewer, AR scene and models, and camera focus in the AR scene.</summary>
    public class ARCardTests
    {
        static void OpenMenu(bool boot = true) { Game.OpenBook("Animal Cards", "Slot3", "UIARCardMenu", boot); }

        static void OpenScene()
        {
            App.Execute("click Btn_Scene");
            Game.Until(() => Engine.ActiveScene == "ARCard" && Game.Shows("UIARCardScene"));
        }

        [Fact]
        public void MenuShowsBackgroundOpensViewerShelfAndScene()
        {
            OpenMenu();
            Assert.True(Game.Shows("Background [image menu_animalcards]"));
            App.Execute("click Btn_View");
            Assert.True(Game.Shows("UIARCardView") && !Game.Shows("UIARCardMenu"));
            App.Execute("click Btn_Back");
            App.Execute("click Btn_Home");
            OpenMenu(false);
            OpenScene();
        }

        [Fact]
        public void ViewerPagesCardsHidingPreAndNextAtTheEnds()
        {
            OpenMenu();
            void Page(string card, bool pre, bool next) => Assert.True(Game.Shows("Text_Title \"" + card + "\"") && Game.Shows(card.ToLower() + "(Clone)")
                && Game.Shows("Btn_Pre") == pre && Game.Shows("Btn_Next") == next);
            App.Execute("click Btn_View");
            Page("Cat", false, true);
            App.Execute("click Btn_Next");
            Page("Dog", true, true);
            Assert.False(Game.Shows("cat(Clone)"));
            App.Execute("click Btn_Next");
            Page("Rabbit", true, false);
            App.Execute("click Btn_Pre");
            Page("Dog", true, true);
            App.Execute("click Btn_Back");
            Game.Until(() => Game.Shows("UIARCardMenu") && !Game.Shows("UIARCardView"));
        }

        [Fact]
        public void SceneShowsFoundCardsModelAndTheViewerWhenLost()
        {
            OpenMenu();
            OpenScene();
            var db = UnityEngine.Object.FindObjectOfType<DatabaseLoadBehaviour>();
            Assert.Equal(new[] { "animalcards" }, db.mDataSetsToLoad);
            Assert.Equal(new[] { "animalcards" }, db.mDataSetsToActivate);

            var printed = Game.Printed(() => App.Execute("track cat found"));
            var model = App.Find("animalcards/cat/Model Root/cat(Clone)");
            Assert.Equal(new Vector3(0.5f, 0.5f, 0.5f), model.transform.localScale);
            Assert.Contains("[Audio] cat(Clone) plays cat_PeiYin", printed);
            Assert.True(Game.Shows("Text_Title \"Cat\"") && !Game.Shows("UIShowModel"));

            App.Execute("track cat lost");
            Assert.False(model.activeInHierarchy);
            App.Find("UIShowModel/Model/cat(Clone)");

            // Two cards lost in one frame, their models a frame late with DLC on: the viewer shows the last.
            AppSetting.remote.enableDLC = true;
            var cards = new[] { "dog", "rabbit" }.Select(c => App.Find("animalcards/" + c).GetComponent<TrackableBehaviour>()).ToList();
            foreach (var status in new[] { Status.TRACKED, Status.NOT_FOUND }) cards.ForEach(c => c.ChangeStatus(status));
            Game.Until(() => Game.Shows("rabbit(Clone)"));
            Assert.False(Game.Shows("dog(Clone)") || Game.Shows("cat(Clone)"));

            App.Execute("click Btn_Back");
            Game.Until(() => Engine.ActiveScene == "Main" && Game.Shows("UIARCardMenu"));
        }

        [Fact]
        public void ModelsPlayVoiceOverTapActionAndSoundRotateAsSet()
        {
            OpenMenu();
            Assert.Contains("[Audio] cat(Clone) plays cat_PeiYin", Game.Printed(() => App.Execute("click Btn_View")));
            Assert.Contains("[Animator] cat(Clone) plays Sound\n[Audio] cat(Clone) plays cat_YinXiao", Game.Printed(() => App.Execute("tap cat(Clone)")));
            Assert.True(App.Find("cat(Clone)").GetComponent<DragRecognizer>().enabled);
            App.Execute("click Btn_Next");
            App.Execute("click Btn_Next");
            Assert.False(App.Find("rabbit(Clone)").GetComponent<DragRecognizer>().enabled);
        }

        [Fact]
        public void FocusModeIsSetWhenVuforiaStartsAndAgainOnResume()
        {
            var camera = CameraDevice.Instance;
            OpenMenu();
            camera.SetFocusMode(Focus.FOCUS_MODE_NORMAL);
            OpenScene();
            Game.Until(() => camera.Focus == Focus.FOCUS_MODE_CONTINUOUSAUTO);
            camera.SetFocusMode(Focus.FOCUS_MODE_NORMAL);
            App.Execute("pause");
            Assert.Equal(Focus.FOCUS_MODE_NORMAL, camera.Focus);
            App.Execute("resume");
            Assert.Equal(Focus.FOCUS_MODE_CONTINUOUSAUTO, camera.Focus);
        }

        [Fact]
        public void DetectedTrackedExtendedAreFoundOthersLost()
        {
            OpenMenu();
            OpenScene();
            var cat = App.Find("animalcards/cat").GetComponent<TrackableBehaviour>();
            foreach (Status status in Enum.GetValues(typeof(Status)))
            {
                cat.ChangeStatus(status);
                Engine.Frame();
                Assert.Equal(status >= Status.DETECTED, Game.Shows("Model Root"));
                Assert.Equal(status < Status.DETECTED, Game.Shows("UIShowModel"));
            }
        }
    }
}

using System;
using System.IO;
using Start;
using UnityEngine;
using Vuforia;
using Xunit;
using Dir = Vuforia.CameraDevice.CameraDirection;
using Status = Vuforia.TrackableBehaviour.Status;

namespace Tests
{
    /// <summary>The colouring menu and scene.</summary>
    public class ARColouringTests
    {
        static void OpenMenu(bool boot = true) { Game.OpenBook("Colour the Garden", "Slot4", "UIARGraffitiMenu", boot); }

        static void OpenScene(bool boot = true)
        {
            if (boot) OpenMenu();
            App.Execute("click Btn_Scene");
            Game.Until(() => Engine.ActiveScene == "ARGraffiti" && Game.Shows("UIARGraffitiScene"));
        }

        /// <summary>The gray page found, with the camera showing that frame file (none: no frame).</summary>
        static ARUVMappingBhvr FindPage(string frame = "")
        {
            App.Execute("camera " + frame);
            OpenScene();
            App.Execute("track flower_gray found");
            return App.Find("flower_gray/Model Root/flower").GetComponent<ARUVMappingBhvr>();
        }

        [Fact]
        public void MenuOpensDownloadQuitsOpensGuideAndScene()
        {
            OpenMenu();
            Assert.Contains("OpenURL " + AppSetting.remote.orcURL, Game.Printed(() => App.Execute("click Btn_Download")));
            App.Execute("click Btn_Home");
            Assert.True(Engine.QuitRequested);
            App.Execute("click Btn_Guide");
            Assert.True(Game.Shows("UIGuide") && !Game.Shows("UIARGraffitiMenu"));
            App.Execute("click Btn_Start");
            OpenMenu(false);
            OpenScene(false);
            App.Find("garden/flower_black");
        }

        [Fact]
        public void FoundPageLoadsItsModelOnceUnderTheTargetAndShowsItsTitle()
        {
            FindPage();
            Assert.True(Game.Shows("Text_Title \"Flower\""));
            App.Execute("track flower_gray found");
            Assert.Equal(1, App.Find("flower_gray/Model Root").transform.childCount);
            // Lost and found again before its model has come (a frame late with DLC on): it loads once.
            AppSetting.remote.enableDLC = true;
            var black = App.Find("flower_black").GetComponent<TrackableBehaviour>();
            foreach (var status in new[] { Status.TRACKED, Status.NOT_FOUND, Status.TRACKED }) black.ChangeStatus(status);
            Game.Run(0.1f);
            Assert.Equal(1, App.Find("flower_black/Model Root").transform.childCount);
        }

        [Fact]
        public void OnScreenPageGetsTheFrameOnItsPatchAfterAWaitScaledToTheImage()
        {
            // A 320x240 TGA, rows from the bottom, its first pixel red (BGR).
            var frame = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".tga");
            var tga = new byte[18 + 320 * 240 * 3];
            new byte[] { 0, 0, 2, 0, 0, 0, 0, 0, 0, 0, 0, 0, 64, 1, 240, 0, 24, 0 }.CopyTo(tga, 0);
            tga[20] = 255;
            File.WriteAllBytes(frame, tga);
            FindPage(frame);
            var patch = App.Find("flower/Patch").GetComponent<Renderer>();
            Game.Run(1.4f);
            Assert.False(patch.enabled);
            Game.Run(0.2f);
            Assert.True(patch.enabled);
            Assert.Equal(255, ((Texture2D)patch.sharedMaterial.mainTexture).GetPixels32()[0].r);
            Assert.True(Game.Shows("Patch [renderer on texture 512x256]"));
            // 320x240 in 512x256, y times 0.75 as the image is less wide than the screen.
            var material = patch.sharedMaterial;
            Assert.Equal(0.625f, material.GetFloat("_xScale"));
            Assert.Equal(0.703125f, material.GetFloat("_yScale"), 5);
            Assert.Equal(0.1875f, material.GetFloat("_xOffset"));
            Assert.Equal(0.1484375f, material.GetFloat("_yOffset"), 5);
        }

        [Fact]
        public void LostPageMovesItsModelIntoTheViewerTripledAndUpright()
        {
            var page = FindPage();
            page.transform.localEulerAngles = new Vector3(0, 30, 0);
            App.Execute("track flower_gray lost");
            Assert.Same(page.gameObject, App.Find("UIShowModel/Model/flower"));
            Assert.Equal(new Vector3(3, 3, 3), page.transform.localScale);
            Assert.Equal(Quaternion.identity, page.transform.localRotation);
            Assert.True(Game.Shows("Patch [renderer on"));
        }

        [Fact]
        public void ShareNamesTheShotAndSwitchCycles()
        {
            OpenScene();
            Assert.Contains("[Share] Screenshot @", Game.Printed(() => App.Execute("click Btn_ShareScreenshots")));
            foreach (var dir in new[] { Dir.CAMERA_FRONT, Dir.CAMERA_BACK, Dir.CAMERA_FRONT })
            {
                Assert.Contains("[Camera] stop\n[Camera] deinit\n[Camera] init " + dir + "\n[Camera] start", Game.Printed(() => App.Execute("click Btn_SwitchCam")));
                Assert.Equal(dir, CameraDevice.Instance.Direction);
            }
        }

        [Fact]
        public void FocusLossOrResumeGoesBackToTheMenu()
        {
            OpenScene();
            App.Execute("focus false");
            Game.Until(() => Engine.ActiveScene == "Main" && Game.Shows("UIARGraffitiMenu"));
            OpenScene(false);
            App.Execute("pause");
            Assert.Equal("ARGraffiti", Engine.ActiveScene);
            App.Execute("resume");
            Game.Until(() => Engine.ActiveScene == "Main" && Game.Shows("UIARGraffitiMenu"));
        }

        [Fact]
        public void PageIsOnScreenUpToTheScreensEdges()
        {
            var page = FindPage();
            bool seen = true;
            page.OnScreenIn.AddListener(() => seen = true);
            page.OnScreenOut.AddListener(() => seen = false);
            var target = App.Find("flower_gray").transform;
            var start = target.position;
            foreach (var dir in new[] { Vector3.right, Vector3.left, Vector3.forward, Vector3.back })
            {
                Vector3 a = Camera.main.WorldToScreenPoint(start + dir * 0.5f), b = Camera.main.WorldToScreenPoint(start + dir * 1.5f);
                bool x = dir.z == 0;
                float from = x ? a.x : a.y, step = (x ? b.x : b.y) - from;
                float units = ((step > 0 ? (x ? Screen.width : Screen.height) : 0) - from) / step, half = 0.5f / Math.Abs(step);
                foreach (var (move, inside) in new[] { (units - half, true), (units + half, false), (0f, true) })
                {
                    target.position = start + dir * move;
                    Engine.Frame();
                    Assert.Equal(inside, seen);
                }
            }
        }
    }
}

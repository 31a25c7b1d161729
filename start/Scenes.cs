using UnityEngine;

namespace Start
{
    /// <summary>Builds each scene that SceneManager.LoadScene names, as Unity's scene files would.</summary>
    public static class Scenes
    {
        public static void Build(string sceneName)
        {
            switch (sceneName)
            {
                case "Welcome": Welcome(); break;
                case "Main": break;
                case "QRScanner": QRScanner(); break;
                case "ARCard": AR<ARCardSceneManager>(); break;
                case "ARGraffiti": AR<ARGraffitiSceneManager>(); break;
            }
        }

        /// <summary>GameMain with ResPool and DataPool on one object, and the UIManager with its canvas.</summary>
        static void Welcome()
        {
            var main = new GameObject("GameMain");
            main.SetActive(false);
            var game = main.AddComponent<GameMain>();
            game.domainName = App.Options.DomainName;
            game.ClearAllPreffOnAwake = App.Options.ClearPrefs;
            main.AddComponent<ResPool>();
            main.AddComponent<DataPool>();

            var ui = new GameObject("UIManager");
            ui.SetActive(false);
            ui.AddComponent<UIManager>();
            var canvas = new GameObject("Canvas");
            canvas.AddComponent<Canvas>();
            canvas.transform.SetParent(ui.transform, false);

            main.SetActive(true);
            ui.SetActive(true);
        }

        /// <summary>The AR camera: Vuforia's camera with the QR scanner.</summary>
        static void QRScanner()
        {
            var camera = new GameObject("ARCamera");
            camera.tag = "MainCamera";
            camera.AddComponent<Camera>();
            camera.AddComponent<Vuforia.VuforiaBehaviour>();
            camera.AddComponent<QRScannerBhvr>();
        }

        /// <summary>The AR camera, looking down on the table, and the scene's manager.</summary>
        static void AR<T>() where T : ARSceneManager
        {
            var cam = new GameObject("ARCamera") { tag = "MainCamera" };
            cam.transform.localEulerAngles = new Vector3(90, 0, 0);
            cam.AddComponent<Camera>();
            cam.AddComponent<Vuforia.VuforiaBehaviour>();
            cam.AddComponent<Vuforia.DatabaseLoadBehaviour>();
            cam.AddComponent<VuforiaFocusMode>();
            new GameObject("SceneManager").AddComponent<T>();
        }
    }
}

// Stand-in for Vuforia's camera (VuforiaBehaviour, CameraDevice, Image). Vuforia, the AR device's
// SDK, can't be had: the camera "starts" when the AR camera's VuforiaBehaviour starts, prints what
// it is told, and pauses with the engine's OnApplicationPause. Its frames are read from an image
// file (the start's `camera FILE` command).
using System;
using System.Collections.Generic;
using System.IO;
using StbImageSharp;
using UnityEngine;

namespace Vuforia
{
    public class VuforiaBehaviour : MonoBehaviour
    {
        public static VuforiaBehaviour Instance { get; private set; }

        readonly List<Action> mStarted = new List<Action>();
        readonly List<Action<bool>> mPaused = new List<Action<bool>>();
        bool mCameraStarted;

        void Awake() { Instance = this; }

        /// <summary>Called at once when the camera has already started.</summary>
        public void RegisterVuforiaStartedCallback(Action callback)
        {
            mStarted.Add(callback);
            if (mCameraStarted) callback();
        }

        public void RegisterOnPauseCallback(Action<bool> callback) { mPaused.Add(callback); }

        /// <summary>Runs after every Start of the scene's first frame, as the device camera comes up later.</summary>
        void Update()
        {
            if (mCameraStarted) return;
            CameraDevice.Instance.Init(CameraDevice.CameraDirection.CAMERA_DEFAULT);
            CameraDevice.Instance.Start();
            mCameraStarted = true;
            foreach (var callback in mStarted.ToArray()) callback();
        }

        void OnApplicationPause(bool paused)
        {
            foreach (var callback in mPaused.ToArray()) callback(paused);
        }

        void OnDestroy()
        {
            if (Instance == this) Instance = null;
            CameraDevice.Instance.Stop();
            CameraDevice.Instance.Deinit();
        }
    }

    public class CameraDevice
    {
        public enum FocusMode { FOCUS_MODE_NORMAL, FOCUS_MODE_TRIGGERAUTO, FOCUS_MODE_CONTINUOUSAUTO, FOCUS_MODE_INFINITY, FOCUS_MODE_MACRO }

        public enum CameraDirection { CAMERA_DEFAULT, CAMERA_BACK, CAMERA_FRONT }

        public static CameraDevice Instance { get; } = new CameraDevice();

        public CameraDirection Direction { get; private set; }
        public FocusMode Focus { get; private set; }

        public bool Init(CameraDirection direction)
        {
            Direction = direction;
            Console.WriteLine("[Camera] init " + direction);
            return true;
        }

        public bool Deinit()
        {
            mFormats.Clear();
            Console.WriteLine("[Camera] deinit");
            return true;
        }

        public bool Start()
        {
            Console.WriteLine("[Camera] start");
            return true;
        }

        public bool Stop()
        {
            Console.WriteLine("[Camera] stop");
            return true;
        }

        public bool SetFocusMode(FocusMode mode)
        {
            Focus = mode;
            Console.WriteLine("[Camera] focus " + mode);
            return true;
        }

        readonly HashSet<Image.PIXEL_FORMAT> mFormats = new HashSet<Image.PIXEL_FORMAT>();

        string mFrameFile;

        /// <summary>The image file the camera sees; none, no frame. The renderer shows it too.</summary>
        public string FrameFile
        {
            get { return mFrameFile; }
            set
            {
                mFrameFile = value;
                VuforiaRenderer.Instance.SetFrame(File.Exists(value) ? Texture2D.FromFile(value, Path.GetFileName(value)) : null);
            }
        }

        public bool SetFrameFormat(Image.PIXEL_FORMAT format, bool enabled)
        {
            if (enabled) mFormats.Add(format); else mFormats.Remove(format);
            Console.WriteLine("[Camera] frame format " + format + (enabled ? " on" : " off"));
            return true;
        }

        /// <summary>The frame file in a registered format (grayscale, RGB888 or RGBA8888), top row first.</summary>
        public Image GetCameraImage(Image.PIXEL_FORMAT format)
        {
            var components = format == Image.PIXEL_FORMAT.GRAYSCALE ? ColorComponents.Grey
                : format == Image.PIXEL_FORMAT.RGB888 ? ColorComponents.RedGreenBlue
                : format == Image.PIXEL_FORMAT.RGBA8888 ? ColorComponents.RedGreenBlueAlpha : ColorComponents.Default;
            if (!mFormats.Contains(format) || components == ColorComponents.Default || !File.Exists(FrameFile)) return null;
            var frame = ImageResult.FromMemory(File.ReadAllBytes(FrameFile), components);
            return new Image { Pixels = frame.Data, Width = frame.Width, Height = frame.Height, BufferWidth = frame.Width };
        }
    }

    public class Image
    {
        public enum PIXEL_FORMAT { UNKNOWN_FORMAT, RGB565, RGB888, GRAYSCALE, RGBA8888 }

        public byte[] Pixels { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
        public int BufferWidth { get; set; }
    }
}

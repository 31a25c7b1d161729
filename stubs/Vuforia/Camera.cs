// Stand-in for Vuforia's camera (VuforiaBehaviour, CameraDevice, Image). Vuforia, the AR device's
// SDK, can't be had; the locked-book issue completes the camera's work.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Vuforia
{
    public class VuforiaBehaviour : MonoBehaviour
    {
        public static VuforiaBehaviour Instance { get; private set; }

        readonly List<Action> mStarted = new List<Action>();
        readonly List<Action<bool>> mPaused = new List<Action<bool>>();

        void Awake() { Instance = this; }

        public void RegisterVuforiaStartedCallback(Action callback) { mStarted.Add(callback); }

        public void RegisterOnPauseCallback(Action<bool> callback) { mPaused.Add(callback); }
    }

    public class CameraDevice
    {
        public enum FocusMode { FOCUS_MODE_NORMAL, FOCUS_MODE_TRIGGERAUTO, FOCUS_MODE_CONTINUOUSAUTO, FOCUS_MODE_INFINITY, FOCUS_MODE_MACRO }

        public enum CameraDirection { CAMERA_DEFAULT, CAMERA_BACK, CAMERA_FRONT }

        public static CameraDevice Instance { get; } = new CameraDevice();

        public bool Init(CameraDirection direction) { return true; }
        public bool Deinit() { return true; }
        public bool Start() { return true; }
        public bool Stop() { return true; }
        public bool SetFocusMode(FocusMode mode) { return true; }
        public bool SetFrameFormat(Image.PIXEL_FORMAT format, bool enabled) { return true; }
        public Image GetCameraImage(Image.PIXEL_FORMAT format) { return null; }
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

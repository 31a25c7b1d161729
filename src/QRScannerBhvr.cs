using System.Collections;
using UnityEngine;


using Vuforia;
using ZXing;
using System;

/// <summary>
/// Polls the Vuforia camera for a QR code every half second and stops after the first hit.
/// </summary>
public class QRScannerBhvr : MonoBehaviour {
    static public Result LastResult;
    /// <summary>
    /// Cleared after one call, so a handler fires at most once per assignment.
    /// </summary>
    static public Action OnFinished;//当识别码识别完后的事件处理函数

    private bool isQuit = false;
    // Use this for initialization
    void Start() {
        VuforiaBehaviour.Instance.RegisterVuforiaStartedCallback(OnVuforiaStarted);//vuforia初始化的进度毁掉，代表vuforia初始化完成
        VuforiaBehaviour.Instance.RegisterOnPauseCallback(OnPaused);//暂停回调
        StartCoroutine(ScanQRCode());//协程每秒检测
    }
    private void OnPaused(bool paused) {
        if (!paused) {// resumed
            // Set again autofocus mode when app is resumed
            CameraDevice.Instance.SetFocusMode(Vuforia.CameraDevice.FocusMode.FOCUS_MODE_CONTINUOUSAUTO);
        }
    }

    #region 自动对焦
    // Flag to check whether format already set
    private bool m_RegisteredFormat = false;
    // Pixel format enum value that we are targeting
    private Vuforia.Image.PIXEL_FORMAT m_PixelFormat = Vuforia.Image.PIXEL_FORMAT.GRAYSCALE;

    //是在vuforia初始化之后再注册相机的格式以及对焦模式
    public void OnVuforiaStarted() {
        // Try register camera image format
        if (!m_RegisteredFormat) {
            // The grayscale format must be registered before GetCameraImage can return frames in
            // it.
            CameraDevice.Instance.SetFrameFormat(m_PixelFormat, true);
            // Force autofocus 强制自动对焦
            CameraDevice.Instance.SetFocusMode(
                    CameraDevice.FocusMode.FOCUS_MODE_CONTINUOUSAUTO);
            m_RegisteredFormat = true;
        }
    }
    #endregion

    IEnumerator ScanQRCode() {
        while (!isQuit) {
            yield return new WaitForSeconds(0.5f);//vuforia game object initialized callback 应该早于vuforia启动的 真正初始化
            // Until Vuforia has started, a tick only waits for the next one.
            if (!m_RegisteredFormat) {
                continue;
            }
            Image image = CameraDevice.Instance.GetCameraImage(m_PixelFormat);
            bool success = ResolveQRCode(image);
            if (success) {
                isQuit = true;
                if (OnFinished != null) {
                    OnFinished();
                    OnFinished = null;
                }
            }
        }
    }

    public bool ResolveQRCode(Image img) {
        if (img == null) {
            return false;
        }
        BarcodeReader reader = new BarcodeReader();
        // BufferWidth is used as the row width because the buffer may be wider than Width.
        Result result = reader.Decode(img.Pixels, img.BufferWidth, img.Height, ZXing.RGBLuminanceSource.BitmapFormat.Gray8);
        // Decoded barcodes of other formats are ignored and scanning continues.
        if (result != null && result.BarcodeFormat == BarcodeFormat.QR_CODE) {
            LastResult = result;
            return true;
        }
        return false;
    }
}

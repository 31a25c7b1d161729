/*
 * Switches the Vuforia camera between front and back by flipping a static direction and restarting
 * the device: the camera is stopped and deinitialized, Init runs with the new direction, and the
 * camera is started again.
 */
using UnityEngine;
using Vuforia;

public class GlobalFunction {
    static CameraDevice.CameraDirection mCamDir;

    public static void SwitchCamDir() {

        // DEFAULT and BACK both switch to FRONT, and FRONT switches to BACK; any other value keeps
        // its direction but still restarts the camera.
        switch (mCamDir)
        {
            case CameraDevice.CameraDirection.CAMERA_DEFAULT:
                mCamDir = CameraDevice.CameraDirection.CAMERA_FRONT;
                break;
            case CameraDevice.CameraDirection.CAMERA_BACK:
                mCamDir = CameraDevice.CameraDirection.CAMERA_FRONT;
                break;
            case CameraDevice.CameraDirection.CAMERA_FRONT:
                mCamDir = CameraDevice.CameraDirection.CAMERA_BACK;
                break;
            default:
                break;
        }
            CameraDevice.Instance.Stop();
            CameraDevice.Instance.Deinit();

            CameraDevice.Instance.Init(mCamDir);
            // Start camera again
            CameraDevice.Instance.Start();
        
    }
}

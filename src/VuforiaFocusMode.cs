using UnityEngine;


/// <summary>
/// Applies FocusMode when Vuforia starts and again each time the app resumes from pause.
/// </summary>
public class VuforiaFocusMode : MonoBehaviour 
{
	public Vuforia.CameraDevice.FocusMode FocusMode = Vuforia.CameraDevice.FocusMode.FOCUS_MODE_CONTINUOUSAUTO;


	// Use this for initialization
	void Start() 
	{
		Vuforia.VuforiaBehaviour.Instance.RegisterVuforiaStartedCallback(OnVuforiaStarted);
		Vuforia.VuforiaBehaviour.Instance.RegisterOnPauseCallback(OnPaused);
	}


	void OnVuforiaStarted()
	{
		Vuforia.CameraDevice.Instance.SetFocusMode(FocusMode);
	}


	void OnPaused(bool paused)
	{
		if (!paused) // resumed
		{
			// Set again autofocus mode when app is resumed
			Vuforia.CameraDevice.Instance.SetFocusMode(FocusMode);
		}
	}
}

/// <summary>
/// Holds the string names used to load scenes and open UI panels, plus two AC_ entries. GameMain
/// passes SCENE_MAIN to SceneManager.LoadScene and UI_UIBOOKSHELF to UIManager.OpenPanel, so each
/// value must match the name of the scene or panel it opens.
/// </summary>
public class ConstNames {
	public const string SCENE_QRSCANNER     = "QRScanner";
	public const string SCENE_MAIN          = "Main";
	public const string SCENE_ARCARD        = "ARCard";
	public const string SCENE_WELCOME 		= "Welcome";
	public const string SCENE_ARGRAFFITI    = "ARGraffiti";
	public const string UI_ACTIVATIONHELPER = "UIActivationHelper";
	public const string UI_SPLASHSCREEN     = "UISplashScreen";
	public const string UI_UIBOOKSHELF      = "UIBookShelf";
	public const string UI_ARCARDMENU       = "UIARCardMenu";
	public const string UI_ARCARDVIEW       = "UIARCardView";
	public const string UI_ARCARDSCENE      = "UIARCardScene";
	public const string UI_SHOWMODEL        = "UIShowModel";
	public const string UI_PROMPT           = "UIPrompt";

	public const string AC_IDLE = "Idle";
	public const string AC_SOUND = "Sound";
}

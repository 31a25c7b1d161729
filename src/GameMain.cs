/*
 * Boots the app through a persistent object that sets up logging and remote settings and shows the
 * splash screen. It then downloads the remote app config and optional DLC, loads the main scene,
 * and opens the guide on first launch or the bookshelf otherwise. It also drives FrameFuncManager
 * each Update and FixedFrameManager each FixedUpdate.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using UnityEngine.SceneManagement;


public class GameMain : MonoBehaviour {

    public string domainName = "http://dlc.content.example/";

	public const string IsFirstEnterGameKey = "IsFirstOpenKey";


	public bool ClearAllPreffOnAwake;

	public static GameMain Instance
	{
		get;
		set;
	}

	void Awake () {
		if (ClearAllPreffOnAwake) {
			PlayerPrefs.DeleteAll ();
		}
		Debug.SetLogLevel(Debug.Level_Error_Warning_Log);
		AppSetting.remote = new RemoteSetting ();
		Instance = this;
		DontDestroyOnLoad (gameObject);
	}


    IEnumerator Start()
    {
        UIManager.Instance.OpenPanel("UISplashScreen");

        yield return new WaitForSeconds(1);

	    bool NetWorkReachable = !(Application.internetReachability == NetworkReachability.NotReachable);
	    // The key defaults to 1 when absent, so a fresh install counts as a first launch until the
	    // end of Start stores 0.
	    bool isFirstEnterGame = PlayerPrefs.GetInt (IsFirstEnterGameKey, 1) == 1;

	    // Only a first launch with no network stops at the prompt; a later offline launch still
	    // tries the download and keeps the defaults.
	    if (!NetWorkReachable && isFirstEnterGame) {
		    UIManager.Instance.OpenPanel<UIPrompt>(null, true);
	    }
	    else {
		    string path = string.Format ("{0}appconfig/{1}.{2}.json", domainName, Application.bundleIdentifier, Application.platform.ToString().ToLower());
		    WWW www = new WWW (path);
		    yield return www;
		    if(string.IsNullOrEmpty(www.error)){
			    // FromJsonOverwrite replaces only the fields present in the JSON, so missing
			    // fields keep the RemoteSetting defaults set in Awake.
			    JsonUtility.FromJsonOverwrite(www.text,AppSetting.remote);
		    }

			if (ResPool.Instance.EnableDLC) {
				yield return StartCoroutine (ResPool.Instance.LoadRemoteRes ());
			}

			yield return new WaitForSeconds (1);

			SceneManager.LoadScene( ConstNames.SCENE_MAIN);

		    if (isFirstEnterGame) {
			    UIManager.Instance.OpenPanel<UIGuide>();
		    }
		    else {
			    UIManager.Instance.OpenPanel (ConstNames.UI_UIBOOKSHELF);
		    }
		    PlayerPrefs.SetInt (IsFirstEnterGameKey, 0);

			   
	    }
	}

	// Update is called once per frame
	void Update () {
		FrameFuncManager.Update();

	}

	void FixedUpdate () {
		FixedFrameManager.FixedUpdate();
	}
}

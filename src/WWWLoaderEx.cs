/*
 * Fetches a named resource through Unity's WWW on a lazily created host object that survives scene
 * loads, then reports success or failure through callbacks. Load queues the chosen callback with
 * FixedFrameManager.Add and returns the Coroutine. LoadNoFrame calls it directly and returns
 * nothing. Both reject null, empty or CRLF-containing names and resolve the name with
 * ResourcePath.URI.
 */
using UnityEngine;
using System.Collections;
using System;

public sealed class WWWLoaderEx : MonoBehaviour 
{
	private static WWWLoaderEx m_instance = null;
	/// <summary>
	/// Created on first access; every load coroutine runs on this instance.
	/// </summary>
	public static WWWLoaderEx Instance
	{
		get { 
			if (m_instance == null)
			{
				GameObject go = new GameObject("_WWWLoader");
				DontDestroyOnLoad(go);
				m_instance = go.AddComponent<WWWLoaderEx>();
			}
			return m_instance; 
		}
	}
	
	public static Coroutine Load(string fileName, System.Action<WWW> loaded, System.Action<WWW> error)
	{
		if(string.IsNullOrEmpty(fileName)||fileName.Contains("\r\n"))
		{
			Debug.LogError("WWW Loader can not load res , beacuse the parameter is error");
			// On rejected input the caller gets null and neither callback runs.
			return null;
		}
        string uri = ResourcePath.URI(fileName);
        WWW www = new WWW(uri);
        return Instance.StartCoroutine(Instance.WaitForLoad(www, loaded, error));
	}
	
	private IEnumerator WaitForLoad(WWW www, Action<WWW> loaded, Action<WWW> error)
	{
		yield return www;
		
		// Success needs completion, full progress and an empty error; anything else takes the
		// error path.
		if(www.isDone && www.progress == 1 && string.IsNullOrEmpty(www.error))
		{
			// The callback is queued, not called within this coroutine step.
			FixedFrameManager.Add(delegate ()
            {
                loaded(www);
                return true;
            });
		}
		else
		{
            Debug.LogError(www.error + ",url:" + www.url);
            FixedFrameManager.Add(delegate ()
            {
                error(www);
                return true;
            });
        }
	}
    public static void LoadNoFrame(string fileName, Action<WWW> loaded, Action<WWW> error)
    {
        if (string.IsNullOrEmpty(fileName) || fileName.Contains("\r\n"))
        {
            Debug.LogError("WWW Loader can not load res , beacuse the parameter is error:"+fileName);
            return;
        }
        string uri = ResourcePath.URI(fileName);
        WWW www = new WWW(uri);
        Instance.StartCoroutine(Instance.WaitForLoadNoFrame(www, loaded, error));
    }

    private IEnumerator WaitForLoadNoFrame(WWW www, Action<WWW> loaded, Action<WWW> error)
    {
        yield return www;

        if (www.isDone && www.progress == 1 && string.IsNullOrEmpty(www.error))
        {
            // Called immediately, unlike Load's queued callbacks.
            loaded(www);
        }
        else
        {
            Debug.LogError(www.error);
            error(www);
        }
    }
}

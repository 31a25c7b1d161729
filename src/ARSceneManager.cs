/*
 * Passes a list of data-set package names across a scene load through a static field. On Awake,
 * the new scene's manager queues each name for Vuforia to load and activate, and instantiates that
 * package's prefab through ResPool. A pending counter reaches zero only after every requested
 * prefab has loaded, and at that point subclasses get LoadActiveTargetComplete.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Vuforia;


public abstract class ARSceneManager : MonoBehaviour
{
    private static List<string> mDataSetsList = null;

    /// <summary>
    /// Searches the scene on every access rather than caching the component.
    /// </summary>
    public DatabaseLoadBehaviour DBLBhvr
    {
        get 
        { 
            return FindObjectOfType<DatabaseLoadBehaviour>(); 
        } 
    }

    /// <summary>
    /// 是否已经注册了Format回调
    /// </summary>
    private bool m_RegisteredFormat;
    private int loadActiveTargetCount;


    protected static void Load(List<string> dataSetsList, string sceneName)
    {
        mDataSetsList = dataSetsList;
        SceneManager.LoadScene(sceneName);
    }


    protected virtual void Awake()
    {
        DBLBhvr.AddExternalDatasetSearchDir(ResourcePath.DLCPath);
        if (null != mDataSetsList)
        {
            foreach (string packageName in mDataSetsList)
            {
                // Counted before the request so the total is known up front; a package whose
                // prefab comes back null never decrements it, so completion is then not raised.
                ++loadActiveTargetCount;
                SetActiveTarget(packageName);
            }
        }
    }

    protected virtual void SetActiveTarget(string packageName) 
    {
        DBLBhvr.mDataSetsToLoad.Add(packageName);
        DBLBhvr.mDataSetsToActivate.Add(packageName);
        ResPool.Instance.Load<GameObject>(packageName, ResType.Package, (GameObject pGo) => 
        {
            if(null == pGo) 
            {
                Debug.LogError(packageName);
                return;
            }  
            GameObject go = Instantiate(pGo);
            go.name = packageName;
            --loadActiveTargetCount;
            if (loadActiveTargetCount == 0)
            {
                LoadActiveTargetComplete();
            }  
        }, packageName);      
    }


    protected virtual void LoadActiveTargetComplete()
    {
    }


    protected virtual void OnDestroy()
    {
        // Cleared so a later scene load does not reuse this list.
        mDataSetsList = null;
	}
}

/*
 * Controls the ARGraffiti scene: Load hands the data sets to the base loader under that scene
 * name, and resuming the app or losing focus sends it back to Main with the graffiti menu.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class ARGraffitiSceneManager : ARSceneManager
{
    #region Static

    public static void Load(List<string> dataSetsList)
    {
        // go the ARGraffiti scene
        Load(dataSetsList, "ARGraffiti");
    }

    #endregion

    void OnApplicationPause(bool pauseStatus)
    {
        if (!pauseStatus)
        {
            GoToMenu();
        }
    }

    void OnApplicationFocus(bool focusStatus)
    {
        if (!focusStatus)
        {
            GoToMenu();
        }
    }

    private void GoToMenu()
    {
        // The panel is opened right after the scene load is queued; UIManager survives scene
        // loads, so the call still lands.
        SceneManager.LoadScene("Main");
        UIManager.Instance.OpenPanel<UIARGraffitiMenu>();
    }

    protected override void LoadActiveTargetComplete()
    {
        base.LoadActiveTargetComplete();

        // 开启相应的三维显示
        UIManager.Instance.OpenPanel<UIARGraffitiScene>();
    }
}

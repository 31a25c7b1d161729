/*
 * Opens the ARCard scene with the given data sets and, once all their package objects exist, opens
 * the UIARCardScene panel.
 */
using UnityEngine;


public class ARCardSceneManager : ARSceneManager
{
    public static void Load(System.Collections.Generic.List<string> dataSetsList)
    {
        Load(dataSetsList, "ARCard");
    }


    protected override void LoadActiveTargetComplete()
    {
        base.LoadActiveTargetComplete();
        UIManager.Instance.OpenPanel<UIARCardScene>();
    }
}

/*
 * Menu panel for a graffiti book. Its buttons quit the application, open the guide, open the
 * configured download address, or load the graffiti AR scene for the current book's package.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIARGraffitiMenu : UIBhvr {
    public Button ui_Btn_Scene;//进入场景
    public Button ui_Btn_Guide;//弹出提示
    public Button ui_Btn_Home;//退出app
    public Button ui_Btn_Download;//下载

    protected override void Start() {
        AutoSetGoProperty(this);
    }

    protected override void AddListener() {
        base.AddListener();
        ui_Btn_Home.onClick.AddListener(BtnHomeOnClick);
        ui_Btn_Scene.onClick.AddListener(BtnSceneOnClick);
        ui_Btn_Guide.onClick.AddListener(BtnGuideOnClick);
        ui_Btn_Download.onClick.AddListener(BtnDownloadOnClick);
    }

    protected override void RemoveListener() {
        base.RemoveListener();
        ui_Btn_Home.onClick.RemoveAllListeners();
        ui_Btn_Scene.onClick.RemoveAllListeners();
        ui_Btn_Guide.onClick.RemoveAllListeners();
        ui_Btn_Download.onClick.RemoveAllListeners();
    }

    private void BtnHomeOnClick() {
        Application.Quit();
    }

    private void BtnGuideOnClick() {
        UIManager.Instance.OpenPanel<UIGuide>(null, false);
    }

    private void BtnDownloadOnClick() {
        Application.OpenURL(AppSetting.remote.orcURL);
    }

    private void BtnSceneOnClick() {
        GotoScene();
        // Listeners are removed once the scene load starts, so repeated taps do not load it again.
        RemoveListener();
    }

    private void GotoScene() {
        List<string> packages = new List<string>();
        packages.Add(DataPool.Instance.CurrentBook.res_id);
        // The scene gets a one-item package list holding the current book's res_id.
        ARGraffitiSceneManager.Load(packages);
    }

    private void Update() {
    }
}

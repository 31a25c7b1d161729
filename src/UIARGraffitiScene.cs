/*
 * Overlay for the graffiti AR scene, with back, screenshot-share and camera-switch buttons. It
 * opens a model viewer panel beneath its widgets and keeps it hidden while a target is tracked.
 * When tracking is lost, it shows the viewer with the page's model taken from the scene. Tracking
 * arrives through static events that are added and removed with the listeners.
 */
using AOT;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UIARGraffitiScene : UIBhvr {
    public Button ui_Btn_Back;
    public Text ui_Text_Title;
    public Button ui_Btn_ShareScreenshots;
    public Button ui_Btn_SwitchCam;
     UIShowModel mUIShowModel;
    MARCard mARCard;
    ARUVMappingBhvr mBhvr;

    protected override void Start() {
        AutoSetGoProperty(this);
        UIManager.Instance.OpenPanel("UIShowModel", LoadShowModelComplete, true);
    }

    void LoadShowModelComplete(GameObject go) {
        mUIShowModel = go.GetComponent<UIShowModel>();
        go.transform.SetAsFirstSibling();
        // The viewer starts hidden and without its background, so the camera image shows until
        // tracking is lost.
        mUIShowModel.ui_Background.gameObject.SetActive(false);
        mUIShowModel.gameObject.SetActive(false);
    }

    protected override void AddListener() {
        base.AddListener();
        ui_Btn_Back.onClick.AddListener(BtnBackOnClick);
        Vuforia.ARGraffitiTrackableEventHandler.OnTracked += OnTrackingFound;
        Vuforia.ARGraffitiTrackableEventHandler.OnLosted += OnTrackingLost;
        ui_Btn_ShareScreenshots.onClick.AddListener(BtnScreenshotsOnClick);
        ui_Btn_SwitchCam.onClick.AddListener(BtnSwitchCamOnClick);
    }

    protected override void RemoveListener() {
        Vuforia.ARGraffitiTrackableEventHandler.OnTracked -= OnTrackingFound;
        Vuforia.ARGraffitiTrackableEventHandler.OnLosted -= OnTrackingLost;
        ui_Btn_ShareScreenshots.onClick.RemoveAllListeners();
        ui_Btn_SwitchCam.onClick.RemoveAllListeners();
    }

    private void BtnBackOnClick() {
        RemoveListener();
        UIManager.Instance.Backward();
        SceneManager.LoadScene("Main");
    }

    private void BtnSwitchCamOnClick() {
        GlobalFunction.SwitchCamDir();
    }

    private void BtnScreenshotsOnClick() {
        // The share caption carries the current local date and time in DateTime's default string
        // form.
        MobileNative.ShareScreenshot("Screenshot @" + System.DateTime.Now);
    }

    private void OnTrackingFound(string packageName, string id) {
        mARCard = MARCardProxy.GetByID(packageName, id);
        if (mARCard != null) {
            ui_Text_Title.text = mARCard.name;
        }
        if (mUIShowModel != null) {
            mUIShowModel.gameObject.SetActive(false);
        }
    }

    private void OnTrackingLost(string packageName, string id) {
        if (mUIShowModel != null) {
            mUIShowModel.gameObject.SetActive(true);
            // The page's root is found by object name, which must equal the package name the
            // tracking event reports.
            var graffitiRoot = GameObject.Find(packageName) ;
            // The true argument includes inactive children, so a model hidden while off target is
            // still found.
            var bhvr = graffitiRoot.GetComponentInChildren<ARUVMappingBhvr>(true);
            // The model is enlarged threefold for the viewer; it leaves the page's root, so the next
            // find loads a fresh one.
            if (bhvr != null) {
                //启动显示
                bhvr.ShowRenderers(true);
                //取消动画
                bhvr.enabled = false;
                //设置大小
                bhvr.gameObject.transform.localScale *= 3;
                //设置角度
                bhvr.gameObject.transform.localEulerAngles = Vector3.zero;
                // A model at scale (1,1,1) arrives here at (3,3,3) with zero rotation.
                mUIShowModel.ViewModel(bhvr.gameObject);
            }
        }
    }

    private void Update() {
    }
}

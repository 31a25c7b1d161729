/*
 * Overlay for the AR card scene. It keeps a hidden model viewer panel beneath its own widgets and
 * reacts to static tracking events. When a card is found, the title shows the card's name and the
 * viewer hides; when it is lost, the viewer reappears with that card's model.
 */
using AOT;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UIARCardScene : UIBhvr {
    public Button ui_Btn_Back;
    public Text ui_Text_Title;
    UIShowModel mUIShowModel;
    MARCard mARCard;

    protected override void Start() {
        AutoSetGoProperty(this);
        UIManager.Instance.OpenPanel("UIShowModel", LoadShowModelComplete, true);
    }

    void LoadShowModelComplete(GameObject go) {
        mUIShowModel = go.GetComponent<UIShowModel>();
        // Moving it to first sibling makes it draw before, and so under, its siblings.
        go.transform.SetAsFirstSibling();
        mUIShowModel.ui_Background.gameObject.SetActive(false);
        mUIShowModel.gameObject.SetActive(false);
    }

    protected override void AddListener() {
        base.AddListener();
        ui_Btn_Back.onClick.AddListener(BtnBackOnClick);
        // These events are static, so they must come off in RemoveListener, which the back button
        // and OnDestroy both call.
        Vuforia.ARCardTrackableEventHandler.OnTracked += OnTrackingFound;
        Vuforia.ARCardTrackableEventHandler.OnLosted += OnTrackingLost;
    }

    protected override void RemoveListener() {
        Vuforia.ARCardTrackableEventHandler.OnTracked -= OnTrackingFound;
        Vuforia.ARCardTrackableEventHandler.OnLosted -= OnTrackingLost;
        ui_Btn_Back.onClick.RemoveAllListeners();
    }

    private void BtnBackOnClick() {
        RemoveListener();
        UIManager.Instance.Backward();
        // Main loads after the UI stack steps back.
        SceneManager.LoadScene("Main");
    }

    private void OnTrackingFound(string packageName, string id) {
        mARCard = MARCardProxy.GetByID(packageName, id);
        // A target with no card data leaves the title as it is.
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
            mUIShowModel.ViewModel(packageName, id);
        }
    }

    private void Update() {
    }
}

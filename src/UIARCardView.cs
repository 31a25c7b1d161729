/*
 * Browses the current book's cards one at a time in a model viewer panel. Awake loads the card
 * list and opens the viewer. Once the viewer exists, ViewModel shows the card at mViewIndex, and
 * the Next and Pre buttons move that index.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIARCardView : UIBhvr {
    public Text ui_Text_Title;
    public Button ui_Btn_Back;
    public Button ui_Btn_Next;
    public Button ui_Btn_Pre;
    private UIShowModel mUIShowModel;

    MBook mBook;
    List<MARCard> mARCardList;
    int mViewIndex;
    int mViewCount;

    bool isFirst { get { return mViewIndex == 0; } }
    /// <summary>
    /// For an empty list both isFirst and isLast are true, so both buttons hide and nothing is shown.
    /// </summary>
    bool isLast { get { return mViewIndex >= mViewCount - 1; } }


    protected override void Awake() {
        base.Awake();
        // Bindings and listeners are set up here in Awake rather than in Start.
        AutoSetGoProperty(this);
        mBook = DataPool.Instance.CurrentBook;
        string package = mBook.res_id;
        mARCardList = MARCardProxy.GetList(package);
        mViewCount = mARCardList.Count;
        // The viewer opens asynchronously, so the first card is shown from its completion
        // callback.
        UIManager.Instance.OpenPanel("UIShowModel", OnUIShowModelComplete, true);
    }

    private void OnUIShowModelComplete(GameObject go) {
        mUIShowModel = go.GetComponent<UIShowModel>();
        go.transform.SetAsFirstSibling();
        ViewModel();
    }

    private void ViewModel() {
        // Until the viewer panel has loaded, calls do nothing; OnUIShowModelComplete calls this
        // again once it has.
        if (mUIShowModel == null) {
            return;
        }
        // The buttons follow the index: with three cards, index 0 hides Pre, index 2 hides Next,
        // and index 1 shows both.
        ui_Btn_Pre.gameObject.SetActive(!isFirst);
        ui_Btn_Next.gameObject.SetActive(!isLast);
        if (mViewCount == 0) {
            return;
        }
        var card = mARCardList[mViewIndex];
        mUIShowModel.ViewModel(card.package, card.id);
        ui_Text_Title.text = card.name;
    }

    protected override void Start() {
        base.Start();
    }

    protected override void AddListener() {
        base.AddListener();
        ui_Btn_Back.onClick.AddListener(OnBtnBackClick);
        ui_Btn_Next.onClick.AddListener(OnBtnNextClick);
        ui_Btn_Pre.onClick.AddListener(OnBtnPreClick);
    }

    protected override void RemoveListener() {
        base.RemoveListener();
        ui_Btn_Back.onClick.RemoveAllListeners();
        ui_Btn_Next.onClick.RemoveAllListeners();
        ui_Btn_Pre.onClick.RemoveAllListeners();
    }

    void OnBtnBackClick() {
        RemoveListener();
        UIManager.Instance.Backward();
    }

    void OnBtnNextClick() {
        // Next is ignored while the model panel or its first model is still loading.
        if (mUIShowModel == null || mUIShowModel.isFirstLoad) {
            return;
        }
        mViewIndex++;
        ViewModel();
    }

    void OnBtnPreClick() {
        // Relies on Pre being hidden at the first card to keep the index from going below zero.
        mViewIndex--;
        ViewModel();
    }

    private void Update() {
    }
}

/*
 * Menu panel for the current book. It shows the book's menu background, and its buttons open the
 * bookshelf, open the card viewer, or load the AR card scene for the book's package.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UIARCardMenu : UIBhvr {
    public Button ui_Btn_Scene;
    public Button ui_Btn_View;
    public Button ui_Btn_Home;
    public Image ui_Background;

    private MBook mCurMbook {
        get { return DataPool.Instance.CurrentBook; }
    }

    /// <summary>
    /// AutoSetGoProperty binds the ui_ fields and registers the button listeners, so it must run
    /// before Refresh uses ui_Background.
    /// </summary>
    protected override void Start() {
        AutoSetGoProperty(this);
        Refresh();
    }

    protected override void AddListener() {
        base.AddListener();
        ui_Btn_Home.onClick.AddListener(BtnHomeOnClick);
        ui_Btn_Scene.onClick.AddListener(BtnSceneOnClick);
        ui_Btn_View.onClick.AddListener(BtnViewOnClick);
    }

    protected override void RemoveListener() {
        base.RemoveListener();
        ui_Btn_Home.onClick.RemoveAllListeners();
        ui_Btn_Scene.onClick.RemoveAllListeners();
        ui_Btn_View.onClick.RemoveAllListeners();
    }

    private void Refresh() {
        // A book without a menu background keeps the panel's default image; the loaded texture
        // becomes a sprite covering all of it, with a centred pivot.
        if (!string.IsNullOrEmpty(mCurMbook.menu_background)) {
            ResPool.Instance.Load<Texture2D>(mCurMbook.menu_background, ResType.Image, (Texture2D t2d) => {
                var sp = Sprite.Create(t2d, new Rect(0, 0, t2d.width, t2d.height), Vector2.one * 0.5f);
                ui_Background.sprite = sp;
            });
        }
    }

    private void BtnHomeOnClick() {
        UIManager.Instance.OpenPanel("UIBookShelf", null, false);
    }

    private void BtnViewOnClick() {
        UIManager.Instance.OpenPanel("UIARCardView", null, false);
    }

    private void BtnSceneOnClick() {
        GotoARCard();
        // Listeners come off once the scene load starts, so further taps do nothing.
        RemoveListener();
    }

    private void GotoARCard() {
        List<string> packages = new List<string>();
        packages.Add(DataPool.Instance.CurrentBook.res_id);
        ARCardSceneManager.Load(packages);
    }

    private void Update() {
    }
}

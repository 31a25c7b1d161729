using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Guide shown on the first start; its button goes on to the bookshelf.
/// </summary>
public class UIGuide : UIBhvr
{
    public Button ui_Btn_Start;

    protected override void Awake()
    {
        AutoSetGoProperty(this);
        base.Awake();
    }

    protected override void AddListener()
    {
        base.AddListener();
        ui_Btn_Start.onClick.AddListener(BtnStartOnClick);
    }

    protected override void RemoveListener()
    {
        base.RemoveListener();
        ui_Btn_Start.onClick.RemoveAllListeners();
    }

    private void BtnStartOnClick()
    {
        UIManager.Instance.OpenPanel(ConstNames.UI_UIBOOKSHELF);
    }
}

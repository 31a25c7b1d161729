/*
 * Yes/no confirmation panel: each button reports its answer through onClick and then closes the
 * panel. The text comes from the static desc, copied every frame while it is non-empty; an empty
 * desc leaves the text as it is.
 */
using UnityEngine;
using UnityEngine.UI;

public class UICheckBox : UIBhvr
{
    public static string desc;

    public Text ui_TextDesc;
    public Button ui_BtnYes;
    public Button ui_BtnNo;
   
    public System.Action<bool> onClick;

    protected override void Awake()
    {
        AutoSetGoProperty(this);
        base.Awake();
    }

    protected override void Start()
    {
        base.Start();

        ui_BtnYes.onClick.AddListener(() =>
        {
            if (onClick != null) onClick(true);
            UIManager.Instance.Close<UICheckBox>();
        });

        ui_BtnNo.onClick.AddListener(() =>
        {
            if (onClick != null) onClick(false);
            UIManager.Instance.Close<UICheckBox>();
        });
    }

    private void Update()
    {
        if (!string.IsNullOrEmpty(desc))
        {
            ui_TextDesc.text = desc;
        }
    }
}

/*
 * Progress panel that copies the static desc and progress into its text and slider every frame; an
 * empty desc keeps the current text.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIDownload : UIBhvr
{
    public Text ui_TextDesc;
    public Slider ui_SliderProgress;

    public static string desc;
    public static float progress;

    protected override void Awake()
    {
        AutoSetGoProperty(this);
        base.Awake();
    }

    private void Update()
    {
        if (!string.IsNullOrEmpty(desc))
        {
            ui_TextDesc.text = desc;
        }
        ui_SliderProgress.value = progress;
    }
}

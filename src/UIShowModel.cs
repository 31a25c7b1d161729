/*
 * Displays a single model under ui_Model, either loaded from a package by name or handed in as a
 * ready object. Each call first hides the previous model and schedules it for destruction. When
 * the new model has a ModelBhvr, it is flagged with PlayPeiYinOnAwake. The loading image appears
 * only until the first model from a package has loaded.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIShowModel : UIBhvr
{
    public Image ui_Background;
    public RawImage ui_RawImage;
    public Camera ui_Camera;
    public Transform ui_Model;
    public Image ui_Loading;

    private GameObject mGo;
    public bool isFirstLoad = true;

    protected override void Awake()
    {
        AutoSetGoProperty(this);

        ui_Loading.gameObject.SetActive(false);
        base.Awake();
    }

    private void ClearGo()
    {
        if (mGo != null)
        {
            mGo.SetActive(false);
            // Hidden now and destroyed two seconds later.
            Destroy(mGo, 2);
        }
    }

    public void ViewModel(string resName, string subName)
    {
        ClearGo();

        // An empty subName only clears the current model.
        if (string.IsNullOrEmpty(subName))
        {
            return;
        }

        if (isFirstLoad)
            ui_Loading.gameObject.SetActive(true);


        ResPool.Instance.Load<GameObject>(resName, ResType.Package,
            (pGo) =>
            {
                if (pGo == null)
                {
                    Debug.LogError("can not load model " + subName);
                    if (ui_Loading != null) ui_Loading.gameObject.SetActive(false);
                    return;
                }

                // If the panel's model root is gone or hidden by the time the load ends, the
                // result is dropped.
                if (ui_Model == null || !ui_Model.gameObject.activeInHierarchy)
                {
                    return;
                }

                // A model from an earlier call that loaded meanwhile gives way to this one.
                ClearGo();
                mGo = Instantiate(pGo);
                mGo.transform.SetParent(ui_Model.transform, false);

                ModelBhvr bhvr = mGo.GetComponent<ModelBhvr>();
                if (bhvr != null)
                {
                    bhvr.PlayPeiYinOnAwake = true;
                }
                else
                    Debug.LogError("can not found modelbhvr in " + mGo.name);

                isFirstLoad = false;
                ui_Loading.gameObject.SetActive(false);
            },
            subName);
    }

    public void ViewModel(GameObject go)
    {
        ClearGo();
        if (go == null)
        {
            return;
        }
        // The given object is taken as it is; ClearGo will destroy it on the next call.
        mGo = go;
        mGo.transform.SetParent(ui_Model.transform, false);

        ModelBhvr bhvr = mGo.GetComponent<ModelBhvr>();
        if (bhvr != null)
        {
            bhvr.PlayPeiYinOnAwake = true;
        }
        else
            Debug.LogError("can not found modelbhvr in " + mGo.name);

        // Activated after the flag is set, so a ModelBhvr on an inactive object sees the flag when
        // its Awake first runs.
        mGo.SetActive(true);
    }

    void Update ()
    {
	}
}

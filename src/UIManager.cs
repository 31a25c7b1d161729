/*
 * Keeps one persistent canvas of UI panels loaded by prefab name. mUIGroup holds the panels that
 * are open now. Opening a panel without addition closes that whole group and pushes its names onto
 * mHistory, and Backward pops a list to reopen it. A panel joins the group only when ResPool's
 * load callback delivers it.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIManager : MonoBehaviour
{
    public static UIManager Instance { get; set; }

    public Canvas MainCanvas;

    private List<GameObject> mUIGroup = new List<GameObject>();

    private Stack<List<string>> mHistory = new Stack<List<string>>(); 

    void Awake()
    {
        Instance = this;
        // Survives scene loads, so code can open panels right after calling
        // SceneManager.LoadScene.
        DontDestroyOnLoad(gameObject);

        if (MainCanvas == null) MainCanvas = GetComponentInChildren<Canvas>();
    }

    public void Backward()
    {
        if (mHistory.Count > 0)
        {
            List<string> names = mHistory.Pop();
            // Example: with A open, opening B gives history [[A]]; Backward pops [A], and
            // reopening A pushes [B], which the next Pop removes. An empty list reopens nothing
            // and pushes nothing, so nothing is popped then.
            OpenPanels(names);
            // Reopening recorded the group it closed; going back leaves it out of history.
            if (names.Count > 0) mHistory.Pop();
        }
    }

    public void Close<T>() where T : UIBhvr
    {
        GameObject go = mUIGroup.Find(o => {
            // Entries can be destroyed elsewhere; those are skipped.
            if (o == null) return false;
            UIBhvr uibhvr = o.GetComponent<UIBhvr>();
            return uibhvr is T;
        });

        if (go != null)
        {
            mUIGroup.Remove(go);

            go.SetActive(false);

            // The first open panel of type T is hidden at once and destroyed a second later.
            Destroy(go, 1);
        }
    }

    public void CloseGroup()
    {
        // Records the names OpenPanel gave the panels, which are their prefab names, so Backward
        // can reload them; an empty list is still pushed.
        List<string> strList = new List<string>();
        foreach (var go in mUIGroup)
        {
            if (go == null)
            {
                continue;
            }

            strList.Add(go.name);

            go.SetActive(false);

            Destroy(go, 1f);
        }
        mUIGroup.Clear();

        mHistory.Push(strList);
    }

    private void OpenPanels(List<string> names)
    {
        int len = names.Count;
        for (int i = 0; i < len; ++i)
        {
            string name = names[i];
            // The first name replaces the current group and the rest open beside it, so the whole
            // group is rebuilt.
            if (i == 0)
                OpenPanel(name, null, false);
            else
                OpenPanel(name, null, true);
        }
    }

    public void OpenPanel<T>(System.Action<T> cb = null, bool addition = false)
        where T : MonoBehaviour
    {
        // The prefab is looked up by the type's name, and cb receives the T component of the new
        // object.
        OpenPanel(typeof(T).ToString(), (go) =>
        {
            var panel = go.GetComponent<T>();
            if (cb != null)
            {
                cb(panel);
            }
        }, addition);
    }

    public void OpenPanel(string name, System.Action<GameObject> cb = null, bool addition = false)
    {
        if (!addition) CloseGroup();

        OpenUI(name, (go) =>
        {
            // A prefab that failed to load opens nothing.
            if (go == null) return;
            go.name = name;
            mUIGroup.Add(go);
            if (cb != null)
            {
                cb(go);
            }
        });
    }

    private void OpenUI(string name, System.Action<GameObject> cb = null)
    {
        GameObject go = null;
        ResPool.Instance.Load<GameObject>(
            name,
            ResType.UI, 
            (pGo) =>
        {
            if (pGo != null)
            {
                go = Instantiate(pGo);
                // Passing false keeps the prefab's local layout under the canvas; a failed load
                // still calls cb, with null.
                go.transform.SetParent(MainCanvas.transform, false);
            }
            if (cb != null)
            {
                cb(go);
            }
        });
    }
}

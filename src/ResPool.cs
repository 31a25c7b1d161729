/*
 * Loads assets by name and kind, either from the Resources folder or from asset bundles, and keeps
 * downloaded content up to date. Load picks the path from the remote enableDLC setting. The bundle
 * path reads each bundle once through WWW, caches it by bundle name, and falls back to Resources
 * when no bundle is obtained. LoadRemoteRes compares the server's version list with local records
 * and asks the user to confirm. It then downloads each listed file in turn into the DLC folder,
 * records its version only after the file is written, and reloads local data.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Selects both the Resources subfolder used by URI and the prefix of bundle names in ABName; Null
/// has no folder, so URI returns an empty string for it.
/// </summary>
public enum ResType {
    Null = 0,
    UI = 1,
    Image = 2,
    GameObject = 3,
    Package = 4,
}

public class ResPool : MonoBehaviour {
    public const string UI_PATH = "Prefabs/UI/";
    public const string IMAGE_PATH = "Textures/Images/";
    public const string GAMEOBJECT_PATH = "Prefabs/";
    public const string MODEL_PATH = "Prefabs/Package/";

    public static ResPool Instance;

    /// <summary>
    /// Bundles keyed by the name from ABName. Nothing in this class removes or unloads an entry, so
    /// a bundle loaded once serves every later request for it.
    /// </summary>
    Dictionary<string, AssetBundle> mABCache = new Dictionary<string, AssetBundle>();

    /// <summary>
    /// Static and starting true, it holds LoadRemoteRes at the update prompt until the user
    /// accepts; nothing in this class resets it.
    /// </summary>
    public static bool waitForCheck = true;

    public bool EnableDLC {
        get { return AppSetting.remote.enableDLC; }
    }

    void Awake() {
        Instance = this;
    }

    public void Load<T>(string resName, ResType t, Action<T> cb, string subName = null) where T : UnityEngine.Object {
        // Runs on every request before either path, so assets no longer referenced are released
        // before the new one loads.
        Resources.UnloadUnusedAssets();
        if (EnableDLC) {
            StartCoroutine(LoadRemote<T>(resName, t, cb, subName));
        }
        else {
            LoadLocal<T>(resName, t, cb, subName);
        }
    }

    /// <summary>
    /// Synchronous: the callback runs before Load returns, with whatever Resources.Load gives,
    /// which is null when nothing matches. A subName becomes a subfolder, so ("Book1", Image, cb,
    /// "Cover") loads "Textures/Images/Book1/Cover".
    /// </summary>
    void LoadLocal<T>(string resName, ResType t, Action<T> cb, string subName) where T : UnityEngine.Object {
        if (subName != null) {
            resName = resName + "/" + subName;
        }
        var res = Resources.Load<T>(URI(resName, t, false));
        cb(res);
    }

    IEnumerator LoadRemote<T>(string resName, ResType t, Action<T> cb, string subName) where T : UnityEngine.Object {
        AssetBundle ab = null;
        string abName = ABName(resName, t);
        if (mABCache.ContainsKey(abName)) {
            ab = mABCache[abName];
        }
        else {
            // For "Book1" as a Package the bundle is "Package_Book1.assetbundle". ResourcePath.URI
            // gives the downloaded copy when DLC use is on and it exists, and otherwise the copy
            // shipped under StreamingAssets.
            WWW www = new WWW(URI(abName, t, true));
            yield return www;
            // Another load of the same bundle may have cached it meanwhile.
            if (mABCache.ContainsKey(abName)) {
                ab = mABCache[abName];
            }
            else if (string.IsNullOrEmpty(www.error)) {
                ab = www.assetBundle;
                mABCache.Add(abName, ab);
            }
        }

        // A failed request leaves ab null, and the same asset is then loaded from Resources with
        // the original name and subName.
        if (ab == null) {
            Debug.LogWarning("can not found " + resName + " in dlc!");
            LoadLocal<T>(resName, t, cb, subName);
        }
        else {
            // Inside a bundle the subName alone is the asset name, unlike LoadLocal, which joins
            // it to resName as a path.
            if (subName != null) {
                resName = subName;
            }
            var res = ab.LoadAsset<T>(resName);
            cb(res);
        }
    }

    #region static function
    /// <summary>
    /// With isDLC the name goes through ResourcePath.URI; otherwise the kind's folder is prefixed,
    /// so ("Login", UI, false) gives "Prefabs/UI/Login".
    /// </summary>
    public static string URI(string name, ResType t, bool isDLC) {
        if (isDLC) {
            return ResourcePath.URI(name);
        }
        else {
            switch (t) {
                case ResType.UI:
                    return UI_PATH + name;
                case ResType.Image:
                    return IMAGE_PATH + name;
                case ResType.GameObject:
                    return GAMEOBJECT_PATH + name;
                case ResType.Package:
                    return MODEL_PATH + name;
            }
        }
        return string.Empty;
    }

    public static string ABName(string name, ResType t) {
        return t.ToString() + "_" + name + ".assetbundle";
    }
    #endregion

    /// <summary>
    /// Yields on the version-file load, then waits a fixed three seconds before reading RemoteList,
    /// which the load callback fills. Only Package entries are checked, and an empty list ends it
    /// with no prompt.
    /// </summary>
    public IEnumerator LoadRemoteRes() {
        string url = ResourcePath.HttpDLCPath + "base_version.json";
        yield return ConfigLoader.LoadJsonFile<List<MResVersion>>(url, (List<MResVersion> data_config) => {
            MResVersionProxy.RemoteList = data_config;
        });

        yield return new WaitForSeconds(3f);

        if (MResVersionProxy.RemoteList != null) {
            var list = MResVersionProxy.GetUpdateList(ResType.Package);
            if (list.Count != 0) {
                UIManager.Instance.OpenPanel<UICheckBox>((UICheckBox panel) => {
                    // Accepting releases the wait below; declining quits the application, so the
                    // download never starts.
                    panel.onClick += (bool bl) => { if (bl) { waitForCheck = false; } else { Application.Quit(); } };
                }, true);
                while (waitForCheck) {
                    yield return 0;
                }
                UIManager.Instance.OpenPanel<UIDownload>(null, true);
                // Downloads run one after another, and local data is reloaded before the progress
                // panel closes.
                yield return StartCoroutine(DownloadRemoteRes(list));
                yield return StartCoroutine(DataPool.Instance.LoadLocalData());
                UIManager.Instance.Close<UIDownload>();
            }
        }
        else {
            Debug.Log("无法解析版本文件：" + url);
        }
    }

    private IEnumerator DownloadRemoteRes(List<MResVersion> list) {
        int length = list.Count;
        for (int i = 0; i < length; ++i) {
            var rItem = list[i];
            yield return StartCoroutine(DownloadRemoteRes(rItem));
        }
    }

    public IEnumerator DownloadRemoteRes(MResVersion rItem) {
        // With no network, the item is skipped after a three-second prompt, and its version record
        // is left as it was.
        bool NetWorkReachable = (Application.internetReachability != NetworkReachability.NotReachable);
        if (!NetWorkReachable) {
            //切换新窗口提示
            UIManager.Instance.OpenPanel<UIPrompt>(null, true);
            yield return new WaitForSeconds(3);
            UIManager.Instance.Close<UIPrompt>();
        }
        else {
            var path = rItem.path;
            // The path comes from the server's version list and is used in both the download URL
            // and the file location under DLCPath, so it is checked first.
            if (!IsInsideDLCPath(path)) {
                Debug.LogError("invalid dlc path: " + path);
                yield break;
            }
            var iUrl = ResourcePath.HttpDLCPath + path;
            var www = new WWW(iUrl);
            while (!www.isDone) {
                yield return 0;
                UIDownload.progress = www.progress;
            }
            yield return www;
            // The version record is replaced and saved only after the file is written, so a failed
            // download or write is retried next time.
            if (www.isDone && string.IsNullOrEmpty(www.error)) {
                if (FileHelper.WriteFile_Save(ResourcePath.DLCPath + path, www.bytes)) {
                    MResVersionProxy.Replace(rItem);
                    MResVersionProxy.Save();
                }
            }
            else {
                Debug.LogError(www.error);
            }
        }
    }

    /// <summary>
    /// Resolves path against the full DLC folder and accepts it only if the result still starts
    /// with that folder: "a/b.assetbundle" passes, while "../x" resolves outside and fails. The
    /// added trailing separator stops a sibling folder such as "DLC2" from matching "DLC". Null,
    /// empty or unresolvable paths return false.
    /// </summary>
    private static bool IsInsideDLCPath(string path) {
        if (string.IsNullOrEmpty(path)) {
            return false;
        }
        try {
            string baseFull = Path.GetFullPath(ResourcePath.DLCPath);
            if (!baseFull.EndsWith(Path.DirectorySeparatorChar.ToString()) && !baseFull.EndsWith(Path.AltDirectorySeparatorChar.ToString())) {
                baseFull += Path.DirectorySeparatorChar;
            }
            string full = Path.GetFullPath(Path.Combine(baseFull, path));
            return full.StartsWith(baseFull, StringComparison.Ordinal);
        }
        catch (Exception) {
            return false;
        }
    }
}

/*
 * Builds the locations the app reads files from. A name resolves first to a downloaded copy in the
 * DLC folder, when DLC use is on and the file exists. Otherwise it resolves by extension to a
 * folder under StreamingAssets/ClientRes, or is returned unchanged. Base folders and the remote
 * DLC address depend on the runtime platform, and IsFileExists turns a resolved URI back into a
 * file path to test it.
 */
using System.IO;
using UnityEngine;

public class ResourcePath {

    /// <summary>
    /// Set by the two-argument URI; nothing reads it.
    /// </summary>
    static bool sysc;
    static bool mUseDLC = true;
    static public bool UseDLC {
        get { return mUseDLC; }
        set {
            mUseDLC = value;
        }
    }
    static public string URI(string filename, bool _sysc) {
        sysc = _sysc;
        return URI(filename);
    }

    public static string URI(string fileName) {
        if (mUseDLC) {
            var dlc_uri = DLCUri + "/" + fileName;
            if (File.Exists(dlc_uri.Substring(dlc_uri.IndexOf("file://") + ("file://".Length)))) {
                return dlc_uri;
            }
        }
        if (fileName.Contains("http://")) {
            return fileName;
        }
        if (fileName.EndsWith(".assetbundle")) {
            return AssetbundleBaseURL + fileName;
        }
        if (fileName.EndsWith(".xml") || fileName.EndsWith(".json")) {
            return ConfigBaseURL + fileName;
        }
        if (fileName.EndsWith(".txt") || fileName.EndsWith(".cs") || fileName.EndsWith(".koi")) {
            return ConfigBaseURL + fileName;
        }
        return fileName;
    }

    /// <summary>
    /// Root of the files shipped in StreamingAssets. Android reads them from inside the application
    /// package through a jar URL, and the other platforms read them as plain files.
    /// </summary>
    private static string ClientResBaseURL {
        get {
            switch (Application.platform) {
                case RuntimePlatform.IPhonePlayer:
                    return "file://" + Application.streamingAssetsPath + "/ClientRes/";
                case RuntimePlatform.Android:
                    return "jar:file://" + Application.dataPath + "!/assets/ClientRes/";
                case RuntimePlatform.WindowsEditor:
                case RuntimePlatform.OSXEditor:
                    return "file://" + Application.streamingAssetsPath + "/ClientRes/";
                default:
                    return "file://" + Application.streamingAssetsPath + "/ClientRes/";
            }
        }
    }

    /// <summary>
    /// Writable folder for downloaded content: the editors use a DLC folder beside Assets, and the
    /// players use persistentDataPath.
    /// </summary>
    public static string DLCUri {
        get {
            switch (Application.platform) {
                case RuntimePlatform.IPhonePlayer:
                    return "file://" + Application.persistentDataPath + "/DLC/";
                case RuntimePlatform.Android:
                    return "file:///" + Application.persistentDataPath + "/DLC/";
                case RuntimePlatform.WindowsEditor:
                case RuntimePlatform.OSXEditor:
                    return "file://" + Application.dataPath + "/../DLC/";
                default:
                    return "file://" + Application.persistentDataPath + "/DLC/";
            }
        }
    }

    /// <summary>
    /// DLCUri with its scheme removed; ResPool writes downloads into this folder and checks paths
    /// against it.
    /// </summary>
    public static string DLCPath {
        get {
            return DLCUri.Substring(DLCUri.IndexOf("file://") + ("file://".Length));
        }
    }

    /// <summary>
    /// Remote base for version files and downloads; on Android and iOS a platform subfolder is
    /// appended to the configured dlcURL.
    /// </summary>
    public static string HttpDLCPath {
        get {
            var remoteUrl = AppSetting.remote.dlcURL;
            switch (Application.platform) {
                case RuntimePlatform.Android:
                    return remoteUrl + "Android/";
                case RuntimePlatform.IPhonePlayer:
                    return remoteUrl + "IOS/";
                default:
                    return remoteUrl;
            }
        }
    }

    public static string AssetbundleBaseURL {
        get {
            switch (Application.platform) {
                case RuntimePlatform.IPhonePlayer:
                    return ClientResBaseURL + "Assetbundles_Ios/";
                case RuntimePlatform.Android:
                    return ClientResBaseURL + "Assetbundles_Android/";
                case RuntimePlatform.WindowsEditor:
                case RuntimePlatform.OSXEditor:
                    // The editors load the Android bundles.
                    return ClientResBaseURL + "Assetbundles_Android/";
                default:
                    return ClientResBaseURL + "Assetbundles_WebPlayer/";
            }
        }
    }
    public static string ConfigBaseURL {
        get { return ClientResBaseURL + "Config/"; }
    }

    /// <summary>
    /// 资源文件是否存储过
    /// </summary>
    public static bool IsFileExists(string fileName) {
        // A null or empty name logs an error and returns false; any other name is resolved through
        // URI, stripped of its scheme and tested with File.Exists.
        if (!string.IsNullOrEmpty(fileName)) {
            string uri = URI(fileName);
            if (Application.platform == RuntimePlatform.Android) {
                uri = uri.Remove(0, "jar:file://".Length);
                return true;
            }
            // A name URI returns unchanged has no scheme to remove.
            if (uri.StartsWith("file://")) uri = uri.Remove(0, "file://".Length);
            return File.Exists(uri);
        }
        else {
            Debug.LogError("File name is null or empty.");
            return false;
        }
    }
}

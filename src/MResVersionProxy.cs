/*
 * Tracks resource paths and md5 hashes in a local list and a remote list. It finds remote entries
 * with no local entry matching both path and hash, and writes the local list to the DLC folder as
 * JSON. Calling Replace and then Save records a resource locally.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public class MResVersionProxy
{
    public const string ConfigName = "base_version.json";

    public static List<MResVersion> LocalList;
    public static List<MResVersion> RemoteList;

    public static MResVersion GetLocal(string path)
    {
        // The list is created on demand, so a lookup returns null instead of throwing when nothing
        // was loaded.
        if(LocalList == null)   LocalList = new List<MResVersion>();
        return LocalList.Find(o => o.path.Equals(path));
    }

    public static MResVersion GetRemote(string path)
    {
        if (RemoteList == null) RemoteList = new List<MResVersion>();
        return RemoteList.Find(o => o.path.Equals(path));
    }

    /// <summary>
    /// 本地替换
    /// </summary>
    public static void Replace(MResVersion rV)
    {
        // Removes the first local entry with the same path, then appends rV.
        var localRV = GetLocal(rV.path);

        if(localRV != null) {
            LocalList.Remove(localRV);
        }

        LocalList.Add(rV);
    }

    public static void Save()
    {
        var json = JsonMapper.ToJson(LocalList);
        // ConfigName is appended directly, so DLCPath must end with a path separator.
        var path = ResourcePath.DLCPath + ConfigName;

        FileHelper.CreateFile(path, json);
    }

    public static bool AlreadyUp(string resId)
    {
        bool r = false;

        var updateLst = GetUpdateList();

        var update = updateLst.Find(o => o.path == resId);

        // A path is up to date when no update is pending for it; with DLC enabled, the path must
        // also be present in the local list.
        r = update == null;

        if (r && ResPool.Instance.EnableDLC)
        {
            var v = LocalList.Find(o => o.path == resId);
            r = v != null;
        }

        return r;
    }

    public static List<MResVersion> GetUpdateList(params ResType[] filters)
    {
        List<MResVersion> locals = LocalList, remotes = RemoteList;
        List<MResVersion> r = new List<MResVersion>();

        if (remotes == null)
            return r;

        for (int i = 0, max = remotes.Count; i < max; i++)
        {
            var rItem = remotes[i];

            // The version file itself is never offered as an update.
            if (rItem.path.EndsWith(ConfigName))
                continue;

            MResVersion rVersion = null;
            if (locals != null)
            {
                // A local entry with the same path but a different md5 does not count, so a local
                // "a1" against a remote "b2" adds the remote item.
                rVersion = locals.Find(o => o.path.Equals(rItem.path) && o.md5.Equals(rItem.md5));
            }

            bool filter = false;

            foreach (var item in filters)
            {
                // A filter excludes paths that start or end with the ResType name.
                if (rItem.path.StartsWith(item.ToString()) || rItem.path.EndsWith(item.ToString()))
                {
                    filter = true;
                    break;
                }
            }

            if (rVersion == null && !filter)
                r.Add(rItem);
        }
        return r;
    }
}

public class MResVersion
{
    public string path;
    public string md5;
}

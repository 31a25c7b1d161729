/*
 * Keeps the static book list and filters it by type flags and by name. It also stores each book's
 * lock state in PlayerPrefs, keyed by the book id.
 */
using UnityEngine;
using System.Collections.Generic;


public class MBookProxy
{
    public const string ConfigName = "booksconfig.json";
    public static MBook CurrentBook;

    public static List<MBook> list;

    public static MBook GetByID(long id)
    {
        return list.Find(o => o.id == id);
    }
    /// <summary>
    /// 根据类型找到相关的数据项
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public static List<MBook> GetSubList(MBook.Type type)
    {
        // All returns the shared list itself rather than a filtered copy, so changes to the result
        // change list.
        if(type == MBook.Type.All)
            return list;

        // mType has a single bit set, so a book matches when its bit is among the requested flags;
        // for example, ARBook (28) matches a book whose type is 3, since its mType is 8 (ARCard).
        return list.FindAll(o => (type & o.mType) != 0);
    }

    public static List<MBook> GetSubListByName(MBook.Type type, string bookName)
    {
        var lst = GetSubList(type);
        // This is a substring match on the name, so an empty bookName keeps every book.
        return lst.FindAll(o => o.name.Contains(bookName));
    }

    /// <summary>
    /// 获取绘本本地锁的状态
    /// </summary>
    /// <param name="bookId"></param>
    /// <returns></returns>
    public static bool GetLock(long bookId)
    {
        // An unset key falls back to the remote enableQRCode setting, so each book starts with
        // that value until SetLock stores its own.
        return bool.Parse(PlayerPrefs.GetString(bookId.ToString(), AppSetting.remote.enableQRCode.ToString()));
    }

    public static void SetLock(long bookId, bool isLock)
    {
        PlayerPrefs.SetString(bookId.ToString(), isLock.ToString());
    }
}

public class MBook
{
    public long id;
    public string name;
    public string image;
    public string description;
    public string res_id;
    public int type;
    public string menu_background;

    public enum Type
    {
        /// <summary>
        /// 有声绘本
        /// </summary>
        Audiobook   = 1,
        BedtimeStory = 1 << 1,
        ARScene     = 1 << 2,
        ARCard      = 1 << 3,
        ARGraffiti  = 1 << 4,
        Normal = 0,
        ARBook = ARScene | ARCard | ARGraffiti,
        All = Audiobook | BedtimeStory | ARScene | ARCard | ARGraffiti,
    }

    /// <summary>
    /// The type field is a bit index, not a flag: type 0 gives Audiobook (1), and type 2 gives
    /// ARScene (4).
    /// </summary>
    public Type mType { get { return (Type)(1 << type); } }
    
}

/*
 * Holds the AR card list loaded from arcardconfig.json and looks cards up by package, either alone
 * or with an id.
 */
using UnityEngine;
using System.Collections.Generic;


public class MARCardProxy
{
    public const string ConfigName = "arcardconfig.json";

    public static List<MARCard> list;

    /// <summary>
    /// Both id and package must match; returns null when no card matches. list must already be
    /// loaded.
    /// </summary>
    public static MARCard GetByID(string package, string id)
    {
        return list.Find(o => o.id == id && o.package == package);
    }

	public static List<MARCard> GetList(string packageName)
	{
        return list.FindAll(o => o.package == packageName);
	}
}

public class MARCard
{
    public string id;
    public string name;
    public string description;
    public string package;
}

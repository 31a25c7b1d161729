/*
 * Holds the remote app settings that GameMain creates in Awake and then overwrites from the
 * downloaded JSON config.
 */
using UnityEngine;


[System.Serializable]
public class RemoteSetting
{
    public bool enableQRCode;
    public bool enableDLC;

	public string dlcURL = "dlc.content.example/ARLlibrary/DLC/";
	public string orcURL = "http://pan.baidu.com/s/SHARE_ID";
}

/*
 * A Unity singleton that loads the local book, resource-version and AR card JSON configs into the
 * proxies' static lists when it wakes. It also posts an activation code to a remote URL, shows the
 * reply to the user, and reports the result through a bool callback.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;

public class DataPool : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so it is only usable once this component has woken.
    /// </summary>
    public static DataPool Instance;

    int config_count = 0;

    public MBook CurrentBook;

    private static Dictionary<string, int> di;

    void Awake()
    {
        Instance = this;
        // Each yield waits for the previous file, so the lists are filled in order: books, then
        // resource versions, then AR cards.
        StartCoroutine(LoadLocalData());
    }

    public IEnumerator LoadLocalData() {
        //MBook
        yield return ConfigLoader.LoadJsonFile<List<MBook>>(MBookProxy.ConfigName, (data_config) =>
        {
            // Counts the config callbacks that have run.
            config_count ++;
            MBookProxy.list = data_config;
        });

        //MResVerion
        yield return ConfigLoader.LoadJsonFile<List<MResVersion>>(MResVersionProxy.ConfigName, (data_config) =>
        {
            config_count++;
            MResVersionProxy.LocalList = data_config;
        });

        //MARCardProxy
        yield return ConfigLoader.LoadJsonFile<List<MARCard>>(MARCardProxy.ConfigName, (data_config) =>
        {
            config_count++;
            MARCardProxy.list = data_config;
        });
    }

    public void RemoteAuthentication(string code, string str,Action<bool> result) {
        StartCoroutine(CoroutineRemoteAuthentication(result, code, str));
    }

    IEnumerator CoroutineRemoteAuthentication(Action<bool> r,string code, string str)
    {
        
            // The code argument serves as the whole base URL, and str is appended as the shibie
            // query value; for example, str "abc" gives code + "&shibie=abc".
            string url = code + "&shibie=" + str;
            WWWForm wwwform = new WWWForm();
            // Passing a form makes WWW send a POST rather than a GET.
            wwwform.AddField(string.Empty, string.Empty);

            // Line breaks are stripped after concatenation, so a code or str carrying a trailing
            // newline still yields a single-line URL; "\r\n" is removed before "\n" so no lone
            // "\r" is left behind.
            url = url.Replace("\r\n", string.Empty);
            url = url.Replace("\n", string.Empty);

            WWW www = new WWW(url, wwwform);

            yield return www;

            string result = www.text;

            print(result);

            // The raw server text is shown to the user before it is matched.
            MobileNative.Alert("提示", result, "确定", null, null, null, null, null);

            // Only the exact text "激活成功！" passes true; the other three listed replies pass false,
            // and any other reply invokes no callback.
            switch (result) {
                case "error":
                    Debug.Log("获取数据错误");
                    r(false);
                    break;
                case "激活成功！":
                    Debug.Log("激活码验证成功");
                    r(true);
                    break;
                case "请再次购买激活码！":
                    r(false);
                    break;
                case "请购买激活码!":
                    Debug.Log("请购买激活码!");
                    r(false);
                    break;
        }

       

    }

}

using UnityEngine;
using System;
using System.IO;
using LitJson;

public static class ConfigLoader
{
    private static int    CUR_WORK_COUNT  = 0;
    private static int    MAX_PARALLEL    = 3;

    public static Coroutine LoadJsonFile(string jsonFileName, Action<string> onLoaded)
    {
        return WWWLoaderEx.Load(jsonFileName, 
            delegate(WWW www)
            {
                MemoryStream ms = new MemoryStream(www.bytes);
                // The true flag lets the reader detect a byte order mark, so a UTF-16 file or a
                // UTF-8 file with a BOM decodes correctly and the mark stays out of the text; with
                // no mark it reads UTF-8.
                StreamReader reader = new StreamReader(ms, true);
                string jsonStr = reader.ReadToEnd();
                onLoaded(jsonStr);
            },
            delegate(WWW www)
            {
                Debug.LogError("ConfigLoader: When Loading Config file" + jsonFileName + " Error !");
                onLoaded(null);
            }    
        );
    }

    /// <summary>
    /// T must be a class so that null can be passed to onLoaded when the load fails.
    /// </summary>
    public static Coroutine LoadJsonFile<T>(string jsonFileName, Action<T> onLoaded) where T : class, new()
    {
        return WWWLoaderEx.Load(jsonFileName,
           delegate(WWW www)
           {
               MemoryStream ms = new MemoryStream(www.bytes);
               StreamReader reader = new StreamReader(ms, true);
               string jsonStr = reader.ReadToEnd();

               // A mapping failure is only logged: unlike a failed load, onLoaded is not called at
               // all, so the caller gets no answer.
               try
               {
                    onLoaded(JsonMapper.ToObject<T>(jsonStr));
               }
               catch (Exception e)
               {
                   Debug.LogError("jsonFileName:" + jsonFileName + " ex:" + e.Message);
               }
               
           },
           delegate(WWW www)
           {
               Debug.LogError("ConfigLoader: When Loading Config file " + jsonFileName + " Error !");
               onLoaded(null);
           }
       );
    }

    public static void LoadBytes(string name, Action<byte[]> onLoaded)
    {
        WWWLoaderEx.Load(name, 
           delegate(WWW www)
           {
               onLoaded(www.bytes);
           },
           delegate(WWW www)
           {
               Debug.LogError("ConfigLoader: When Loading Config file" + name + " Error !");
               onLoaded(null);
           }    
       );
    }
}

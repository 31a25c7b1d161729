using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Runs every registered FrameFunc once per FixedUpdate call, which GameMain makes from its own
/// FixedUpdate. The pass iterates an array copy, so a callback may call Add during it, and the new
/// entry first runs on the next call. A callback that returns true is removed after the pass; one
/// that throws is logged and removed too.
/// </summary>
public static class FixedFrameManager {

    private static List<FrameFunc> frameFuncRemove = new List<FrameFunc>();
    private static List<FrameFunc> frameFuncList = new List<FrameFunc>();
    private static FrameFunc[] actionListClone = null;

    public static void Add(FrameFunc frameFunc)
    {
        lock (frameFuncList)
        {
            frameFuncList.Add(frameFunc);
        }
    }

    public static void FixedUpdate()
    {
        actionListClone = frameFuncList.ToArray();
        frameFuncRemove.Clear();
        for (int i = 0; i < actionListClone.Length; i++)
        {
            try
            {
                if (actionListClone[i]())
                {
                    frameFuncRemove.Add(actionListClone[i]);
                }
            }
            catch (System.Exception ex)
            {
                frameFuncRemove.Add(actionListClone[i]);
                Debug.LogError(ex.ToString());
            }
        }
        for (int i = 0; i < frameFuncRemove.Count; i++)
        {
            frameFuncList.Remove(frameFuncRemove[i]);
        }
    }


}

using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// Runs every registered FrameFunc once per Update call, which GameMain makes each frame, and
/// removes any that return true or throw, logging the exception. The whole pass holds the lock on
/// frameFuncList, so an Add from another thread waits until the pass ends. An Add from a callback
/// on the same thread re-enters the lock, and that entry first runs on the next frame.
/// </summary>
public static class FrameFuncManager
{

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

    public static void Update()
    {
        lock (frameFuncList)
        {
            actionListClone = frameFuncList.ToArray();
            frameFuncRemove.Clear();
            foreach (FrameFunc ff in actionListClone)
            {
                try
                {
                    if (ff())
                    {
                        frameFuncRemove.Add(ff);
                    }
                }
                catch (System.Exception ex)
                {
                    frameFuncRemove.Add(ff);
                    Debug.LogError(ex.ToString());
                }
            }

            foreach (FrameFunc ff in frameFuncRemove)
            {
                frameFuncList.Remove(ff);
            }
        }
    }


}

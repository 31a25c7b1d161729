/// <summary>
/// A callback run once a frame by FrameFuncManager or FixedFrameManager; returning true removes it.
/// </summary>
public delegate bool FrameFunc();

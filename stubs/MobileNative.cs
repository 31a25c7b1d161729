// Stand-in for MobileNative, the native alert and share plug-in, which can't be had: it prints
// what the device would show.
using System;

public static class MobileNative
{
    public static void Alert(string title, string message, string cancelButton, string otherButton1, string otherButton2, string otherButton3, Action<int> onDismiss, object context)
    {
        Console.WriteLine("[Alert] " + title + ": " + message + " [" + cancelButton + "]");
    }

    public static void ShareScreenshot(string title)
    {
        Console.WriteLine("[Share] " + title);
    }
}

// Stand-in for the Android share sheet: nothing is shared; it keeps the last share asked for.
using UnityEngine;

public static class AndroidSocialGate
{
    public static string caption, message, package;

    public static void StartShareIntent(string caption, string message, Texture2D image, string package)
    {
        AndroidSocialGate.caption = caption;
        AndroidSocialGate.message = message;
        AndroidSocialGate.package = package;
    }
}

// Stand-in for the Ultimate Mobile plugin's share utility (UM_ShareUtility): records each share and prints it.
using UnityEngine;

public static class UM_ShareUtility
{
    public static void ShareMedia(string caption, string message)
    {
        ShareStandIn.Add(new ShareStandIn.Shared { Sdk = "UM_ShareUtility", Kind = "Media", Subject = caption, Text = message });
    }

    public static void InstagramShare(string caption, Texture2D image)
    {
        ShareStandIn.Add(new ShareStandIn.Shared { Sdk = "UM_ShareUtility", Kind = "Instagram", Text = caption, Image = image });
    }
}

// Stand-in for the phone's share sheet behind the share plugins (UM_ShareUtility, NativeShare): a list of what was shared.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class ShareStandIn
{
    public class Shared
    {
        public string Sdk;
        public string Kind;
        public string Text;
        public string Subject;
        public string Url;
        public string MimeType;
        public string[] Files = new string[0];
        public Texture2D Image;
    }

    public static readonly List<Shared> Shares = new List<Shared>();

    static ShareStandIn()
    {
        Engine.Resetting += Shares.Clear;
    }

    internal static void Add(Shared s)
    {
        // Each share is kept in Shares and printed here instead of opening the phone's share
        // sheet.
        Shares.Add(s);
        string text = s.Text ?? "";
        Console.WriteLine("[Share] " + s.Sdk + " " + s.Kind + (string.IsNullOrEmpty(s.Subject) ? "" : " \"" + s.Subject + "\"") + ": "
            + (text.Length > 80 ? text.Substring(0, 80) + "..." : text)
            + (s.Files.Length > 0 ? " files: " + string.Join(", ", s.Files) : "")
            + (s.Image != null ? " image: " + s.Image.width + "x" + s.Image.height : ""));
    }
}

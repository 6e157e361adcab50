// Stand-in for the NativeShare plugin's static share call: records the text, subject, file and url it is handed.
public static class NativeShare
{
    public static void Share(string body, string filePath, string url, string subject, string mimeType, bool chooser, string chooserText)
    {
        ShareStandIn.Add(new ShareStandIn.Shared
        {
            Sdk = "NativeShare",
            Kind = chooser ? "Chooser: " + chooserText : "Share",
            Text = body,
            Subject = subject,
            Url = url,
            MimeType = mimeType,
            Files = string.IsNullOrEmpty(filePath) ? new string[0] : new[] { filePath }
        });
    }
}

// Stand-in for Easy Save 2's ES2Web download (plugin not available here). There is no network:
// Download answers from UnityEngine.WWW.Responses (URL-prefix keys, filled only by tests). The request
// URL looked up is url + "?webfilename=" + settings.webFilename; the longest matching key wins.
using System;
using System.Collections;

public class ES2Web
{
    public string url { get; }
    public ES2Settings settings { get; } = new ES2Settings();
    public bool isDone { get; private set; }
    public bool isError { get; private set; }
    public string error { get; private set; }
    public byte[] data { get; private set; }

    public ES2Web(string url) { this.url = url; }

    public IEnumerator Download()
    {
        yield return null; // answers a frame later, as a web request would
        string request = url + "?webfilename=" + Uri.EscapeDataString(settings.webFilename ?? "");
        string best = null;
        foreach (string key in UnityEngine.WWW.Responses.Keys)
            if (request.StartsWith(key, StringComparison.Ordinal) && (best == null || key.Length > best.Length)) best = key;
        if (best != null) data = UnityEngine.WWW.Responses[best];
        else { isError = true; error = "No response for " + request + " (no network here)"; }
        isDone = true;
    }
}

public class ES2Settings
{
    public bool encrypt { get; set; }
    public string webUsername { get; set; }
    public string webPassword { get; set; }
    public string webFilename { get; set; }
}

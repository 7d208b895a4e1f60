// Stand-in for Unity's WWW (the old download class) and the UnityEngine.Networking namespace,
// written for this project. There is no network: WWW reads a local file (a path or a file://
// URL, as the game's streaming-assets path is on Android) at once; a missing file gives "" and an error.
using System;
using System.IO;

namespace UnityEngine
{
    public class WWW : IDisposable
    {
        public WWW(string url)
        {
            var path = url.StartsWith("file://", StringComparison.OrdinalIgnoreCase) ? new Uri(url).LocalPath : url;
            text = File.Exists(path) ? File.ReadAllText(path) : "";
            error = File.Exists(path) ? null : "file not found";
        }

        public bool isDone => true;
        public string text { get; }
        public string error { get; }

        public void Dispose()
        {
        }
    }
}

namespace UnityEngine.Networking
{
    // The game names this namespace in a using directive but calls nothing in it.
    internal static class NamespaceMarker
    {
    }
}

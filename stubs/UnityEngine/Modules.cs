// Stand-in for UnityEngine.SceneManagement, UnityEngine.Video, UnityEngine.Networking and UnityEngine.Analytics.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // As in Unity, the scene is swapped at the end of the frame: what is not kept is destroyed, then the scene is built.
        public static void LoadScene(int sceneBuildIndex) { Engine.RequestScene(sceneBuildIndex); }
    }
}

namespace UnityEngine.Video
{
    public enum VideoSource { VideoClip, Url }

    public class VideoPlayer : Behaviour
    {
        public delegate void EventHandler(VideoPlayer source);
        public event EventHandler prepareCompleted;
        public VideoSource source;
        public string url;
        public bool isPlaying { get; private set; }

        // No decoder here: a video is prepared once its file is there, on the next frame.
        public void Prepare()
        {
            // The source field is not read: url is used even when source is VideoClip, where Unity
            // would ignore it. A missing file or a url changed before the next frame raises
            // nothing here, while Unity reports a failed preparation through errorReceived.
            string path = url;
            Engine.Post(() =>
            {
                if (this && url == path && File.Exists(path))
                {
                    prepareCompleted?.Invoke(this);
                }
            });
        }

        public void Play() { isPlaying = true; }
        public void Pause() { isPlaying = false; }
    }
}

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        internal virtual void Receive(byte[] data) { }
    }

    public class DownloadHandlerFile : DownloadHandler
    {
        private readonly string _path;
        public DownloadHandlerFile(string path) { _path = path; }
        internal override void Receive(byte[] data) { File.WriteAllBytes(_path, data); }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation { }

    public class UnityWebRequest : IDisposable
    {
        public const string kHttpVerbGET = "GET";
        public string url;
        public string method;
        public DownloadHandler downloadHandler;
        public string error { get; private set; }
        public bool isNetworkError { get; private set; }
        public bool isHttpError { get; private set; }

        public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            var op = new UnityWebRequestAsyncOperation();
            op.task = System.Threading.Tasks.Task.Run(async () =>
            {
                try
                {
                    var response = await WWW.Http.SendAsync(new System.Net.Http.HttpRequestMessage(new System.Net.Http.HttpMethod(method), url));
                    byte[] data = await response.Content.ReadAsByteArrayAsync();
                    if (response.IsSuccessStatusCode) downloadHandler?.Receive(data);
                    else { isHttpError = true; error = "HTTP/1.1 " + (int)response.StatusCode + " " + response.ReasonPhrase; }
                }
                catch (Exception e) { isNetworkError = true; error = e.Message; }
            });
            return op;
        }

        // No native resources here to release.
        public void Dispose() { }
    }
}

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok, NotInitialized, AnalyticsDisabled }

    // The analytics service is not here: events are reported to the host.
    public static class Analytics
    {
        public static AnalyticsResult CustomEvent(string customEventName) { return CustomEvent(customEventName, null); }

        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            string data = eventData == null ? "" : " " + string.Join(", ", eventData.Select(p => p.Key + "=" + p.Value));
            Engine.Print("[analytics] " + customEventName + data);
            // Always Ok in this stub, whatever the name or data; Unity can also answer other
            // results, such as AnalyticsDisabled.
            return AnalyticsResult.Ok;
        }
    }
}

// Stand-in for the EO.WebBrowser Chromium web view (not served by any registry). Only the members
// FenneNex calls. Pages and requests are loaded for real over HTTP (or from a file URL), with one
// cookie store for all web views; there is no script engine, so scripts are accepted and not run.
using EO.WebEngine;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Mime;
using System.Text;
using System.Threading.Tasks;

namespace EO.WebBrowser
{
    public static class Runtime
    {
        public static EngineOptions DefaultEngineOptions { get; } = new EngineOptions();

        public static BrowserOptions DefaultBrowserOptions { get; private set; }

        /// <summary>The key is kept; it unlocks nothing.</summary>
        public static string LicenseKey { get; private set; }

        public static void SetDefaultBrowserOptions(BrowserOptions options)
        {
            DefaultBrowserOptions = options;
        }

        public static void AddLicense(string licenseKey)
        {
            LicenseKey = licenseKey;
        }
    }

    public class BrowserOptions
    {
        public bool AllowJavaScriptCloseWindow { get; set; }
        public bool EnableWebSecurity { get; set; }
        public bool AllowPlugins { get; set; }
    }

    /// <summary>Runs the work sent to it one piece at a time.</summary>
    public class ThreadRunner
    {
        private readonly object sendLock = new object();

        public WebView CreateWebView()
        {
            return new WebView();
        }

        /// <summary>
        /// Runs the action at once on the calling thread, under a lock; EO's ThreadRunner runs its
        /// work on a thread of its own.
        /// </summary>
        public void Send(EO.Base.Action action)
        {
            lock (sendLock)
            {
                action();
            }
        }
    }

    public class Request
    {
        public Request(string url)
        {
            Url = url;
        }

        public string Url { get; private set; }
        public string Method { get; set; } = "GET";
        public NameValueCollection Headers { get; } = new NameValueCollection();
        public PostData PostData { get; } = new PostData();
    }

    /// <summary>Form values (sent url-encoded) or raw items (sent as they are).</summary>
    public class PostData
    {
        private readonly List<KeyValuePair<string, string>> values = new List<KeyValuePair<string, string>>();
        private readonly List<PostDataItem> items = new List<PostDataItem>();

        public void AddValue(string name, string value)
        {
            values.Add(new KeyValuePair<string, string>(name, value));
        }

        public void Add(PostDataItem item)
        {
            items.Add(item);
        }

        internal bool IsForm { get { return values.Count > 0; } }

        internal byte[] GetBytes()
        {
            if (IsForm)
            {
                return Encoding.UTF8.GetBytes(string.Join("&", values.Select(v => Uri.EscapeDataString(v.Key) + "=" + Uri.EscapeDataString(v.Value ?? ""))));
            }
            return items.Count > 0 ? items.SelectMany(item => item.Data).ToArray() : null;
        }
    }

    public class PostDataItem
    {
        public PostDataItem(byte[] data)
        {
            Data = data;
        }

        public byte[] Data { get; private set; }
    }

    public class NavigationTask
    {
        private readonly Task<int> load;

        internal NavigationTask(WebView webView, Task<int> load)
        {
            WebView = webView;
            this.load = load;
        }

        public WebView WebView { get; private set; }

        /// <summary>The reply's status code, 0 when the load failed.</summary>
        public int HttpStatusCode { get { return load.Result; } }

        public void WaitOne()
        {
            load.Wait();
        }
    }

    /// <summary>A script queued for the page; the stand-in never runs it.</summary>
    public class ScriptCall
    {
    }

    public class WebView
    {
        private static readonly CookieContainer cookies = new CookieContainer();

        private readonly object loadLock = new object();
        private string text;
        private string url;

        public event EventHandler<RequestPermissionEventArgs> RequestPermissions;
        public event EventHandler<BeforeContextMenuEventArgs> BeforeContextMenu;
        public event EventHandler<NewWindowEventArgs> NewWindow;
        public event EventHandler<BeforeDownloadEventArgs> BeforeDownload;
        public event EventHandler<DownloadEventArgs> DownloadCompleted;
        public event EventHandler<LoadFailedEventArgs> LoadFailed;

        /// <summary>The page calls a client function by name; never raised here, as no script runs.</summary>
        public event EventHandler<FunctionCallEventArgs> FunctionCall;

        public bool IsReady { get { return text != null; } }

        public bool CanEvalScript { get { return IsReady; } }

        /// <summary>
        /// Does nothing and returns nothing; EO's EvalScript runs the script and returns its
        /// result.
        /// </summary>
        public void EvalScript(string script)
        {
        }

        public ScriptCall QueueScriptCall(string script)
        {
            return new ScriptCall();
        }

        public string GetText()
        {
            return text;
        }

        public NavigationTask LoadUrl(string url)
        {
            return LoadRequest(new Request(url));
        }

        public NavigationTask Reload()
        {
            return LoadUrl(url);
        }

        public NavigationTask LoadRequest(Request request)
        {
            return new NavigationTask(this, Task.Run(() => Load(request)));
        }

        private int Load(Request request)
        {
            lock (loadLock)
            {
                url = request.Url;
                try
                {
                    WebRequest webRequest = WebRequest.Create(request.Url);
                    webRequest.Method = request.Method;
                    if (webRequest is HttpWebRequest)
                    {
                        ((HttpWebRequest)webRequest).CookieContainer = cookies;
                    }
                    foreach (string name in request.Headers)
                    {
                        if (name == "Content-Type")
                            webRequest.ContentType = request.Headers[name];
                        else
                            webRequest.Headers[name] = request.Headers[name];
                    }
                    byte[] body = request.PostData.GetBytes();
                    if (body != null)
                    {
                        if (webRequest.ContentType == null && request.PostData.IsForm)
                            webRequest.ContentType = "application/x-www-form-urlencoded";
                        using (Stream stream = webRequest.GetRequestStream())
                            stream.Write(body, 0, body.Length);
                    }
                    WebResponse response;
                    try
                    {
                        response = webRequest.GetResponse();
                    }
                    catch (WebException ex) when (ex.Response != null)
                    {
                        response = ex.Response;
                    }
                    using (response)
                    using (Stream stream = response.GetResponseStream())
                    {
                        string disposition = response.Headers["Content-Disposition"];
                        // The body is read as UTF-8 whatever charset the reply declares, where a
                        // browser decodes by the declared charset.
                        if (disposition != null && disposition.StartsWith("attachment"))
                            Download(stream, new ContentDisposition(disposition).FileName);
                        else
                            text = new StreamReader(stream, Encoding.UTF8).ReadToEnd();
                        HttpWebResponse httpResponse = response as HttpWebResponse;
                        return httpResponse == null ? 200 : (int)httpResponse.StatusCode;
                    }
                }
                catch (Exception)
                {
                    text = "";
                    // Every failure, a malformed URL or a timeout as much as a refused connection,
                    // is reported as ConnectionFailed; EO reports the engine's own error code.
                    LoadFailed?.Invoke(this, new LoadFailedEventArgs(ErrorCode.ConnectionFailed));
                    return 0;
                }
            }
        }

        private void Download(Stream stream, string fileName)
        {
            BeforeDownloadEventArgs before = new BeforeDownloadEventArgs(Path.Combine(Path.GetTempPath(), fileName));
            BeforeDownload?.Invoke(this, before);
            using (FileStream file = File.Create(before.FilePath))
                stream.CopyTo(file);
            DownloadCompleted?.Invoke(this, new DownloadEventArgs(new DownloadItem(Path.GetFullPath(before.FilePath))));
        }
    }

    public class RequestPermissionEventArgs : EventArgs
    {
        public bool Allowed { get; private set; }

        public void Allow()
        {
            Allowed = true;
        }
    }

    public class MenuItem
    {
        public MenuItem(string text, int commandId)
        {
            Text = text;
            CommandId = commandId;
        }

        public string Text { get; private set; }
        public int CommandId { get; private set; }
    }

    public class Menu
    {
        public List<MenuItem> Items { get; } = new List<MenuItem>();
    }

    public class BeforeContextMenuEventArgs : EventArgs
    {
        public Menu Menu { get; } = new Menu();
    }

    public class NewWindowEventArgs : EventArgs
    {
    }

    public class BeforeDownloadEventArgs : EventArgs
    {
        public BeforeDownloadEventArgs(string filePath)
        {
            FilePath = filePath;
        }

        public string FilePath { get; set; }
    }

    public class DownloadItem
    {
        public DownloadItem(string fullPath)
        {
            FullPath = fullPath;
        }

        public string FullPath { get; private set; }
    }

    public class DownloadEventArgs : EventArgs
    {
        public DownloadEventArgs(DownloadItem item)
        {
            Item = item;
        }

        public DownloadItem Item { get; private set; }
    }

    public class LoadFailedEventArgs : EventArgs
    {
        public LoadFailedEventArgs(ErrorCode errorCode)
        {
            ErrorCode = errorCode;
        }

        public ErrorCode ErrorCode { get; private set; }
    }

    public class FunctionCallEventArgs : EventArgs
    {
        public string FunctionName { get; set; }
        public object[] Arguments { get; set; }
        public object ReturnValue { get; set; }
    }
}

/*
 * Wraps one EO WebBrowser view, hosted on its own thread runner, as a synchronous HTTP client, and
 * sets up the shared engine and event handlers for other web views. Every request method marshals
 * work onto the runner thread with Send, loads a Request into the single shared WebView, blocks on
 * the NavigationTask and copies the status and page text into an EOResponse. The static
 * constructor applies the license and then engine-wide defaults before any instance or static
 * member is used. InitCommonEvent and InitLiveEvent attach permission, context-menu, new-window
 * and download handlers to views created elsewhere.
 */
using FenneNex.live;
using EO.Base;
using EO.WebBrowser;
using EO.WebEngine;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Windows;

namespace FenneNex {
    [Export]
    public class EOBrowser {
        /// <summary>
        /// Owns the thread on which every WebView call in the request methods runs.
        /// </summary>
        ThreadRunner threadRunner;
        /// <summary>
        /// The only view used by all request methods, so each request replaces the page the
        /// previous one loaded.
        /// </summary>
        WebView webView;

        /// <summary>
        /// The view is created through the runner so that it belongs to the runner's thread, which
        /// is why later calls go through threadRunner.Send.
        /// </summary>
        public EOBrowser() {
            // Create a Chromium thread runner in separate thread
            this.threadRunner = new ThreadRunner();

            // Create a web view in the thread runner
            webView = this.threadRunner.CreateWebView();
        }

        //在curWebview 线程中去执行 js
        public static void wrapEvalScript(WebView curWebView, string jsCmd) {
            // Makes up to five attempts at EvalScript, sleeping 10, 20, 30, 40 and then 50 ms
            // after each attempt that did not succeed, up to 150 ms in all. If none succeeds and
            // the view is ready, the script is queued instead; otherwise it is dropped without an
            // error.
            bool isOk = false;
            for (int i = 0; i < 5; i++) {
                if (curWebView.CanEvalScript) {


                    try {

                        curWebView.EvalScript(jsCmd);
                        isOk = true;
                        break;

                    } catch (Exception ex) {
                        // An exception only ends this attempt; the loop still sleeps and retries.
                        System.Console.WriteLine(ex);
                    }

                }

                System.Threading.Thread.Sleep(10 * (i + 1));
            }

            if (!isOk) {
                if (curWebView.IsReady) {
                    curWebView.QueueScriptCall(jsCmd);
                }

            }


        }


        /**
         * POST 请求
         * 参数有两种传输格式
         * 出入1 json 字符串 
         * 传入2 key：value 键值
         */
        public EOResponse Post(string url, Dictionary<string, string> parameters = null, int type = 0) {

            EOResponse _result = new EOResponse();
            // The lambda writes into _result, so the values returned below are the ones the action
            // set inside Send.
            this.threadRunner.Send(new EO.Base.Action(() => {
                Request request = new Request(url);
                request.Method = "POST";
                // type 1 adds the X-Auth-Source: UP header; any other value sends no extra header.
                if (type == 1)
                    request.Headers.Add("X-Auth-Source", "UP");
                if (parameters != null) {
                    foreach (KeyValuePair<string, string> kvp in parameters) {
                        // Each pair is added as a separate form value, unlike the string overload,
                        // which sends one raw UTF-8 body.
                        request.PostData.AddValue(kvp.Key, kvp.Value);
                    }
                }

                NavigationTask task = this.webView.LoadRequest(request);
                // Blocks the runner thread until navigation finishes, so Status and Content come
                // from this request's response.
                task.WaitOne();

                _result.Status = task.HttpStatusCode;
                // The body is read as the view's page text, so what comes back is the text the
                // view shows, not raw bytes.
                _result.Content = task.WebView.GetText();
            }));


            return _result;
        }


        //请求资源直接修改header 的请求
        public EOResponse PostHeader(string url, string parameters) {
            EOResponse _result = new EOResponse();
            this.threadRunner.Send(new EO.Base.Action(() => {
                Request request = new Request(url);
                request.Method = "POST";
                // Marks the raw string body as JSON; the string Post overload sends the same bytes
                // without this header.
                request.Headers.Add("Content-Type", "application/json");
                if (parameters != null) {
                    request.PostData.Add(new PostDataItem(Encoding.UTF8.GetBytes(parameters)));
                }

                NavigationTask task = this.webView.LoadRequest(request);
                task.WaitOne();

                _result.Status = task.HttpStatusCode;
                _result.Content = task.WebView.GetText();
            }));


            return _result;
        }



        /**
    * Delete 请求
    */
        public EOResponse Delete(string url) {

            EOResponse _result = new EOResponse();
            this.threadRunner.Send(new EO.Base.Action(() => {
                Request request = new Request(url);
                request.Method = "DELETE";
                // The Content-Type is set although no body is attached.
                request.Headers.Add("Content-Type", "application/json");

                NavigationTask task = this.webView.LoadRequest(request);
                task.WaitOne();

                _result.Status = task.HttpStatusCode;
                _result.Content = task.WebView.GetText();
            }));


            return _result;
        }




        /**
      * Put 请求
      * 参数有两种传送格式
      * 传入1 json 字符串 
      * 传入2 签名需要的 消息 key 键值对
      * 
      * 建议用户在外部调用该方法的时候将 url 与 parameters 组装好 保持对内调用和对外调用的统一
      * 这个方法只负责根据固定的请求格式组装成 request 请求发送
      *
      * 
      */
        public EOResponse Put(string url, Dictionary<string, string> parameters = null, int type = 0) {

            EOResponse _result = new EOResponse();
            this.threadRunner.Send(new EO.Base.Action(() => {
                Request request = new Request(url);
                request.Method = "PUT";
                // Same header rule as the dictionary Post: type 1 adds X-Auth-Source: UP.
                if (type == 1)
                    request.Headers.Add("X-Auth-Source", "UP");
                if (parameters != null) {
                    foreach (KeyValuePair<string, string> kvp in parameters) {
                        request.PostData.AddValue(kvp.Key, kvp.Value);
                    }
                }

                NavigationTask task = this.webView.LoadRequest(request);
                task.WaitOne();

                _result.Status = task.HttpStatusCode;
                _result.Content = task.WebView.GetText();
            }));


            return _result;
        }


        /// <summary>
        /// Sends the string as a raw UTF-8 body with no Content-Type header; a null string sends a
        /// POST with no body.
        /// </summary>
        public EOResponse Post(string url, string parameters) {
            EOResponse _result = new EOResponse();
            this.threadRunner.Send(new EO.Base.Action(() => {
                Request request = new Request(url);
                request.Method = "POST";

                if (parameters != null) {

                    request.PostData.Add(new PostDataItem(Encoding.UTF8.GetBytes(parameters)));

                }

                NavigationTask task = this.webView.LoadRequest(request);
                task.WaitOne();

                _result.Status = task.HttpStatusCode;
                _result.Content = task.WebView.GetText();

            }));


            return _result;
        }




        /**
       * GET 请求
       * 直接拼装的url
       */
        public EOResponse Get(string url) {

            EOResponse _result = new EOResponse();

            this.threadRunner.Send(new EO.Base.Action(() => {
                Request request = new Request(url);
                // The query string must already be in url; no parameters are added here.
                request.Method = "GET";

                NavigationTask task = this.webView.LoadRequest(request);
                task.WaitOne();

                _result.Status = task.HttpStatusCode;
                _result.Content = task.WebView.GetText();
            }));


            return _result;
        }






        /**
        * 异步 POST 请求
        * 参数有两种传输格式
        * 出入1 json 字符串 
        * 传入2 key：value 键值
        */
        public EOResponse PostAsync(string url, string parameters) {
            // Starts the load without waiting on the NavigationTask, so the returned EOResponse
            // has no Status or Content set by this method.
            EOResponse _result = new EOResponse();
            this.threadRunner.Send(new EO.Base.Action(() => {
                Request request = new Request(url);
                request.Method = "POST";

                if (parameters != null) {

                    request.PostData.Add(new PostDataItem(Encoding.UTF8.GetBytes(parameters)));

                }

                // The view is shared, so a request made right after this one can replace this
                // load.
                this.webView.LoadRequest(request);




            }));


            return _result;
        }


        public JObject GetAsJson(string url) {
            EOResponse res = this.Get(url);
            // Only exactly 200 is parsed; any other status, including other 2xx codes, gives null.
            // A 200 body that is not a JSON object makes JObject.Parse throw.
            if (res.Status == 200) {
                return JObject.Parse(res.Content);
            }

            return null;
        }

        public JArray GetAsJsonArray(string url) {
            EOResponse res = this.Get(url);
            if (res.Status == 200) {
                // Same rule as GetAsJson, but the body must be a JSON array.
                return JArray.Parse(res.Content);
            }

            return null;
        }





        // 静态构造函数会在静态成员被访问的时候调用，并且只会调用一次
        static EOBrowser() {

            // The license is added before StaticInit changes runtime settings.
            License();
            StaticInit();
        }


        /// <summary>
        /// Applies to a caller-supplied view. type 1 also turns on download redirection, where each
        /// call keeps its own directoryName shared by that view's download handlers.
        /// </summary>
        public static void InitCommonEvent(WebView webView, string defaultDownloadDir = "C://", int type = 0) {
            webView.RequestPermissions += (object sender, RequestPermissionEventArgs e) => {
                // Every permission request from page content is granted without asking the user.
                e.Allow();   //允许所有权限
            };

            webView.BeforeContextMenu += (object sender, BeforeContextMenuEventArgs e) => {
                e.Menu.Items.Clear();
                // The menu is replaced by a single item with command id 102.
                MenuItem menuRefresh = new MenuItem("刷新", 102);
                e.Menu.Items.Add(menuRefresh);
            };

            webView.NewWindow += (object sender, NewWindowEventArgs e) => {
                // A new-window request opens this modal notice and blocks until the user closes
                // it.
                MessageWindowOK window = new MessageWindowOK("客户端不支持该操作，请你到web浏览器操作");
                window.ShowDialog();
            };




            if (type == 1) {//作业文件
                String directoryName = defaultDownloadDir;
                webView.BeforeDownload += (object sender, BeforeDownloadEventArgs e) => {
                    if (!Directory.Exists(directoryName)) {
                        directoryName = defaultDownloadDir;
                    }
                    String fileName = Path.GetFileName(e.FilePath);
                    // Only the file name from the suggested path is kept; the folder is always
                    // replaced.
                    e.FilePath = directoryName + "\\" + fileName;
                };
                webView.DownloadCompleted += (object sender, DownloadEventArgs e) => {
                    // Updates the captured variable that the next BeforeDownload reads.
                    directoryName = Path.GetDirectoryName(e.Item.FullPath);
                };

                webView.LoadFailed += (object sender, LoadFailedEventArgs e) => {
                    // These codes end the handler early; no other code is handled here either.
                    if (e.ErrorCode == ErrorCode.Aborted
                        || e.ErrorCode == ErrorCode.NoError
                        || (int)e.ErrorCode == -3 //会加载直播数据 取消而忽略这个错误
                     ) {
                        return;

                    }
                };

            }

        }





        /// <summary>
        /// Same as InitCommonEvent except that the context menu is left empty and there is no
        /// NewWindow handler.
        /// </summary>
        public static void InitLiveEvent(WebView webView, string defaultDownloadDir = "C://", int type = 0) {

            webView.RequestPermissions += (object sender, RequestPermissionEventArgs e) => {
                e.Allow();   //允许所有权限
            };

            webView.BeforeContextMenu += (object sender, BeforeContextMenuEventArgs e) => {
                e.Menu.Items.Clear();

            };

            if (type == 1) {//作业文件
                String directoryName = defaultDownloadDir;
                webView.BeforeDownload += (object sender, BeforeDownloadEventArgs e) => {
                    if (!Directory.Exists(directoryName)) {
                        directoryName = defaultDownloadDir;
                    }
                    String fileName = Path.GetFileName(e.FilePath);
                    e.FilePath = directoryName + "\\" + fileName;
                };

                webView.DownloadCompleted += (object sender, DownloadEventArgs e) => {
                    directoryName = Path.GetDirectoryName(e.Item.FullPath);
                };

                webView.LoadFailed += (object sender, LoadFailedEventArgs e) => {
                    if (e.ErrorCode == ErrorCode.Aborted
                        || e.ErrorCode == ErrorCode.NoError
                        || (int)e.ErrorCode == -3 //会加载直播数据 取消而忽略这个错误
                     ) {
                        return;

                    }
                };

            }

        }


        private static void StaticInit() {
            // Runs once, from the static constructor, before any EOBrowser view exists, so the
            // engine options below apply to views created later.
            EO.Base.Runtime.EnableEOWP = true;
            //不公开远程调试界面(端口 0)
            EO.WebBrowser.Runtime.DefaultEngineOptions.RemoteDebugPort = 0;
            //公开默认应用程序引擎设置

            // EnableWebSecurity==true 时候保持同源策略
            EO.WebBrowser.Runtime.SetDefaultBrowserOptions(new BrowserOptions {
                AllowJavaScriptCloseWindow = true,
                EnableWebSecurity = true,
                AllowPlugins = true,
            });


            // Engine exceptions are only logged, through Runtime_Exception.
            EO.Base.Runtime.Exception += Runtime_Exception;

            //调用自动扫描通用插件。这包括Adobe Flash player和PDF Reader。
            EO.WebBrowser.Runtime.DefaultEngineOptions.AutoScanCommonPlugins = true;
            // The plugin path depends on the working directory at the time the class is first
            // used, not on where the executable is.
            String root = Environment.CurrentDirectory;
            // The path is wrapped in double quotes so that a directory with spaces stays one
            // command-line argument.
            String rootPath = '"' + root + @"\pepflashplayer32_27_0_0_183.dll" + '"';
            String cmd = "--ppapi-flash-version=27.0.0.183 --ppapi-flash-path=" + rootPath;
            EO.WebBrowser.Runtime.DefaultEngineOptions.ExtraCommandLineArgs = cmd;

        }

        private static void Runtime_Exception(object sender, ExceptionEventArgs e) {
            // Logs the exception and does nothing else.
            LogUtil.LogOut("Runtime_Exception  " + e.ErrorException);
        }

        private static void License() {
            EO.WebBrowser.Runtime.AddLicense("YOUR_EO_WEBBROWSER_LICENSE_KEY");
        }




    }
}

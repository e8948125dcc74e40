/*
 * Signs a student into the client. Login validates the entered user name and password on the
 * calling thread. A background task then posts them to one of three login endpoints, chosen by the
 * model's two account-type flags, fetches the user info and accepts only a first role whose code
 * is student. Results return through the LoginModel, whose error and loading-visibility properties
 * the UI binds to, and through the caller's onSuccess or onError, always invoked via the WPF
 * dispatcher. The last accepted user name is kept in a temp JSON file, written after each accepted
 * credential post and read back when MEF injects the model.
 */
using FenneNex.live;
using EO.WebBrowser;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using System.Windows;

namespace FenneNex
{
    /// <summary>
    /// Exported so LoginWindow can receive it through MEF imports; its own dependencies below are
    /// imported the same way.
    /// </summary>
    [Export]
    public class LoginService
    {
        /// <summary>
        /// Holds only the remembered user name, as a one-entry JSON object with the key username;
        /// GetTempPath ends with a directory separator, so plain concatenation yields a file path
        /// inside the temp folder.
        /// </summary>
        private static string userInfoFile = Path.GetTempPath() + "MstLiveStudentUser.json";

        /// <summary>
        /// Backing field for the injected model; every status and error message of the login flow
        /// is written here.
        /// </summary>
        private LoginModel _loginModel;

        /// <summary>
        /// Write-only import: assigning it is what triggers loading the saved user name, so the
        /// model must be injected before the rest of this service is used.
        /// </summary>
        [Import]
        LoginModel loginModel
        {
            set
            {
                _loginModel = value;
                // Runs during composition; a missing or unreadable file is swallowed inside
                // LoadUserInfo, so it never makes the import fail.
                LoadUserInfo();
            }
        }

        [Import]
        private AppConfig appConfig { get; set; }
        [Import]
        private EOBrowser eoBrowser { get; set; }

        /// <summary>
        /// Called by LoginWindow right after injection so the loading indicator starts hidden.
        /// </summary>
        public void Init()
        {
            _loginModel.LoadingVisibility = Visibility.Hidden;
        }

        /// <summary>
        /// Writes fixed endpoint and streaming settings into the shared AppConfig dictionary,
        /// setting every key unconditionally; Login calls it only when appConfig.AuthUrl is null or
        /// empty.
        /// </summary>
        private void initConfig() {
            //初始化配置文件
            appConfig.appSettings["HomeUrl"] = "http://schooladmin-mst.portal.example/#/";

            appConfig.appSettings["AuthUrl"] = "https://rz-pt.portal.example/rz-pt/login?";          //一分钱登录地址
            appConfig.appSettings["OAuthUrl"] = "https://oauth2-client.portal.example/region-a/password?";       //登录地址
            appConfig.appSettings["SyberioOAuthUrl"] = "https://oauth2-client.portal.example/region-b/password?";       //登录地址
            appConfig.appSettings["UserInfoUrl"] = "http://yh-pt.portal.example/yh-pt/user";    //用户信息地址
            appConfig.appSettings["ZBKCIUrl"] = "http://zbkci-mst.portal.example/zbkci-mst";
            appConfig.appSettings["YvyUrl"] = "http://yvykci-mst.portal.example/yvykci-mst";
            appConfig.appSettings["KtxjUrl"] = "http://ktxj-mst.portal.example/ktxj-mst";  //课堂小结
            
            appConfig.appSettings["ZbxsUrl"] = "http://zbxs-mst.portal.example/zbxs-mst"; //直播小课
            appConfig.appSettings["ZBfwUrl"] = "http://mstlive-test.portal.example/mst/";
            appConfig.appSettings["ZBfwRecordUrl"] = "http://mstliverecord.portal.example/mst/";
            appConfig.appSettings["WXryglUrl"] = "http://wx-rygl-mst.portal.example/wx-rygl-mst";
            appConfig.appSettings["DpMstUrl"] = "http://dpry-mst.portal.example/dpry-mst";
            appConfig.appSettings["OssUrl"] = "http://oss-cn-hangzhou.aliyuncs.com";
            appConfig.appSettings["TkstglUrl"] = "http://tkstgl-tk.portal.example/tkstgl-tk"; //驻课试题
            appConfig.appSettings["TkVstoUrl"] = "http://tk-vsto.portal.example"; //驻课试题
            appConfig.appSettings["ZjysHyglUrl"] = "http://zjys-hygl-mst.portal.example/zjys-hygl-mst";
            // Host-only values with no scheme, unlike the URL entries above.
            appConfig.appSettings["ZjysMcuHost"] = "mcu.example";
            appConfig.appSettings["XlglUrl"] = "http://xlgl.portal.example/xlgl";
            
            // Push-stream settings: a virtual host name, a key and a bucket name, read by their
            // key names.
            appConfig.appSettings["ZjPushStreamVHost"] = "zb.portal.example";
            appConfig.appSettings["ZjPushStreamKey"] = "YOUR_PUSH_STREAM_KEY";
            appConfig.appSettings["ZjPushStreamBucket"] = "lessonplayback-out";
        }

        /// <summary>
        /// Returns at once. On a validation failure onError runs before Login returns; otherwise
        /// the network work runs on a new task and every branch below ends by invoking one of the
        /// two callbacks, so callers learn the outcome only through them.
        /// </summary>
        public void Login(Action onSuccess, Action onError)
        {
            // validate also clears earlier error messages, so stale errors disappear before each
            // new attempt.
            if (!validate())
            {
                // Dispatcher.Invoke is synchronous; when Login is called from the UI thread, as by
                // the login button, the callback runs immediately.
                Application.Current.Dispatcher.Invoke(onError);
                return;
            }
            // Shown before the task starts and hidden again by whichever branch receives the POST
            // response.
            _loginModel.LoadingVisibility = Visibility.Visible;

            // Created unstarted and launched by Start at the end; it runs on a thread-pool thread,
            // which is why each callback is routed through the dispatcher. The task is neither
            // returned nor awaited.
            Task task = new Task(() =>
            {
                if (appConfig.AuthUrl == null || (appConfig.AuthUrl != null && appConfig.AuthUrl == ""))
                {
                    // Lazily fills in the endpoints the first time no login URL is configured.
                    initConfig();
                }
                //验证用户账号
                if (_loginModel.IxretorYonghu == true)
                {
                    // First account type: IxretorYonghu, set from a checkbox in LoginWindow,
                    // selects OAuthUrl, and it takes precedence over SyberioYonghu when both are
                    // true.
                    Dictionary<string, string> parameters = new Dictionary<string, string>();
                    parameters.Add("username", _loginModel.UserName);
                    parameters.Add("password", _loginModel.Password);
                    // All three branches post the same three form fields; they differ only in the
                    // target URL and, in the last one, an extra log line on failure.
                    parameters.Add("loginFrom", "solrevex_clent");

                    // Synchronous POST on the task thread; only response.Status is inspected: 200
                    // proceeds, 401 means wrong credentials, anything else is a generic failure.
                    EOResponse response = eoBrowser.Post(appConfig.OAuthUrl, parameters);

                    // Hidden before any outcome is handled, so the spinner disappears on success
                    // and failure alike.
                    _loginModel.LoadingVisibility = Visibility.Hidden;
                    if (response.Status == 200)
                    {
                        // Saved as soon as the credentials are accepted, before the role check, so
                        // a non-student user name is remembered too.
                        SaveUserInfo();

                        // Second request, to UserInfoUrl; a null result is treated as having no
                        // permission.
                        JObject data = eoBrowser.GetAsJson(appConfig.UserInfoUrl);
                        if (data == null)
                        {
                            _loginModel.ErrorMessage2 = "你没有权限登录学生客户端";
                            Application.Current.Dispatcher.Invoke(onError);
                        }
                        else
                        {
                            // Only the first role counts: roles [{code: student}, {code: teacher}]
                            // succeed, while [{code: teacher}, {code: student}] are rejected, as
                            // is an empty array.
                            IList<JToken> list = (JArray)data["roles"];
                            if (list.Count > 0)
                            {
                                // The explicit string conversion of a JToken yields null when code
                                // is absent, which then fails the comparison.
                                if ((string)list[0]["code"] == "student")
                                {
                                    Application.Current.Dispatcher.Invoke(onSuccess);
                                }
                                else
                                {
                                    _loginModel.ErrorMessage2 = "你没有权限登录学生客户端";
                                    Application.Current.Dispatcher.Invoke(onError);
                                }
                            }
                            else {
                                _loginModel.ErrorMessage2 = "你没有权限登录学生客户端";
                                Application.Current.Dispatcher.Invoke(onError);
                            }
                        }
                    }
                    else if (response.Status == 401)
                    {
                        // 401 is the only status mapped to the wrong-credentials message; it lands
                        // in ErrorMessage2, the same field validate uses for password errors.
                        _loginModel.ErrorMessage2 = "用户名或密码错误, 请重新输入";
                        Application.Current.Dispatcher.Invoke(onError);
                    }
                    else
                    {
                        _loginModel.ErrorMessage2 = "登录失败, 请稍后重试";
                        Application.Current.Dispatcher.Invoke(onError);
                    }
                }
                else if (_loginModel.SyberioYonghu == true)
                {
                    // Second account type: the same request shape sent to SyberioOAuthUrl, with
                    // response handling that mirrors the first branch step for step.
                    Dictionary<string, string> parameters = new Dictionary<string, string>();
                    parameters.Add("username", _loginModel.UserName);
                    parameters.Add("password", _loginModel.Password);
                    parameters.Add("loginFrom", "solrevex_clent");

                    EOResponse response = eoBrowser.Post(appConfig.SyberioOAuthUrl, parameters);

                    _loginModel.LoadingVisibility = Visibility.Hidden;
                    if (response.Status == 200)
                    {
                        SaveUserInfo();

                        JObject data = eoBrowser.GetAsJson(appConfig.UserInfoUrl);
                        if (data == null)
                        {
                            _loginModel.ErrorMessage2 = "你没有权限登录学生客户端";
                            Application.Current.Dispatcher.Invoke(onError);
                        }
                        else
                        {
                            IList<JToken> list = (JArray)data["roles"];
                            if (list.Count > 0)
                            {
                                if ((string)list[0]["code"] == "student")
                                {
                                    Application.Current.Dispatcher.Invoke(onSuccess);
                                }
                                else
                                {
                                    _loginModel.ErrorMessage2 = "你没有权限登录学生客户端";
                                    Application.Current.Dispatcher.Invoke(onError);
                                }
                            }
                            else {
                                _loginModel.ErrorMessage2 = "你没有权限登录学生客户端";
                                Application.Current.Dispatcher.Invoke(onError);
                            }
                        }
                    }
                    else if (response.Status == 401)
                    {
                        _loginModel.ErrorMessage2 = "用户名或密码错误, 请重新输入";
                        Application.Current.Dispatcher.Invoke(onError);
                    }
                    else
                    {
                        _loginModel.ErrorMessage2 = "登录失败, 请稍后重试";
                        Application.Current.Dispatcher.Invoke(onError);
                    }
                }
                else{
                    //1分钱用户
                    Dictionary<string, string> parameters = new Dictionary<string, string>();
                    parameters.Add("username", _loginModel.UserName);
                    parameters.Add("password", _loginModel.Password);
                    parameters.Add("loginFrom", "solrevex_clent");

                    // Default branch when neither flag is set: posts to AuthUrl, the same setting
                    // whose emptiness triggers initConfig.
                    EOResponse response = eoBrowser.Post(appConfig.AuthUrl, parameters);

                    _loginModel.LoadingVisibility = Visibility.Hidden;
                    if (response.Status == 200)
                    {
                        SaveUserInfo();

                        JObject data = eoBrowser.GetAsJson(appConfig.UserInfoUrl);
                        if (data == null)
                        {
                            _loginModel.ErrorMessage2 = "你没有权限登录学生客户端";
                            Application.Current.Dispatcher.Invoke(onError);
                        }
                        else
                        {
                            IList<JToken> list = (JArray)data["roles"];
                            if (list.Count > 0)
                            {
                                if ((string)list[0]["code"] == "student")
                                {
                                    Application.Current.Dispatcher.Invoke(onSuccess);
                                }
                                else
                                {
                                    _loginModel.ErrorMessage2 = "你没有权限登录学生客户端";
                                    Application.Current.Dispatcher.Invoke(onError);
                                }
                            }
                            else
                            {
                                _loginModel.ErrorMessage2 = "你没有权限登录学生客户端";
                                Application.Current.Dispatcher.Invoke(onError);
                            }
                        }
                    }
                    else if (response.Status == 401)
                    {
                        _loginModel.ErrorMessage2 = "用户名或密码错误, 请重新输入";
                        Application.Current.Dispatcher.Invoke(onError);
                    }
                    else
                    {
                        _loginModel.ErrorMessage2 = "登录失败, 请稍后重试";
                        // Only this branch logs failures other than 401, recording the URL, the
                        // local time and the status code.
                        LogUtil.LogOut(" appConfig.AuthUrl ErrorMessage #" + appConfig.AuthUrl + "# DateTime.Now " + DateTime.Now+" "+response.Status);
                        Application.Current.Dispatcher.Invoke(onError);
                    }
                }

                
            });
            task.Start();
        }

        /// <summary>
        /// Parses pairs of hex digits into bytes, for example "0aFF" gives [0x0A, 0xFF]; an
        /// odd-length string makes Substring throw on the last single character, and a non-hex pair
        /// makes Convert.ToByte throw.
        /// </summary>
        private static byte[] FromHex(string hex)
        {
            var bytes = new List<byte>();

            for (var i = 0; i < hex.Length; i += 2)
            {
                bytes.Add(Convert.ToByte(hex.Substring(i, 2), 16));
            }

            return bytes.ToArray();
        }

        /// <summary>
        /// Checks both fields independently so both messages can show at once; whitespace-only
        /// input counts as empty. User name errors go to ErrorMessage1, password errors to
        /// ErrorMessage2.
        /// </summary>
        private bool validate()
        {
            _loginModel.ErrorMessage1 = _loginModel.ErrorMessage2 = null;
            bool retVal = true;
            if (_loginModel.UserName == null || _loginModel.UserName.Trim().Length == 0)
            {
                _loginModel.ErrorMessage1 = "●请输入用户名";
                retVal = false;
            }

            if (_loginModel.Password == null || _loginModel.Password.Trim().Length == 0)
            {
                _loginModel.ErrorMessage2 = "●请输入密码";
                retVal = false;
            }

            return retVal;
        }

        /// <summary>
        /// Prefills UserName from the saved file. A missing file returns early; invalid JSON, a
        /// null dictionary or a missing username key all end in the empty catch, leaving the name
        /// unchanged.
        /// </summary>
        private void LoadUserInfo()
        {
            try
            {
                if (!File.Exists(userInfoFile))
                {
                    return;
                }

                string fileContent = File.ReadAllText(userInfoFile, Encoding.UTF8);
                Dictionary<string, string> dic = JsonConvert.DeserializeObject<Dictionary<string, string>>(fileContent);
                _loginModel.UserName = dic["username"];

            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Overwrites the file with a single username entry; the password is never written. It runs
        /// on the login task thread and, unlike LoadUserInfo, lets IO exceptions propagate out of
        /// the task body.
        /// </summary>
        private void SaveUserInfo()
        {
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("username", _loginModel.UserName);
            string json_str = JsonConvert.SerializeObject(dic);
            //保存到文件
            File.WriteAllText(userInfoFile, json_str, Encoding.UTF8);
        }
    }
}

/*
 * Hosts the home page in an embedded web view and acts on the functions that page calls. It opens
 * a class room or a playback page in frames over the web view and shows the phone registration
 * dialog. It passes microphone, timing, class status and screen share calls to MainService, and
 * sign-in calls to the current room page. The constructor fills imports from the shared container
 * before anything reads them, hooks the web view and hands MainService a way to run scripts, then
 * loads the home URL.
 */
using EO.WebBrowser;
using FenneNex.live;
using System;
using System.ComponentModel.Composition;
using System.Windows;

namespace FenneNex
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑: the class list page, with the class room and playback frames
    /// over it and the title bar above.
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// When the last room was entered, as DateTime.ToFileTimeUtc.
        /// </summary>
        public static long preGotoRoomTime = 0;

        public LoginWindow loginWindow;

        public WebView webView;

        [Import]
        public MainService mainService { get; set; }

        [Import]
        private MainModel mainModel { get; set; }

        [Import]
        private AppConfig appConfig { get; set; }

        [Import]
        private EOBrowser eoBrowser { get; set; }

        /// <summary>
        /// Inject must come before the DataContext and every use of mainService, appConfig or
        /// mainModel, which stay null until then; FunctionCall is hooked before LoadUrl so that
        /// calls from the first page are caught.
        /// </summary>
        public MainWindow()
        {
            InitializeComponent();
            MEFContainer.Inject(this);
            this.DataContext = mainModel;
            webView = webControl.WebView;
            EOBrowser.InitCommonEvent(webView, appConfig.DefaultDownloadDir, 1);
            mainService.Init(js => EOBrowser.wrapEvalScript(webView, js), webView);
            webView.FunctionCall += webView_FunctionCall;
            webView.LoadUrl(appConfig.HomeUrl);
        }

        /// <summary>
        /// The page calls the client by function name.
        /// </summary>
        private void webView_FunctionCall(object sender, FunctionCallEventArgs e)
        {
            object[] args = e.Arguments;
            // as gives null when frame3 holds no room page; only the sign cases use it.
            LiveClassWindow room = frame3.Content as LiveClassWindow;
            // A name with no case is ignored and leaves ReturnValue unset.
            switch (e.FunctionName)
            {
                case "gotoClassRoom":
                    // The page sends the role as its enum index, so 3 becomes largeStudent.
                    RoleType role = (RoleType)Convert.ToInt32(args[9]);
                    // Each call builds a new room page in place of the old one.
                    frame3.Content = new LiveClassWindow(this, role, Convert.ToString(args[10]), Convert.ToInt64(args[6]), Convert.ToInt64(args[5]), Convert.ToString(args[11]));
                    frame3.Visibility = Visibility.Visible;
                    webControl.Visibility = Visibility.Hidden;
                    // FileTime counts 100 ns ticks since 1601, so one second adds 10,000,000.
                    preGotoRoomTime = DateTime.UtcNow.ToFileTimeUtc();
                    mainService.GotoClassRoomPage(Convert.ToString(args[0]), Convert.ToString(args[1]), Convert.ToString(args[2]), Convert.ToString(args[3]),
                        Convert.ToInt64(args[4]), Convert.ToInt64(args[5]), Convert.ToInt64(args[6]), Convert.ToInt64(args[7]), Convert.ToString(args[8]), role);
                    break;
                case "gotoPlayBack":
                    // args[1] is the playback URL; args[0] becomes the title line of the playback
                    // title bar.
                    framePlayBack.Content = new LiveClassPlayBackWindow(Convert.ToString(args[1]));
                    framePlayBack.Visibility = Visibility.Visible;
                    webControl.Visibility = Visibility.Hidden;
                    mainService.GotoPlayBackPage(Convert.ToString(args[0]));
                    break;
                case "registPhone":
                    RegistPhoneWindow registPhoneWindow = new RegistPhoneWindow(eoBrowser, Convert.ToString(args[0]), Convert.ToInt32(args[1]), Convert.ToInt32(args[2]), Convert.ToInt32(args[3]));
                    // The page gets true only when the dialog closes with true; false and null
                    // both give false.
                    e.ReturnValue = registPhoneWindow.ShowDialog() == true;
                    break;
                case "setMicStatus":
                    mainService.setMicStatus(Convert.ToInt32(args[0]));
                    break;
                case "setTiming":
                    mainService.setTiming(Convert.ToString(args[0]));
                    break;
                case "setClassStatus":
                    mainService.setClassStatus(Convert.ToInt32(args[0]));
                    break;
                case "ExitClass":
                    mainService.ExitClass();
                    break;
                case "CloseScreenShare":
                    mainService.CloseScreenShare();
                    break;
                case "openScreeShareWindowTitle":
                    mainService.openScreeShareWindowTitle();
                    break;
                case "closeScreeShareWindowTitle":
                    mainService.closeScreeShareWindowTitle();
                    break;
                case "startSign":
                    room.startSign();
                    break;
                case "studentSigned":
                    room.studentSigned(Convert.ToString(args[0]));
                    break;
                case "timeoutSign":
                    room.timeoutSign();
                    break;
                case "sign":
                    e.ReturnValue = room.sign();
                    break;
            }
        }
    }
}

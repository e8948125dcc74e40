/*
 * Drives the main window between the class list, a live classroom and a playback view, mostly by
 * swapping the title bar XAML path on the shared MainModel and toggling which MainWindow frame is
 * visible. Classroom actions such as mic, screen share, start and settings are forwarded to the
 * LiveClassWindow hosted in frame3, so they work only while a classroom page is loaded.
 * GotoClassRoomPage stores the lesson identifiers and resets the static going flag, which
 * GotoClassListPage then sets, so only one exit runs per classroom entry.
 */
using EO.WebBrowser;
using EO.WebBrowser.Wpf;
using System;
using System.ComponentModel.Composition;
using System.Windows;
using FenneNex.live;

namespace FenneNex
{
    [Export]
    public class MainService
    {
        /// <summary>
        /// Signature of the script callback handed in through Init; evalScript stays null until
        /// Init runs.
        /// </summary>
        public delegate void EvalScript(string js); 
        public EvalScript evalScript;
        [Import]
        private AppConfig appConfig { get; set; }
        [Import]
        private MainModel mainModel { get; set; }
        [Import]
        private ClassRoomService classRoomService { get; set; }
        [Import]
        private ClassPlayBackService classPlayBackService { get; set; }
        [Import]
        private EOBrowser eoBrowser { get; set; }
        /// <summary>
        /// Identifiers of the current lesson, set by GotoClassRoomPage and left unchanged after the
        /// room is exited.
        /// </summary>
        public long teacherId=0;
        public long courseId=0;
        public long lessonTimeId = 0;
        public long classId = 0;

        EO.WebBrowser.WebView webView;

        /// <summary>
        /// Must be called first: it stores the script callback and web view and starts on the class
        /// list title bar.
        /// </summary>
        public void Init(EvalScript evalScript, EO.WebBrowser.WebView webView)
        {
            this.evalScript = evalScript;
            mainModel.TitleBarSource = classList;
            this.webView = webView;

        }
        //设置麦克风状态
        public void setMicStatus(int type) {
            classRoomService.setMicStatus(type);
        }

        public void setTiming(string timing) {
        }
         
        /// <summary>
        /// Initializes the classroom service before switching the title bar, then records the ids
        /// and re-arms the exit guard by setting going to 0.
        /// </summary>
        public void GotoClassRoomPage(string courseTimeNm,string courseName, string subjectName, string timeperiod, long teacherId, long courseId, long lessonTimeId, long classId, string status,RoleType role)
        {
            classRoomService.Init(courseTimeNm, courseName, subjectName, timeperiod, status, role);
            mainModel.TitleBarSource = classRoom;
            this.teacherId = teacherId;
            this.courseId = courseId;
            this.lessonTimeId = lessonTimeId;
            this.classId = classId;
            going = 0;
        }

        public void GotoPlayBackPage(string courseTimeNm)
        {
            classPlayBackService.Init(courseTimeNm);
            mainModel.TitleBarSource = classPlayBack;
        }

        /// <summary>
        /// 
        ///  通知课程结束后跳转
        /// </summary>
        /// <param name="type"></param>
        public void GotoClassListPage(int type =0)
        {
            // The type argument selects the exit: 3 leaves playback and returns at once; 0 is a
            // user exit blocked for 10 seconds after entering; 2 is mapped to 0 only after that
            // check, so it skips the delay; 1, used by CloseClass and ExitClass, skips it too.
            MainWindow mainWin = (MainWindow)Application.Current.MainWindow;
            if(type==3){
                mainModel.TitleBarSource = classList;
                mainWin.webControl.Visibility = Visibility.Visible;
                mainWin.frame3.Visibility = Visibility.Hidden;
                ((LiveClassPlayBackWindow)mainWin.framePlayBack.Content).Exit();
                mainWin.framePlayBack.Visibility = Visibility.Hidden;
                return ;
            }
            // When preGotoRoomTime holds a ToFileTimeUtc value, the difference is in
            // 100-nanosecond ticks, so dividing by TicksPerSecond gives whole seconds; for
            // example, 85,000,000 ticks is 8 seconds, which blocks a type 0 exit.
            long seconds = (DateTime.UtcNow.ToFileTimeUtc() - MainWindow.preGotoRoomTime) / TimeSpan.TicksPerSecond;
            if (type == 0)
            {
                if (seconds < 10)
                {
                    MessageWindowOK win = new MessageWindowOK("您刚刚进入课堂，稍后再退出！");
                    win.ShowDialog();
                    return;
                }
            }
            if (type == 2)//退出班级      
            {
                type = 0;
            }
            // Guards against tearing the room down twice; only GotoClassRoomPage resets the flag,
            // so later calls return without doing anything.
            if (going != 0)
            {
                return;
            }
            going = 1;
            LiveClassWindow classRoomPage = (LiveClassWindow)mainWin.frame3.Content;
            // destroy receives the possibly remapped type, so a type of 2 arrives as 0.
            classRoomPage.destroy(type);
            mainModel.TitleBarSource = classList;

            mainWin.webControl.Visibility = Visibility.Visible;
            mainWin.frame3.Visibility = Visibility.Hidden;
            // Student roles refresh the page list with 'zhibo', every other role with 'yvy'; the
            // script goes through the main window's web view, not the one stored by Init.
            if (classRoomPage.currentLiveClass.roleType == RoleType.largeStudent || classRoomPage.currentLiveClass.roleType == RoleType.smallStudent)
            {
                EOBrowser.wrapEvalScript(mainWin.webView, "window.refreshClassList('zhibo');");
            }
            else
            {
                EOBrowser.wrapEvalScript(mainWin.webView, "window.refreshClassList('yvy');");
            }
        }

        //强制退出
        public bool forceExit = false;

        //关闭屏幕分享
        public void CloseScreenShare()
        {
            MainWindow mainWin = (MainWindow)Application.Current.MainWindow;
            LiveClassWindow classRoomPage = (LiveClassWindow)mainWin.frame3.Content;
            classRoomPage.CloseScreenShare();
            mainModel.TitleBarSource = classRoom;
        }

        //设置课状态
        public void setClassStatus(int type) { //1 是上课  2表示下课

        }
        //退出上课
        public void CloseClass()
        {//教师退出上课
            GotoClassListPage(1);
        }
        public void ExitClass() { //学生 退出上课 
            GotoClassListPage(1);
        }
        // 进行上课
        public void StartClass() {
            MainWindow mainWin = (MainWindow)Application.Current.MainWindow;
            LiveClassWindow classRoomPage = (LiveClassWindow)mainWin.frame3.Content;
            classRoomPage.Start(0);
        }

        //打开设置
        public void OpenSetting()
        {
            MainWindow mainWin = (MainWindow)Application.Current.MainWindow;
            LiveClassWindow classRoomPage = (LiveClassWindow)mainWin.frame3.Content;
            classRoomPage.OpenSetting();
        }
        //打开屏幕分享窗口 修正标题
        public void openScreeShareWindowTitle()
        {
            mainModel.TitleBarSource = "../classRoomShare/ClassRoomShareTitleBar.xaml";
        }
        //关闭屏幕分享窗口 修正标题
        public void closeScreeShareWindowTitle()
        {
            mainModel.TitleBarSource = classRoom;
        }

        /// <summary>
        /// Relative XAML paths assigned to TitleBarSource; the screen-share bar path is written
        /// inline in openScreeShareWindowTitle.
        /// </summary>
        static string classList = "../classList/ClassListTitleBar.xaml";
        static string classRoom = "../classRoom/ClassRoomTitleBar.xaml";
        static string classPlayBack = "../classPlayBack/ClassPlayBackTitleBar.xaml";


        /// <summary>
        /// Static, so the exit guard is shared by every instance of this service.
        /// </summary>
        private static int going = 0;

    }
}

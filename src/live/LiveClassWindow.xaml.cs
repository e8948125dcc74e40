/*
 * A class room page that builds a LiveClass model for the given role and room and sets up its
 * video panels and member polling once the page is loaded. Construction injects the services,
 * creates the model and the settings sub window, and shows the sign button to every role except
 * the two student roles. The first Loaded event checks the class time and either returns to the
 * class list or loads the students, places the video panels and starts a 10 second timer. Each
 * tick checks whether the class has closed, then refreshes member and sign lists. The sign, start
 * and close methods forward to the member service or main service, and destroy tears down the
 * timer, windows and hosted controls.
 */
using AForge.Controls;
using FenneNex.live.liveClassService;
using System;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms.Integration;
using System.Windows.Threading;

namespace FenneNex.live
{
    /// <summary>
    /// LiveClassWindow.xaml 的交互逻辑: the class room page shown in the main window's frame3.
    /// Media servers and devices are not part of it: no stream is pulled or pushed.
    /// </summary>
    public partial class LiveClassWindow : Page
    {
        /// <summary>
        /// Filled by MEFContainer.Inject in the constructor, so it is set before the Loaded handler
        /// or any tick uses it.
        /// </summary>
        [Import]
        private MainService mainService { get; set; }

        public LiveClass currentLiveClass;

        private SubWindow settingWindow;

        private DispatcherTimer roomTimer;

        /// <summary>
        /// Counts timer ticks and is passed to updateAllLargeMemberList, so the first tick passes
        /// 0.
        /// </summary>
        private int timerCount = 0;

        public LiveClassWindow(Window parentWindow, RoleType role, string schoolId, long lessonTimeId, long courseId, string roomNum)
        {
            InitializeComponent();
            MEFContainer.Inject(this);
            currentLiveClass = new LiveClass(parentWindow, role, schoolId, lessonTimeId, courseId, roomNum);
            settingWindow = new SubWindow(5, "html/setting.html");
            if (role != RoleType.smallStudent && role != RoleType.largeStudent)
            {
                btnSign.Visibility = Visibility.Visible;
            }
            // Entering runs once the page is in frame3, so leaving from here finds it there.
            Loaded += LiveClassWindow_Loaded;
        }

        private void LiveClassWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // Unhooked at once because Loaded fires again whenever the page re-enters the visual
            // tree; without this a second timer and a second set of video panels would be created.
            Loaded -= LiveClassWindow_Loaded;
            MemberService memberService = currentLiveClass.memberService;
            // When getClassTime returns 1 the page leaves before any setup, so roomTimer stays
            // null.
            if (memberService.getClassTime() == 1)
            {
                mainService.GotoClassListPage(2);
                return;
            }
            memberService.getClassStudents();
            initVideo();
            roomTimer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(10) };
            roomTimer.Tick += roomTimer_Tick;
            roomTimer.Start();
        }

        private void initVideo()
        {
            VdPanelControl vdPanelControl = currentLiveClass.vdPanelControl;
            // Each small player is the panel size divided by the ratios, truncated by the int
            // cast: a width of 1000 over a ratio of 3 gives 333.
            System.Drawing.Size smallSize = new System.Drawing.Size((int)(currentLiveClass.vdPanelWidth / LiveClass.WidthRatio), (int)(currentLiveClass.vdPanelHeight / LiveClass.HeightRatio));
            vdPanelControl.addPanelToContent(vdPanelControl.initVdPanel(), teacherVdGrid);

            VideoSourcePlayer localSmallVideoPlayer = new VideoSourcePlayer { Size = smallSize };
            localSmallVideoPlayer.MouseEnter += vdPanelControl.localSmallVideoPlayer_MouseEnter;
            localSmallVideoPlayer.MouseLeave += vdPanelControl.localSmallVideoPlayer_MouseLeave;
            vdPanelControl.addPanelToContent(localSmallVideoPlayer, localVdGrid);

            // Only the one-to-one teacher role gets a third, remote picture box; other roles leave
            // remoteVdGrid empty.
            if (currentLiveClass.roleType == RoleType.otoTeacher)
            {
                System.Windows.Forms.PictureBox ovoRemotePictureBox = new System.Windows.Forms.PictureBox { Size = smallSize };
                ovoRemotePictureBox.MouseEnter += vdPanelControl.ovoRemotePictureBox_MouseEnter;
                ovoRemotePictureBox.MouseLeave += vdPanelControl.ovoRemotePictureBox_MouseLeave;
                vdPanelControl.addPanelToContent(ovoRemotePictureBox, remoteVdGrid);
            }
        }

        private void roomTimer_Tick(object sender, EventArgs e)
        {
            MemberService memberService = currentLiveClass.memberService;
            // A closed class sends the user back to the class list, and the return skips this
            // tick's list refreshes.
            if (memberService.getClassTimeClosed() == 1)
            {
                mainService.GotoClassListPage(2);
                return;
            }
            RoleType role = currentLiveClass.roleType;
            // Only the large-class roles refresh the member lists, while every role refreshes the
            // sign list.
            if (role == RoleType.largeStudent || role == RoleType.largeAssistant || role == RoleType.largeTeacher)
            {
                memberService.updateAllLargeMemberList(timerCount);
                memberService.updateLargeMemberList();
            }
            memberService.updateSignList();
            timerCount++;
        }

        private void btnMember_Click(object sender, RoutedEventArgs e)
        {
            currentLiveClass.memberWindow.Show();
            RoleType role = currentLiveClass.roleType;
            // Small-class roles also get the full member list shown in the window.
            if (role == RoleType.smallStudent || role == RoleType.smallAssistant || role == RoleType.smallTeacher)
            {
                currentLiveClass.memberService.showAllMember();
            }
        }

        private void btnSign_Click(object sender, RoutedEventArgs e)
        {
            startSign();
        }

        public void startSign()
        {
            // The sign window is shown first, then the sign dictionary is cleared before the list
            // is refreshed, so a new check-in starts with no one signed.
            currentLiveClass.signWindow.Show();
            currentLiveClass.memberService.clearSignDic();
            currentLiveClass.memberService.updateSignList();
        }

        public void studentSigned(string userId)
        {
            currentLiveClass.memberService.studentSigned(userId);
        }

        public void timeoutSign()
        {
            currentLiveClass.memberService.timeoutSign();
        }

        /// <summary>
        /// Student side of a check-in: true when the student signed within the 30 seconds.
        /// </summary>
        public bool sign()
        {
            // ShowDialog blocks until the dialog closes and returns a nullable bool, so a null or
            // false result both count as not signed.
            return new MessageWindowSign("请签到").ShowDialog() == true;
        }

        public void Start(int type)
        {
            // Status 1 is recorded both on the local model and through the main service.
            currentLiveClass.serviceClassStatus = 1;
            mainService.setClassStatus(1);
        }

        public void OpenSetting()
        {
            settingWindow.Show();
        }

        /// <summary>
        /// Asks the page, which does the sharing, to end the screen share.
        /// </summary>
        public void CloseScreenShare()
        {
            mainService.evalScript("window.closeScreenShare();");
        }

        public void destroy(int type)
        {
            // A closeLevel of 5 is never overwritten: with closeLevel 5, destroy(2) keeps 5, while
            // with closeLevel 0 it becomes 2.
            if (currentLiveClass.closeLevel != 5)
            {
                currentLiveClass.closeLevel = type;
            }
            // The null check covers a page that left in the Loaded handler before the timer was
            // created.
            roomTimer?.Stop();
            currentLiveClass.memberWindow.Destroy();
            currentLiveClass.signWindow.Destroy();
            settingWindow.Destroy();
            foreach (Grid grid in new[] { teacherVdGrid, localVdGrid, remoteVdGrid })
            {
                // Each WindowsFormsHost is disposed before the grid is cleared, so the hosted
                // WinForms controls are released.
                foreach (WindowsFormsHost host in grid.Children.OfType<WindowsFormsHost>())
                {
                    host.Dispose();
                }
                grid.Children.Clear();
            }
        }
    }
}

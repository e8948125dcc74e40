/*
 * Holds the state of one class room for its services, video panels and sub windows. The
 * constructor runs MEF injection first, then stores the room's ids and role. It then builds the
 * member and sign sub windows and, last, the services, each given this object. VdSwitchService
 * reads the panel sizes and the screen ratios from here to resize panels in screen pixels.
 */
using FenneNex.live.liveClassService;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Windows;

namespace FenneNex.live
{
    /// <summary>
    /// The state of one class room, shared by its services, video panels and sub windows.
    /// </summary>
    public class LiveClass
    {
        /// <summary>
        /// WPF units per screen pixel, read from the primary screen.
        /// </summary>
        public static double WidthRatio = SystemParameters.PrimaryScreenWidth / System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width;
        /// <summary>
        /// Both ratios are fixed once per process. At 150% scaling, 1280 / 1920 gives about 0.667,
        /// so a 320-unit panel is 320 / 0.667 = 480 pixels wide.
        /// </summary>
        public static double HeightRatio = SystemParameters.PrimaryScreenHeight / System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height;

        [Import]
        public AppConfig appConfig { get; set; }

        [Import]
        public EOBrowser eoBrowser { get; set; }

        public RoleType roleType;
        public string schoolId;
        public long classTimeId;
        public long courseId;
        public string currentRoomNum;

        /// <summary>
        /// 0 before the class starts, 1 once it has started.
        /// </summary>
        public int serviceClassStatus = 0;

        /// <summary>
        /// Why the room was left; 5 means the class is over.
        /// </summary>
        public int closeLevel = 0;

        public string roomTeacherUserId;
        public string roomTeacherNickName;
        public string roomAssistantUserId;
        public string selfNickName;

        public List<string> nickNameList = new List<string>();
        public Dictionary<string, string> nickNameUserDic = new Dictionary<string, string>();
        public List<string> userIdList = new List<string>();

        public SubWindow memberWindow;
        public SubWindow signWindow;
        public Window parentWindow;

        public LiveService liveService = new LiveService();
        public VdSwitchService vdSwitchService;
        public MemberService memberService;
        public VdPanelControl vdPanelControl;

        // Video panel sizes in WPF units.
        public int vdPanelWidth = 320;
        /// <summary>
        /// The 320:240 pair sets the proportion VdSwitchService keeps. The big height is 640 * 240
        /// / 320 = 480.
        /// </summary>
        public int vdPanelHeight = 240;
        public int vdPanelBigWidth = 640;
        public int vdPanelGridWidth = 640;
        public int vdPanelGridHeight = 480;

        public LiveClass(Window parentWindow, RoleType roleType, string schoolId, long classTimeId, long courseId, string currentRoomNum)
        {
            // Fills the [Import] properties before the rest of the constructor and the services
            // below run.
            MEFContainer.Inject(this);
            this.parentWindow = parentWindow;
            this.roleType = roleType;
            this.schoolId = schoolId;
            this.classTimeId = classTimeId;
            this.courseId = courseId;
            this.currentRoomNum = currentRoomNum;
            // Only student roles take the nickname from RoomManagerService, so setNickName must
            // run first; other roles leave selfNickName null.
            if (roleType == RoleType.smallStudent || roleType == RoleType.largeStudent)
            {
                selfNickName = RoomManagerService.nickName;
            }
            // Tag 4 becomes the window's Tag; closing these windows only hides them until Destroy.
            memberWindow = new SubWindow(4, "html/member.html");
            signWindow = new SubWindow(4, "html/sign.html");
            // Created last so each service sees the fields already set.
            vdSwitchService = new VdSwitchService(this);
            memberService = new MemberService(this);
            vdPanelControl = new VdPanelControl(this);
        }
    }
}

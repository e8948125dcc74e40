/*
 * Title bar page for a classroom. It binds to the shared ClassRoomModel that ClassRoomService
 * fills, and passes button presses to MainService. The end-class and start-class buttons first ask
 * for confirmation in a MessageWindowQuery.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.ComponentModel.Composition;
using FenneNex.live;

namespace FenneNex
{
    /// <summary>
    /// ClassRoomTitleBar.xaml 的交互逻辑
    /// </summary>
    public partial class ClassRoomTitleBar : Page
    {
        [Import]
        private MainService mainService { get; set; }

        [Import]
        private ClassRoomModel classRoomModel { get; set; }

        [Import]
        private ClassRoomService classRoomService { get; set; }

        public ClassRoomTitleBar()
        {
            InitializeComponent();

            // Must run before the DataContext line, because classRoomModel is null until MEF fills
            // it in.
            MEFContainer.Inject(this);

            this.DataContext = classRoomModel;
        }


        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            // Returns to the class-list page instead of closing the application, unlike the
            // class-list title bar's close button.
            mainService.GotoClassListPage(0);
        }

        private void btnMin_Click(object sender, RoutedEventArgs e)
        {
            Application.Current.MainWindow.WindowState = WindowState.Minimized;
        }

        private void btnCloseClass_Click(object sender, RoutedEventArgs e)
        {         
            MessageWindowQuery msg = new MessageWindowQuery("点击下课后，所有的老师和学生都会被退出课堂，您确定要下课吗？");
            // ShowDialog returns bool?, and the cast assumes a value. The dialog's buttons always
            // set one, and closing it another way gives false.
            bool closeClassConfirm = (bool)msg.ShowDialog();

            // The warning says every teacher and student will be removed from the class.
            // CloseClass runs only after the user confirms.
            if (closeClassConfirm)
            {
                mainService.CloseClass();
            }
        }

        private void btnStartClass_Click(object sender, RoutedEventArgs e)
        {
            MessageWindowQuery msg = new MessageWindowQuery("您确定要上课吗？");
            bool startClassConfirm = (bool)msg.ShowDialog();

            if (startClassConfirm)
            {
                // StartClass is called only when the user confirms.
                mainService.StartClass();
            }
        }

        private void btnSetting_Click(object sender, RoutedEventArgs e)
        {
            // The settings action is handed straight to MainService, with no confirmation.
            mainService.OpenSetting();
        }
    }
}

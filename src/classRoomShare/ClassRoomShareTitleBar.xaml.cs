/*
 * Title bar shown during screen sharing: it binds to the shared ClassRoomModel, its close button
 * ends the share through MainService and its other button minimizes the main window.
 */
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel.Composition;

namespace FenneNex
{
    /// <summary>
    /// ClassRoomShareTitleBar.xaml 的交互逻辑: the title bar while the screen is shared.
    /// </summary>
    public partial class ClassRoomShareTitleBar : Page
    {
        [Import]
        private MainService mainService { get; set; }

        [Import]
        private ClassRoomModel classRoomModel { get; set; }

        public ClassRoomShareTitleBar()
        {
            InitializeComponent();
            // Inject comes first, as classRoomModel stays null until the imports are filled.
            MEFContainer.Inject(this);
            this.DataContext = classRoomModel;
        }

        private void btnCloseShare_Click(object sender, RoutedEventArgs e)
        {
            mainService.CloseScreenShare();
        }

        private void btnMin_Click(object sender, RoutedEventArgs e)
        {
            Application.Current.MainWindow.WindowState = WindowState.Minimized;
        }
    }
}

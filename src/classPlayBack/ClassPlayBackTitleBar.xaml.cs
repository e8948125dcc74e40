/*
 * Title bar shown during a playback: it binds to the shared ClassPlayBackModel, whose title
 * ClassPlayBackService sets, its close button goes back to the class list and its other button
 * minimizes the main window.
 */
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel.Composition;

namespace FenneNex
{
    /// <summary>
    /// ClassPlayBackTitleBar.xaml 的交互逻辑
    /// </summary>
    public partial class ClassPlayBackTitleBar : Page
    {
        [Import]
        private MainService mainService { get; set; }

        [Import]
        private ClassPlayBackModel classPlayBackModel { get; set; }

        public ClassPlayBackTitleBar()
        {
            InitializeComponent();
            // Imports are filled here, before the model is read for the DataContext, which would
            // otherwise be null.
            MEFContainer.Inject(this);
            this.DataContext = classPlayBackModel;
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            // Leaves the playback for the class list page.
            mainService.GotoClassListPage(3);
        }

        private void btnMin_Click(object sender, RoutedEventArgs e)
        {
            Application.Current.MainWindow.WindowState = WindowState.Minimized;
        }
    }
}

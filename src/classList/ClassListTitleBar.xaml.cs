/*
 * Title bar page for the class list. It gets the shared model and service from MEF, starts the
 * one-time user-info load, and binds to the model. Its buttons close or minimize the main window.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.ComponentModel.Composition;

namespace FenneNex
{
    /// <summary>
    /// ClassListTitleBar.xaml 的交互逻辑
    /// </summary>
    public partial class ClassListTitleBar : Page
    {
        [Import]
        private ClassListModel classListModel { get; set; }

        [Import]
        private ClassListService classListService { get; set; }

        public ClassListTitleBar()
        {
            InitializeComponent();

            // The imported properties stay null until this call, so it must come before Init and
            // before the DataContext is set.
            MEFContainer.Inject(this);

            // This can run every time the page is built, because Init returns early after its
            // first run.
            classListService.Init();

            this.DataContext = classListModel;
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            // Closing the main window acts on the whole application window, not only on this page.
            Application.Current.MainWindow.Close();
        }

        private void btnMin_Click(object sender, RoutedEventArgs e)
        {
            Application.Current.MainWindow.WindowState = WindowState.Minimized;
        }
    }
}

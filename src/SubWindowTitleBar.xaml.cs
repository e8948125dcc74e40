/*
 * Title bar page shown inside sub-windows. initwindows reads the host window's Tag as an int and
 * sets the title text; for tags 1 to 4 it also shows the matching titleimage element. The close
 * button closes whichever window currently holds the page.
 */
using EO.WebBrowser;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;

namespace FenneNex
{
    /// <summary>
    /// SubWindowTitleBar.xaml 的交互逻辑
    /// </summary>
    public partial class SubWindowTitleBar : Page
    {
        public SubWindowTitleBar()
        {
            InitializeComponent();
            MEFContainer.Inject(this);
        }

        public void initwindows(Window mw)
        {
            // Tag must already hold a boxed int or the cast throws. Any value outside 1 to 5
            // leaves the title and images unchanged.
            int tag = (int)mw.Tag;
            if (tag == 1)
            {
                this.title.Content = "讨论";
                titleimage1.Visibility = Visibility.Visible;
            }
            if (tag == 2)
            {
                this.title.Content = "课堂小结";
                titleimage2.Visibility = Visibility.Visible;
            }

            if (tag == 3)
            {
                this.title.Content = "排麦";
                titleimage3.Visibility = Visibility.Visible;
            }

            if (tag == 4)
            {
                this.title.Content = "学员";
                titleimage4.Visibility = Visibility.Visible;
            }
            if (tag == 5)
            {
                this.title.Content = "设置";

            }
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            // Looks up the containing window when the button is clicked, so no window reference is
            // kept in the page.
            Window mw = Window.GetWindow(this);
            mw.Close();
        }
    }
}

/*
 * A dialog window that the user can drag by its frame and closes through one of two buttons,
 * reporting which one through DialogResult.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.ComponentModel.Composition;


namespace FenneNex
{
    /// <summary>
    /// MessageWindowExceptAplayer.xaml 的交互逻辑
    /// </summary>
    public partial class MessageWindowExceptAplayer : Window
    {
        public MessageWindowExceptAplayer()
        {
            InitializeComponent();
            ResizeWindow();
        }

        private void ResizeWindow()
        {
        }

        private void frame_MouseMove(object sender, MouseEventArgs e)
        {
            // DragMove only runs while the left button is held, because WPF throws if it is called
            // with the button up.
            if(e.LeftButton == MouseButtonState.Pressed)
                DragMove();
        }

        private void frame_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            ResizeWindow();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult only works when the window was opened with ShowDialog; the
            // caller then gets true here and false from the cancel button.
            DialogResult = true;
            Close();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }
    }
}

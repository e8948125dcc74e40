using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using System.Timers;

namespace FenneNex
{
    /// <summary>
    /// MessageWindowExcept.xaml 的交互逻辑
    /// </summary>
    public partial class MessageWindowExcept : Window
    {        
        /// <summary>
        /// Two-button confirm dialog. It takes no text and has no binding, so the caller must set
        /// message1 directly.
        /// </summary>
        public MessageWindowExcept()
        {
            InitializeComponent();

            ResizeWindow();
        }

        private void ResizeWindow()
        {

        }

        /// <summary>
        /// frame 拖动事件
        /// </summary>
        private void frame_MouseMove(object sender, MouseEventArgs e)
        {
            // DragMove throws unless the left button is down, hence the check. It moves this
            // dialog.
            if (e.LeftButton == MouseButtonState.Pressed)
                this.DragMove();
        }

        private void frame_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            ResizeWindow();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            // True means 确定 was chosen, and ShowDialog hands this value back to the caller.
            this.DialogResult = true;
            this.Close();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // False marks cancel. Closing the dialog any other way also makes ShowDialog return
            // false.
            this.DialogResult = false;
            this.Close();
        }
    }
}

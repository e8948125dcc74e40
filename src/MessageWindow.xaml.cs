/*
 * A two-button dialog. The first button returns true from ShowDialog and the second returns false,
 * and the window can be dragged by its frame.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;


namespace FenneNex
{
    /// <summary>
    /// MessageWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MessageWindow : Window
    {        
        public MessageWindow()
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
            // DragMove throws unless the left button is down, hence the check.
            if (e.LeftButton == MouseButtonState.Pressed)
                this.DragMove();
        }

        private void frame_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            ResizeWindow();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            // ShowDialog returns true after this. Setting DialogResult throws if the window was
            // opened with Show and not ShowDialog.
            this.DialogResult = true;
            this.Close();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // ShowDialog returns false after this, the same result as closing the dialog without
            // pressing either button.
            this.DialogResult = false;
            this.Close();
        }
    }
}

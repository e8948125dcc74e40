/*
 * A yes/no confirmation dialog: it binds a MessageModel with the given question as its
 * DataContext. ClassRoomTitleBar reads its ShowDialog result to decide whether to act.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using System.Timers;

namespace FenneNex
{
    /// <summary>
    /// MessageWindowQuery.xaml 的交互逻辑
    /// </summary>
    public partial class MessageWindowQuery : Window
    {
        /// <summary>
        /// Created before InitializeComponent and used as the DataContext, so the bound text shows
        /// the question.
        /// </summary>
        private MessageModel messageModel {get;set;}

        public MessageWindowQuery(string message)
        {
            messageModel = new MessageModel();

            InitializeComponent();

            ResizeWindow();

            // The DataContext is set before the message is filled in. The text shown therefore
            // depends on MessageModel raising a change notice for message.
            this.DataContext = messageModel;
            messageModel.message = message;
        }

        private void ResizeWindow()
        {

        }

        /// <summary>
        /// frame 拖动事件
        /// </summary>
        private void frame_MouseMove(object sender, MouseEventArgs e)
        {
            // DragMove throws unless the left button is held. This drags the dialog.
            if (e.LeftButton == MouseButtonState.Pressed)
                this.DragMove();
        }

        private void frame_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            ResizeWindow();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            // A true result is the only answer that makes the callers in ClassRoomTitleBar go
            // ahead.
            this.DialogResult = true;
            this.Close();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // A false result, the same as closing the window any other way, means the caller does
            // nothing.
            this.DialogResult = false;
            this.Close();
        }
    }
}

/*
 * Shows a message window that counts down from 30 seconds on the message1 label and closes itself
 * when the count reaches zero, unless the user first presses one of two buttons that set
 * DialogResult to true or false and close it. A System.Timers.Timer fires every second on a worker
 * thread. Its handler passes the work to the window's dispatcher, so timecnt and the label are
 * only changed on the UI thread. The timer is disposed when the window closes.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Threading;
using System.ComponentModel.Composition;
using System.Timers;

namespace FenneNex
{
    /// <summary>
    /// MessageWindowSign.xaml 的交互逻辑
    /// </summary>
    public partial class MessageWindowSign : Window
    {
        System.Timers.Timer timeoutCloseTimer;
        /// <summary>
        /// Number of ticks since the window opened; the label shows 30 minus this value.
        /// </summary>
        private int timecnt = 0;

        private MessageModel messageModel { get; set; }

        public MessageWindowSign(string message)
        {
            messageModel = new MessageModel();
            InitializeComponent();
            ResizeWindow();
            this.DataContext = messageModel;

            messageModel.message = "30秒";
            message1.Content = "30秒";
            // Fires every 1000 ms and repeats because AutoReset is true. It starts in the
            // constructor, so the countdown begins as soon as the window is built.
            timeoutCloseTimer = new System.Timers.Timer(1000);
            timeoutCloseTimer.Elapsed += new ElapsedEventHandler(timeoutCloseTimerFunc);
            timeoutCloseTimer.AutoReset = true;
            timeoutCloseTimer.Start();
            Closed += (sender, e) => timeoutCloseTimer.Dispose();
        }

        public void timeoutCloseTimerFunc(Object source, ElapsedEventArgs e)
        {
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(delegate () {

                timecnt++;
                message1.Content = (30 - timecnt) + "秒";
                // On the 30th tick, 30 - 30 = 0 is shown. The timer then stops, so no further
                // ticks change the label, and the window closes.
                if (timecnt == 30)
                {
                    timeoutCloseTimer.Stop();
                    System.Windows.Application.Current.Dispatcher.Invoke(new System.Action(this.Close));
                }
            }));
        }

        private void ResizeWindow()
        {
        }

        private void frame_MouseMove(object sender, MouseEventArgs e)
        {
            if(e.LeftButton == MouseButtonState.Pressed)
                DragMove();
        }

        private void frame_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            ResizeWindow();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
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

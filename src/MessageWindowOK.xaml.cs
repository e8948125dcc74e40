/*
 * A message dialog that shows the given text through a MessageModel bound as its DataContext. It
 * also closes itself after about a minute if nobody answers. A timer fires every 10 seconds on a
 * pool thread and counts ticks. On the sixth tick the timer stops and the window is closed through
 * the UI dispatcher.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using System.Timers;

namespace FenneNex
{
    /// <summary>
    /// MessageWindowOK.xaml 的交互逻辑
    /// </summary>
    public partial class MessageWindowOK : Window
    {
        /// <summary>
        /// Created in the constructor and disposed when the window closes.
        /// </summary>
        private System.Timers.Timer timeoutCloseTimer = null;
        /// <summary>
        /// Only touched by the timer callback. With AutoReset true, ticks at 10 s, 20 s and so on
        /// raise it, and it reaches 6 at about 60 s.
        /// </summary>
        private int timecnt = 0;
        private MessageModel messageModel { get; set; }

        public MessageWindowOK(string message)
        {
            messageModel = new MessageModel();

            InitializeComponent();

            ResizeWindow();

            this.DataContext = messageModel;
            messageModel.message = message;
            // The interval is 10000 ms, so six ticks are about one minute.
            timeoutCloseTimer = new System.Timers.Timer(10000);
            timeoutCloseTimer.Elapsed += new ElapsedEventHandler(timeoutCloseTimerFunc);
            // AutoReset makes the timer fire again and again instead of once, which the tick
            // counter relies on.
            timeoutCloseTimer.AutoReset = true;
            timeoutCloseTimer.Start();
            // However the dialog closes, the timer goes with it.
            this.Closed += (sender, e) => timeoutCloseTimer.Dispose();
        }
        public void timeoutCloseTimerFunc(object source, ElapsedEventArgs e)
        {
            timecnt++;
            // The counter is compared with ==, so the close happens on the sixth tick only.
            if (timecnt == 6)
            {
                timeoutCloseTimer.Stop();
                // Elapsed runs on a thread-pool thread, and a WPF window may only be closed from
                // its UI thread, so the close is marshalled with Dispatcher.Invoke.
                App.Current.Dispatcher.Invoke(new Action(() => this.Close()));
            }
        }
        private void ResizeWindow()
        {

        }

        /// <summary>
        /// frame 拖动事件
        /// </summary>
        private void frame_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
                this.DragMove();
        }

        private void frame_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            ResizeWindow();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            // ShowDialog returns true only when the user presses this button.
            this.DialogResult = true;
            this.Close();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }
    }
}

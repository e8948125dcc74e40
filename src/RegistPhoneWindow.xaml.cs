/*
 * Collects a phone number and requests an SMS verification code for it, then checks the code the
 * user types. If the code is accepted, it posts the number together with the stored id, courseid,
 * type and userid to a save endpoint, and closes with DialogResult true on success. All HTTP calls
 * go through the EOBrowser passed in, using base URLs from the MEF-injected AppConfig. A number
 * that matches IsPhoneNo enables the get-code button. A successful code request starts a 60-second
 * wait, and typing six digits enables the confirm button. Failures are reported in the
 * errorMessage label.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Threading;
using System.ComponentModel.Composition;
using EO.WebBrowser;
using System.Timers;
using EO.WebEngine;
using Newtonsoft.Json.Linq;
using System.Text.RegularExpressions;
using Label = System.Windows.Controls.Label;

namespace FenneNex
{
    /// <summary>
    /// RegistPhoneWindow.xaml 的交互逻辑
    /// </summary>
    public partial class RegistPhoneWindow : Window
    {
        System.Timers.Timer timeoutCloseTimer;
        /// <summary>
        /// Seconds since the last successful code request; it is reset to 0 when the 60-second wait
        /// ends, so a later request counts from the start again.
        /// </summary>
        private int timecnt = 0;

        private MessageModel messageModel { get; set; }

        [Import]
        private AppConfig appConfig { get; set; }

        public EOBrowser eoBrowser { get; set; }

        private string id;
        private int courseid;
        private int type;
        private int userid;


        public RegistPhoneWindow(EOBrowser eoBrowser, string id, int courseid, int type, int userid)
        {
            this.eoBrowser = eoBrowser;
            this.id = id;
            this.courseid = courseid;
            this.type = type;
            this.userid = userid;
            // Fills the [Import] appConfig property. This must happen before any click handler
            // builds a URL from it.
            MEFContainer.Inject(this);
            messageModel = new MessageModel();
            InitializeComponent();
            ResizeWindow();
            this.DataContext = messageModel;
            timeoutCloseTimer = new System.Timers.Timer(1000);
            timeoutCloseTimer.Elapsed += new ElapsedEventHandler(timeoutCloseTimerFunc);
            timeoutCloseTimer.AutoReset = true;
            // Created stopped; btnGetVeriCode_Click starts it only after a code request succeeds.
            timeoutCloseTimer.Enabled = false;
            Closed += (sender, e) => timeoutCloseTimer.Dispose();
        }

        public void timeoutCloseTimerFunc(Object source, ElapsedEventArgs e)
        {
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(delegate ()
            {
                timecnt++;
                // Tick 60 clears the label; every earlier tick shows the seconds left. For
                // example, tick 45 shows 60 - 45 = 15.
                if (timecnt == 60)
                {
                    veriCodeTime.Content = "";

                }
                else
                {
                    veriCodeTime.Content = "剩余" + (60 - timecnt) + "秒";

                }
                // End of the wait: stop the timer, reset the count to 0, and show the
                // getVeriCodeen button again in place of the disabled getVeriCode.
                if (timecnt == 60)
                {
                    getVeriCode.IsEnabled = true;

                    timeoutCloseTimer.Enabled = false;
                    timecnt = 0;
                    getVeriCode.Visibility = Visibility.Hidden;
                    getVeriCodeen.Visibility = Visibility.Visible;
                }
            }));
        }

        private void ResizeWindow()
        {
        }

        private void frame_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
                DragMove();
        }

        private void frame_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            ResizeWindow();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            // Checks the typed code with a GET to the captcha service, and treats status 200 or
            // 201 as a match. The phone and code go into the query string exactly as typed.
            EOResponse response = eoBrowser.Get(appConfig.DxyzmUrl + "/captchas?phonenumber=" + phone.Text + "&code=" + veriCode.Text);
            if (response.Status == 200 || response.Status == 201)
            {
                Dictionary<string, Object> sendDataParameters = new Dictionary<string, Object>();
                sendDataParameters.Add("id", id);
                sendDataParameters.Add("phone", phone.Text);
                sendDataParameters.Add("courseid", courseid);
                sendDataParameters.Add("type", type);
                sendDataParameters.Add("userid", userid);

                // Turns the dictionary into a JSON object whose keys are the dictionary keys: id,
                // phone, courseid, type and userid.
                var content = JObject.FromObject(sendDataParameters).ToString();
                EOResponse response2 = eoBrowser.Post(appConfig.ZBfwUrl + "/index.php?svc=studentphone&cmd=saveStudentCoursePhone", content);

                // Only status 200 counts as saved here; any other status leaves the window open
                // with an error text.
                if (response2.Status == 200)
                {

                    DialogResult = true;
                    Close();
                }
                else
                {
                    errorMessage.Content="注册失败！";
                }
              
            }
            else
            {
                errorMessage.Content="验证码不正确！";
            }
        }

        
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }

        private void btnGetVeriCode_Click(object sender, RoutedEventArgs e)
        {
            // Asks the captcha service to send a code to the typed number. On 200 or 201 the code
            // box is enabled and the countdown starts; on any other status nothing changes.
            EOResponse response = eoBrowser.Post(appConfig.DxyzmUrl + "/captchas?phonenumber=" + phone.Text, null, 0);
            if (response.Status == 200 || response.Status == 201)
            {
                veriCode.IsEnabled = true;
                timeoutCloseTimer.Start();

                getVeriCode.IsEnabled = false;

                getVeriCode.Visibility = Visibility.Visible;
                getVeriCodeen.Visibility = Visibility.Hidden;

            }
        }



        public static bool IsPhoneNo(string phoneNo)
        {
            // Allows an optional leading 0, then 13, 14, 15, 17 or 18 followed by any digit, then
            // exactly eight more digits. For example, 13812345678 and 013812345678 match, but
            // 16812345678 does not.
            string strRegexPhone = @"^0{0,1}(13[0-9]|14[0-9]|15[0-9]|17[0-9]|18[0-9])[0-9]{8}$";
            return Regex.IsMatch(phoneNo, strRegexPhone);
        }

        public bool IsNumber(string str_number)
        {
            // Accepts digits only. The empty string also matches because of the *, which is why
            // veriCode_TextChanged also checks the length.
            return Regex.IsMatch(str_number, @"^[0-9]*$");
        }


        private void phone_TextChanged(object sender, TextChangedEventArgs e)
        {
            // A valid number shows and enables getVeriCodeen and clears the error. An invalid one
            // only sets the error text and leaves the buttons as they were.
            if (IsPhoneNo(phone.Text))
            {
                getVeriCode.Visibility = Visibility.Hidden;
                getVeriCodeen.Visibility = Visibility.Visible;
                getVeriCodeen.IsEnabled = true;
                errorMessage.Content = "";
            }
            else
            {
                errorMessage.Content="手机号格式不正确！";
            }
        }

        private void veriCode_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Exactly six digits, such as 123456, swap the ok button for the enabled oken button.
            if (IsNumber(veriCode.Text) && veriCode.Text.Length==6)
            {
                oken.IsEnabled = true;
                ok.Visibility = Visibility.Hidden;
                oken.Visibility = Visibility.Visible;
                errorMessage.Content = "";
            }
        }



    }
}

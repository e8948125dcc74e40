/*
 * Shows a class playback in an embedded web view, loaded from the URL it is built with. When a
 * load fails it asks whether to retry, then either reloads the page or returns to the class list.
 * Exit unhooks that prompt and blanks the page.
 */
using EO.WebBrowser;
using System;
using System.ComponentModel.Composition;
using System.Windows.Controls;

namespace FenneNex.live
{
    /// <summary>
    /// LiveClassPlayBackWindow.xaml 的交互逻辑: the playback page shown in framePlayBack.
    /// </summary>
    public partial class LiveClassPlayBackWindow : Page
    {
        [Import]
        private MainService mainService { get; set; }

        public LiveClassPlayBackWindow(string url)
        {
            InitializeComponent();
            MEFContainer.Inject(this);
            // Hooked before LoadUrl so that a failure of the first load is also caught.
            webControl.WebView.LoadFailed += webView_LoadFailed;
            webControl.WebView.LoadUrl(url);
        }

        private void webView_LoadFailed(object sender, LoadFailedEventArgs e)
        {
            // Invoke puts the dialog on the page's own thread, whatever thread raised the event.
            Dispatcher.Invoke(new Action(() =>
            {
                MessageWindowExceptAplayer msg = new MessageWindowExceptAplayer();
                msg.message1.Content = "回放加载失败，是否重试？";
                if (msg.ShowDialog() == true)
                {
                    webControl.WebView.Reload();
                }
                else
                {
                    mainService.GotoClassListPage(3);
                }
            }));
        }

        /// <summary>
        /// Stops the playback by loading a blank page.
        /// </summary>
        public void Exit()
        {
            webControl.WebView.LoadFailed -= webView_LoadFailed;
            webControl.WebView.LoadUrl("about:blank");
        }
    }
}

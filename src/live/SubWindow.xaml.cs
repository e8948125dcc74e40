using EO.WebBrowser;
using System;
using System.ComponentModel;
using System.IO;
using System.Windows;

namespace FenneNex.live
{
    /// <summary>
    /// A class room sub window: SubWindowTitleBar on top (its Tag gives the title) and a local
    /// page below. Closing it only hides it, until Destroy.
    /// </summary>
    public partial class SubWindow : Window
    {
        public WebView webViewOuter;

        private bool destroyed = false;

        public SubWindow(int tag, string page)
        {
            InitializeComponent();
            this.Tag = tag;
            SubWindowTitleBar titleBar = new SubWindowTitleBar();
            titleBar.initwindows(this);
            titleFrame.Content = titleBar;
            webViewOuter = webControl.WebView;
            EOBrowser.InitLiveEvent(webViewOuter);
            webViewOuter.LoadUrl(new Uri(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, page)).AbsoluteUri);
        }

        public void Destroy()
        {
            destroyed = true;
            Close();
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            if (!destroyed)
            {
                e.Cancel = true;
                Hide();
            }
            base.OnClosing(e);
        }
    }
}

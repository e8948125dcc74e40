// Stand-in for the EO.Base part of the EO Chromium web view library (not served by any registry).
// Only the members FenneNex calls.
namespace EO.Base
{
    public delegate void Action();

    public class ExceptionEventArgs : System.EventArgs
    {
        public ExceptionEventArgs(System.Exception errorException)
        {
            ErrorException = errorException;
        }

        public System.Exception ErrorException { get; private set; }
    }

    public static class Runtime
    {
        public static bool EnableEOWP { get; set; }

        public static event System.EventHandler<ExceptionEventArgs> Exception;
    }
}

// Stand-in for EO.WebEngine: engine options and load error codes.
namespace EO.WebEngine
{
    public enum ErrorCode
    {
        NoError = 0,
        Failed = -2,
        Aborted = -3,
        ConnectionFailed = -104,
    }

    public class EngineOptions
    {
        public int RemoteDebugPort { get; set; }
        public bool AutoScanCommonPlugins { get; set; }
        public string ExtraCommandLineArgs { get; set; }
    }
}

// Stand-in for the WPF control that shows a web view. It draws nothing.
namespace EO.WebBrowser.Wpf
{
    public class WebControl : System.Windows.Controls.Control
    {
        public EO.WebBrowser.WebView WebView { get; set; } = new EO.WebBrowser.WebView();
    }
}

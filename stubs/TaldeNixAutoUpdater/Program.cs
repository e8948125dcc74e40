// Stand-in for the auto-updater program (another program) that UpdateCheckService copies to the
// temp folder and starts with: current version, new version, installer URL.
// It downloads the installer into the temp folder and starts it.
using System;
using System.Diagnostics;
using System.IO;
using System.Net;

namespace TaldeNixAutoUpdater
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            Uri installerUrl = new Uri(args[2]);
            string installerFile = Path.Combine(Path.GetTempPath(), Path.GetFileName(installerUrl.LocalPath));
            Console.WriteLine("Updating " + args[0] + " -> " + args[1]);
            using (WebClient webClient = new WebClient())
            {
                webClient.DownloadFile(installerUrl, installerFile);
            }
            Process.Start(installerFile);
        }
    }
}

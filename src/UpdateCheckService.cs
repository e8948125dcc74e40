/*
 * Checks a remote XML version file in the background. When its Version differs from
 * AppConfig.Version, it tells the user, starts an external updater with the old version, the new
 * version and the installer URL, and then closes the main window. Check runs as a new Task, so the
 * message box and the updater launch happen off the UI thread, and only the window close is sent
 * through the dispatcher. VersionInfo is the XML shape that XmlSerializer reads.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using System.ComponentModel.Composition;

namespace FenneNex
{
    [Export]
    public class UpdateCheckService
    {
        [Import]
        private AppConfig appConfig { get; set; }

        private static Action closeClient;

        public void Check()
        {
            new System.Threading.Tasks.Task(() =>
            {
                VersionInfo versionInfo = GetVersionInfo();
                if (versionInfo == null)
                {
                    return;
                }

                // The strings are compared for equality only, so any different version, not just a
                // higher one, leads on to the update.
                if (versionInfo.Version == appConfig.Version)
                {
                    return;
                }

                System.Windows.MessageBox.Show("版本从" + appConfig.Version + "升级到" + versionInfo.Version);

                StartUpdateProcess(appConfig.Version, versionInfo.Version, versionInfo.DownloadFile);

                System.Windows.Application.Current.Dispatcher.Invoke(() =>
                {
                    System.Windows.Application.Current.MainWindow.Close();
                });

            }).Start();
        }

        private VersionInfo GetVersionInfo()
        {
            VersionInfo result = null;
            using (System.Net.WebClient webClient = new System.Net.WebClient())
            {
                webClient.Encoding = System.Text.Encoding.UTF8;

                string xml = null;
                try
                {   //在线服务器挂了或没安装linux服务器情况
                    // A new GUID in the query string makes every request URL unique, so a cached
                    // copy is not served. Any download error ends the check quietly by returning
                    // null.
                    xml = webClient.DownloadString(appConfig.UpdateVersionFileUrl + "?time=" + Guid.NewGuid().ToString("N"));
                }
                catch { return null; }
                xml = xml.Trim();
                using (var reader = new StringReader(xml))
                {
                    var serializer = new XmlSerializer(typeof(VersionInfo));
                    result = (VersionInfo)serializer.Deserialize(reader);
                }
            }
            return result;
        }

        private void StartUpdateProcess(string currentVersion, string newVersion, string installerFileUrl)
        {
            string autoUpdaterExeName = "TaldeNixAutoUpdater.exe";
            // Copies the updater executable from the folder of the running assembly to the temp
            // folder, overwriting any earlier copy, and then starts the copy from there.
            string autoUpdaterSourceFolder = System.IO.Directory.GetParent(System.Reflection.Assembly.GetExecutingAssembly().Location).FullName;
            string autoUpdaterExeSourceFilePath = Path.Combine(autoUpdaterSourceFolder, autoUpdaterExeName);
            string autoUpdaterExeTargetFilePath = Path.Combine(Path.GetTempPath(), autoUpdaterExeName);
            File.Copy(autoUpdaterExeSourceFilePath, autoUpdaterExeTargetFilePath, true);

            // Arguments are joined with single spaces and are not quoted. For example, versions
            // 1.0 and 1.1 give "1.0 1.1 " followed by the installer URL.
            var arguments = string.Format("{0} {1} {2}", currentVersion, newVersion, installerFileUrl);
            System.Diagnostics.Process.Start(autoUpdaterExeTargetFilePath, arguments);
        }
    }

    [Serializable]
    [XmlRoot("VersionInfo")]
    public class VersionInfo
    {
        [XmlElement("Version")]
        public string Version { get; set; }

        [XmlElement("UpdateDate")]
        public string UpdateDate { get; set; }

        [XmlElement("Changes")]
        public string Changes { get; set; }

        [XmlElement("DownloadFile")]
        public string DownloadFile { get; set; }
    }
}

/*
 * Fills the class-list model once: it shows a placeholder greeting at once, then fetches the user
 * info on a background task. That task puts in the nickname and hands the user id and nickname to
 * RoomManagerService.
 */
using FenneNex.live;

using Newtonsoft.Json.Linq;

using System.ComponentModel.Composition;
using System.Threading.Tasks;

namespace FenneNex
{
    [Export]
    public class ClassListService
    {
        [Import]
        private AppConfig appConfig { get; set; }

        [Import]
        private ClassListModel classListModel { get; set; }

        [Import]
        private EOBrowser eoBrowser { get; set; }

        public void Init()
        {
            // Guarded by the shared model's flag, so building the title bar again does not fetch
            // the user info a second time.
            if (classListModel.initOver) return;

            classListModel.initOver = true;            
            
            classListModel.UserName = "欢迎回来！";


            // The user-info request runs off the calling thread. The title bar therefore shows the
            // greeting until the nickname arrives.
            Task handleLoginTrueTask = new Task(() =>
            {
                JObject userInfo = eoBrowser.GetAsJson(appConfig.UserInfoUrl);
                if (userInfo != null)
                {
                    classListModel.UserName = (string)userInfo["nickName"];

                    // userId is read as a long and then turned into a decimal string, so 42
                    // becomes "42".
                    RoomManagerService.setNickName($"{(long)userInfo["userId"]}", (string)userInfo["nickName"]);
                }
            });
            handleLoginTrueTask.Start();
        }

    }
}

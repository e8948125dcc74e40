/*
 * Writes the playback title into the shared ClassPlayBackModel, which the playback title bar
 * shows.
 */
using System.ComponentModel.Composition;

namespace FenneNex
{
    [Export]
    public class ClassPlayBackService
    {
        [Import]
        private ClassPlayBackModel classPlayBackModel { get; set; }

        public void Init(string courseTimeNm)
        {
            classPlayBackModel.courseTimeNm = courseTimeNm;
        }
    }
}

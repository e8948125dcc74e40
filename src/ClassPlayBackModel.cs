/*
 * Holds the playback title as one bindable value: ClassPlayBackService sets it, and the title bar
 * bound to the shared instance is told of each change.
 */
using System.ComponentModel.Composition;
using System.ComponentModel;

namespace FenneNex
{
    /// <summary>
    /// Shared by the playback title bar and ClassPlayBackService.
    /// </summary>
    [Export]
    public class ClassPlayBackModel : INotifyPropertyChanged
    {
        private string _courseTimeNm;

        public string courseTimeNm
        {
            get { return _courseTimeNm; }
            set
            {
                _courseTimeNm = value;
                // Raised on every set, even when the value has not changed.
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("courseTimeNm"));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}

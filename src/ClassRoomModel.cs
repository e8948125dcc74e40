/*
 * Bindable data for the classroom title bar: a combined title line, a time period, and three
 * visibility strings, one for the bar as a whole and two for the microphone icons.
 */
using System.ComponentModel.Composition;
using System.ComponentModel;
namespace FenneNex
{
    [Export]
    public class ClassRoomModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Each backing field below sits behind a setter that raises PropertyChanged.
        /// </summary>
        private string _visibility;
        private string _micDisVisibility;
        private string _micEnVisibility;

        /// <summary>
        /// These are plain auto-properties, so setting them raises no PropertyChanged. Bound text
        /// updates only if they are set before the binding reads them.
        /// </summary>
        public string courseTimeNm { get; set; }
        public string courseName { get; set; }
        public string subjectName { get; set; }
        public string timeperiod { get; set; }

        /// <summary>
        /// Holds a Visibility name such as "Visible" or "Hidden" as a string, which WPF converts
        /// when it binds the value.
        /// </summary>
        public string visibility
        {
            get { return _visibility; }
            set
            {
                _visibility = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("visibility"));
            }
        }

        public string micDisVisibility
        {
            get { return _micDisVisibility; }
            set
            {
                _micDisVisibility = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("micDisVisibility"));
            }
        }

        public string micEnVisibility
        {
            get { return _micEnVisibility; }
            set
            {
                _micEnVisibility = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("micEnVisibility"));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

    }
}

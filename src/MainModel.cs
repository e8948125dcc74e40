/*
 * Holds a home page and title bar source, exported through MEF. Only the title bar source raises
 * PropertyChanged, so bound views see its changes but not home page changes.
 */
using System.ComponentModel;
using System.ComponentModel.Composition;

namespace FenneNex
{
    [Export]
    public class MainModel : INotifyPropertyChanged
    {
        private string _titleBarSource;
        string _homePage;
        public string HomePage
        {
            get
            {
                return _homePage;
            }
            set
            {
                _homePage = value;
            }
        }

        public string TitleBarSource
        {
            get
            {
                return _titleBarSource;
            }
            set
            {
                _titleBarSource = value;
                // The event is null until a handler subscribes.
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("TitleBarSource"));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}

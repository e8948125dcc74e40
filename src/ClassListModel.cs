/*
 * Bindable data for the class-list title bar: the shown user name, plus a flag that makes
 * ClassListService.Init do its work only once.
 */
using System.ComponentModel.Composition;
using System.ComponentModel;

namespace FenneNex
{
    [Export]
    public class ClassListModel : INotifyPropertyChanged
    {
        private string _userName;

        public string UserName
        {
            get { return _userName; }
            set
            {
                _userName = value;
                // Raising the event on each set, even with an unchanged value, is what updates the
                // bound text.
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("UserName"));
            }
        }


        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Set to true by ClassListService.Init before it starts loading, so later calls return at
        /// once.
        /// </summary>
        public bool initOver = false;
    }
}

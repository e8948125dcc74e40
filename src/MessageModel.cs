/*
 * Holds one message string in a class that MEF can export and compose.
 */
using System.ComponentModel;
using System.ComponentModel.Composition;

namespace FenneNex
{
    [Export]
    public class MessageModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Backing store for message; it stays null until first set.
        /// </summary>
        private string _message;
        public string message
        {
            get { return _message; }
            set { _message = value;  }
        }

     
    }
}

/*
 * Holds login form state for data binding. User name, password and the two boolean flags are plain
 * properties, while the error messages and loading visibility raise PropertyChanged when set, so
 * only those three refresh a bound view. The Export attribute lets a MEF container supply
 * instances.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.ComponentModel.Composition;

namespace FenneNex{
    [Export]
    public class LoginModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Plain auto-property, so changes made from code are not reported to bindings.
        /// </summary>
        public string UserName
        {
            get;set;
        }

        public string Password
        {
            get;set;
        }

        public Boolean IxretorYonghu
        {
            get; set;
        }
        public Boolean SyberioYonghu
        {
            get; set;
        }

        private string _errorMessage1;
        private string _errorMessage2;
        /// <summary>
        /// Starts as Visible, the enum's zero value, until a setter runs.
        /// </summary>
        private Visibility _loadingVisibility;


        public string ErrorMessage1
        {
            get
            {
                return _errorMessage1;
            }
            set
            {
                _errorMessage1 = value;
                // The event fires on every set, even when the value is unchanged, and the string
                // must match the property name for bindings to update.
                if (null != PropertyChanged) PropertyChanged(this, new PropertyChangedEventArgs("ErrorMessage1"));
            }
        }

        public string ErrorMessage2
        {
            get
            {
                return _errorMessage2;
            }
            set
            {
                _errorMessage2 = value;
                if (null != PropertyChanged) PropertyChanged(this, new PropertyChangedEventArgs("ErrorMessage2"));
            }
        }

        public Visibility LoadingVisibility
        {
            get
            {
                return _loadingVisibility;
            }
            set
            {
                _loadingVisibility = value;
                if (null != PropertyChanged) PropertyChanged(this, new PropertyChangedEventArgs("LoadingVisibility"));
            }
        }

        /// <summary>
        /// Null until something subscribes, which is why each setter checks it before raising.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
    }
}

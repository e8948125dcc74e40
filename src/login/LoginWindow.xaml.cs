/*
 * Code-behind of the login window. It injects its MEF parts, binds to the shared LoginModel,
 * copies the password box and the account-type checkboxes into that model and calls
 * LoginService.Login. On success it creates and shows MainWindow, makes it the application's main
 * window and closes itself; on failure it only re-enables the login button. The checkbox handlers
 * keep the two account types mutually exclusive, and an update check runs once the window has
 * loaded.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace FenneNex
{
    public partial class LoginWindow : Window
    {
        [Import]
        LoginModel loginModel { get; set; }
        [Import]
        LoginService loginService { get; set; }
        [Import]
        UpdateCheckService updateCheckService { get; set; }
        public bool ixretorBool = false;
        public bool syberioBool = false;
        public LoginWindow()
        {
            InitializeComponent();
            // Must come before loginService.Init and the DataContext assignment, since both use
            // imported properties that stay null until injection.
            MEFContainer.Inject(this);
            loginService.Init();
            this.DataContext = loginModel;
        }

        private void btnLogin_Click(object sender, RoutedEventArgs e)
        {
            // Stays disabled until one of the callbacks fires, so overlapping login tasks cannot
            // start.
            btnLogin.IsEnabled = false;

            // PasswordBox.Password is not a bindable property, so it is copied into the model by
            // hand before each attempt.
            loginModel.Password = txtPassword.Password;
            // Casting the nullable IsChecked to bool throws if the checkbox is in its
            // indeterminate state.
            ixretorBool = (bool)yunhaiuser.IsChecked;
            loginModel.IxretorYonghu = ixretorBool;
            syberioBool = (bool)syberiouser.IsChecked;
            loginModel.SyberioYonghu = syberioBool;
            loginService.Login(() =>
            {
                MainWindow mainWin = new MainWindow();
                Application.Current.MainWindow = mainWin;
                mainWin.loginWindow = this;
                mainWin.Show();
                btnLogin.IsEnabled = true;
                this.Close();
            },
            () =>
            {
                btnLogin.IsEnabled = true;
            });
        }

        private void Grid_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                var focusedElement = Keyboard.FocusedElement;
                // Dragging is skipped while a text or password box has focus, so selecting text
                // with the mouse does not move the window.
                if (focusedElement is TextBox || focusedElement is PasswordBox)
                {
                    return;
                }
                Application.Current.MainWindow.DragMove();
            }
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Checking one account type clears the other, while unchecking leaves the other unchanged;
        /// with both cleared, LoginService falls back to AuthUrl.
        /// </summary>
        private void btnChecked_yunhan(object sender, RoutedEventArgs e)
        {
            ixretorBool =(bool) yunhaiuser.IsChecked;
            if (ixretorBool == true) {
                syberiouser.IsChecked = false;
                syberioBool = false;
            }
        }
        private void btnChecked_syberio(object sender, RoutedEventArgs e)
        {
            syberioBool = (bool)syberiouser.IsChecked;
            if (syberioBool == true)
            {
                yunhaiuser.IsChecked = false;
                ixretorBool = false;
            }
        }
        private void btnMin_Click(object sender, RoutedEventArgs e)
        {
            this.WindowState = System.Windows.WindowState.Minimized;
        }

        private void Grid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            btnLogin.Focus();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            updateCheckService.Check();
        }
    }
}

/*
 * Login dialog for the given user that hands entry to its view model and reacts to that view
 * model's requests to close or focus a control. Focus starts on the password box.
 */
using Components.Base.ViewModel;
using DR60Configurator.Extra;
using DR60Configurator.ViewModel;
using System.Windows;

namespace DR60Configurator.View
{
    public partial class AuthenticationWindow : Window
    {
        private AuthenticationWindowViewModel authViewModel;

        public AuthenticationWindow(string user)
        {
            InitializeComponent();
            this.passwordBox_Password.Focus();

            this.authViewModel = new AuthenticationWindowViewModel(user);
            this.authViewModel.CloseRequested += OnCloseRequested;
            this.authViewModel.FocusRequested += OnFocusRequested;

            this.DataContext = this.authViewModel;
        }

        private void OnCloseRequested(object sender, ParameterEventArgs e)
        {
            // If the first parameter is not null, it is cast to bool? and set as DialogResult,
            // which closes a window shown with ShowDialog. An empty array or a null first item
            // closes without a result.
            if (((object[])e.Parameters).Length != 0 && ((object[])e.Parameters)[0] != null)
               DialogResult = (bool?)((object[])e.Parameters)[0];
            else
                Close();
        }

        //Sets focus on the corresponding control requested
        private void OnFocusRequested(object sender, ParameterEventArgs e)
        {
            // Only the "Password" identifier is handled; any other identifier leaves focus where
            // it is.
            if (((object[])e.Parameters)[0].ToString() == "Password")
                passwordBox_Password.Focus();
        }
    }
}

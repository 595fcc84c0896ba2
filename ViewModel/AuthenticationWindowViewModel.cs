/*
 * Backs the login dialog by offering user profiles narrowed by the profile passed in and
 * collecting a password. On confirmation it writes the chosen user and password into the shared
 * Parameters state and closes with a true result. Confirming is refused while
 * Parameters.ProcessRunning is set. Cancelling clears the stored credentials only when no process
 * is running, so a running process keeps the credentials it started with.
 */
using Components.Base.ViewModel;
using DR60Configurator.Model;
using DR60Configurator.Util;
using DR60Configurator.Util.Properties;
using Services;
using System.Collections.Generic;
using System.Linq;

namespace DR60Configurator.ViewModel
{
    public class AuthenticationWindowViewModel : ControlViewModelBase
    {
        private List<string> users;
        private string user;
        private string password;

        public string UserLabel => Resources.User;
        public string PasswordLabel => Resources.Password;
        public string WindowTitle => Resources.Authentication;

        public List<string> UserItemSource
        {
            get { return users; }
            set
            {
                if (users != value)
                {
                    users = value;
                    RaisePropertyChanged("UserItemSource");
                }
            }
        }

        public string User
        {
            get { return user; }
            set
            {
                if (user != value)
                {
                    user = value;
                    RaisePropertyChanged("User");
                }
            }
        }

        public string Password
        {
            get { return password; }
            set
            {
                if (password != value)
                {
                    password = value;
                    RaisePropertyChanged("Password");
                }
            }
        }

        /// <summary>
        /// Narrows the choices from Constants.Users: "ADM" keeps only ADM, "CFG" keeps CFG and ADM,
        /// "MON" keeps only MON, and null, empty or any other value keeps the full list. The first
        /// remaining entry is preselected, so at least one must survive the filter. For CFG, the
        /// preselected entry is whichever of the two comes first in Constants.Users.
        /// </summary>
        public AuthenticationWindowViewModel(string user)
        {
            List<string> users = Constants.Users;
            if (!string.IsNullOrEmpty(user))
            {
                switch (user)
                {
                    case "ADM":
                        users = Constants.Users.Where(o => o == "ADM").ToList();
                        break;

                    case "CFG":
                        users = Constants.Users.Where(o => o == "CFG" || o == "ADM").ToList();
                        break;

                    case "MON":
                        users = Constants.Users.Where(o => o == "MON").ToList();
                        break;

                    default:
                        break;
                }
            }

            UserItemSource = users;
            User = UserItemSource[0];
        }

        protected override void OkClick()
        {
            // A running process blocks the change, leaves the dialog open and leaves Parameters
            // untouched.
            if (Parameters.ProcessRunning)
            {
                GetService<IMessageBoxService>().ShowInfoMessage(string.Format("{0} {1}", Resources.Unable_to_change_user, Resources.There_are_some_process_in_running));
                return;
            }

            // Only emptiness is checked before the password is stored.
            if (string.IsNullOrEmpty(Password))
            {
                GetService<IMessageBoxService>().ShowErrorMessage(Resources.Invalid_password);
                RaiseSetFocusRequested("Password");
                return;
            }

            Parameters.Password = Password;
            Parameters.User = User;
            RaiseCloseRequested(true);
        }

        protected override void CancelClick()
        {
            if (!Parameters.ProcessRunning)
            {
                Parameters.Password = null;
                Parameters.User = null;
            }
            RaiseCloseRequested(false);
        }
    }
}

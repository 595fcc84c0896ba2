/*
 * Implements the application's dialog service using LibMessageBox message boxes and the standard
 * file and folder dialogs. Each message method builds a new box with an empty caption and sets its
 * buttons and icon. It then reads the WPF application's current main window and shows the box
 * owned by that window, but only if it is a MainWindow or a StartWindow. The two methods that
 * return an answer convert the box's string result into the service's MessageBoxResult through
 * GetResult. The file and folder methods return an empty string, not null, when the user dismisses
 * the dialog.
 */
using System.Windows;
using System.Windows.Forms;
using DR60Configurator.View;
using Utils.LibMessageBox;

namespace DR60Configurator
{
    /// <summary>
    /// Message box service.
    /// </summary>
    internal class MessageBoxService : Services.IMessageBoxService
    {
        #region Methods

        /// <summary>
        /// Shows LibMessageBox error message
        /// </summary>
        /// <param name="message"></param>
        void Services.IMessageBoxService.ShowErrorMessage(string message)
        {
            MessageBoxEx msgBox = MessageBoxExManager.CreateMessageBox(null);
            // A single OK button is offered, and the string returned by Show is ignored because an
            // error message needs no answer.
            msgBox.AddButtons(System.Windows.Forms.MessageBoxButtons.OK);
            msgBox.Caption = string.Empty;
            msgBox.Text = message;
            msgBox.Icon = MessageBoxExIcon.Error;

            // MainWindow is tried first and StartWindow second. If the current main window is
            // neither type, or there is none, the box is never shown and the call returns
            // silently.
            MainWindow mainWindow = System.Windows.Application.Current.MainWindow as MainWindow;
            if (mainWindow != null) 
            { 
                msgBox.Show(mainWindow);
            }
            else
            {
                StartWindow startWindow = System.Windows.Application.Current.MainWindow as StartWindow;
                if (startWindow != null) 
                    msgBox.Show(startWindow);
            }    
        }

        /// <summary>
        /// Shows LibMessageBox info message
        /// </summary>
        /// <param name="message">Message to show.</param>
        void Services.IMessageBoxService.ShowInfoMessage(string message)
        {
            MessageBoxEx msgBox = MessageBoxExManager.CreateMessageBox(null);
            msgBox.AddButtons(System.Windows.Forms.MessageBoxButtons.OK);
            msgBox.Caption = string.Empty;
            msgBox.Text = message;
            msgBox.Icon = MessageBoxExIcon.Information;

            // Owner lookup works as in ShowErrorMessage, so an info message with no suitable owner
            // is dropped without notice.
            MainWindow mainWindow = System.Windows.Application.Current.MainWindow as MainWindow;
            if (mainWindow != null) 
            { 
                msgBox.Show(mainWindow);
            }
            else
            {
                StartWindow startWindow = System.Windows.Application.Current.MainWindow as StartWindow;
                if (startWindow != null) 
                    msgBox.Show(startWindow);
            } 
        }

        /// <summary>
        /// Shows LibMessageBox confirmation message
        /// </summary>
        /// <param name="message">Message to show.</param>
        /// <returns>The evaluated <code>MessageBoxResult</code> after show.</returns>
        Services.MessageBoxResult Services.IMessageBoxService.ShowConfirmationMessage(string message)
        {
            MessageBoxEx msgBox = MessageBoxExManager.CreateMessageBox(null);
            // OK and Cancel buttons are offered, and the label of the clicked button is mapped
            // back through GetResult.
            msgBox.AddButtons(System.Windows.Forms.MessageBoxButtons.OKCancel);
            msgBox.Caption = string.Empty;
            msgBox.Text = message;
            msgBox.Icon = MessageBoxExIcon.Question;

            MainWindow mainWindow = System.Windows.Application.Current.MainWindow as MainWindow;
            if (mainWindow != null)
            {
                return GetResult(msgBox.Show(mainWindow));
            }
            else
            {
                StartWindow startWindow = System.Windows.Application.Current.MainWindow as StartWindow;
                // When no suitable owner exists, the box is not shown and Cancel is returned, so
                // callers treat the confirmation as declined.
                return startWindow == null ? Services.MessageBoxResult.Cancel : GetResult(msgBox.Show(startWindow));
            }
        }

        /// <summary>
        /// Shows LibMessageBox question message
        /// </summary>
        /// <param name="message">Message to show. <code>MessageBoxExButtons</code></param>
        /// <returns>The evaluated <code>MessageBoxResult</code> after show.</returns>
        Services.MessageBoxResult Services.IMessageBoxService.ShowQuestionMessage(string message, bool showCancel)
        {

            MessageBoxEx msgBox = MessageBoxExManager.CreateMessageBox(null);
            // With showCancel false, the user can answer only Yes or No. With true, a Cancel
            // button is added.
            msgBox.AddButtons(showCancel ? MessageBoxButtons.YesNoCancel : MessageBoxButtons.YesNo);
            msgBox.Caption = string.Empty;
            msgBox.Text = message;
            msgBox.Icon = MessageBoxExIcon.Question;

            MainWindow mainWindow = System.Windows.Application.Current.MainWindow as MainWindow;
            if (mainWindow != null)
            {
                return GetResult(msgBox.Show(mainWindow));
            }
            else
            {
                StartWindow startWindow = System.Windows.Application.Current.MainWindow as StartWindow;
                // When no owner window is available this returns No, whereas
                // ShowConfirmationMessage returns Cancel in the same situation.
                return startWindow == null ? Services.MessageBoxResult.No : GetResult(msgBox.Show(startWindow));
            }
        }

        /// <summary>
        /// Opens file dialog.
        /// </summary>
        /// <param name="extension">The extension.</param>
        /// <param name="filter">The filter.</param>
        /// <returns>The selected file path.</returns>
        string Services.IMessageBoxService.OpenFileDialog(string extension, string filter)
        {
            // DefaultExt is the extension the dialog adds when the user types a file name without
            // one, and Filter limits which files are listed.
            Microsoft.Win32.OpenFileDialog openFileDialog = new Microsoft.Win32.OpenFileDialog
            {
                DefaultExt = extension,
                Filter = filter
            };

            // ShowDialog returns a nullable bool, so comparing with true treats both false and
            // null as a cancelled dialog and yields an empty string.
            if (openFileDialog.ShowDialog() != true)
                return string.Empty;

            return openFileDialog.FileName;
        }

        /// <summary>
        /// Opens save file dialog.
        /// </summary>
        /// <param name="extension">The extension.</param>
        /// <param name="filter">The filter.</param>
        /// <param name="defaultName">The default name.</param>
        /// <param name="defaultDirectory">The default directory.</param>
        /// <returns></returns>
        string Services.IMessageBoxService.SaveFileDialog(string extension, string filter, string defaultName, string defaultDirectory)
        {
            // The suggested name and starting directory are preset, so the dialog opens at the
            // proposed location with the name already filled in.
            Microsoft.Win32.SaveFileDialog saveFileDialog = new Microsoft.Win32.SaveFileDialog
            {
                FileName = defaultName,
                InitialDirectory = defaultDirectory,                
                DefaultExt = extension,
                Filter = filter
            };

            if (saveFileDialog.ShowDialog() != true)
                return string.Empty;

            return saveFileDialog.FileName;
        }

        /// <summary>
        /// Selects the directory.
        /// </summary>
        /// <param name="defaultDirectory">The default directory.</param>
        /// <returns></returns>
        string Services.IMessageBoxService.SelectFolderDialog(string defaultDirectory)
        {
            // RootFolder set to Desktop limits browsing to the tree under the desktop, and
            // SelectedPath preselects defaultDirectory. The user may also create new folders.
            FolderBrowserDialog browser = new FolderBrowserDialog
            {
                ShowNewFolderButton = true,
                RootFolder = System.Environment.SpecialFolder.Desktop,
                SelectedPath = defaultDirectory
            };

            // This expects the current main window to be a StartWindow. The direct cast throws for
            // any other window type, whereas the message methods test the type with as. The window
            // is then passed as the dialog's owner.
            StartWindow mainWindow = (StartWindow)System.Windows.Application.Current.MainWindow;
            if (browser.ShowDialog(mainWindow) == DialogResult.OK)
                return browser.SelectedPath;
            else
                return string.Empty;
        }

        /// <summary>
        /// Converts the button label returned by MessageBoxEx.Show into the service enum by exact,
        /// case-sensitive string matching. For example, "Yes" gives Yes and "Retry" gives Retry,
        /// while any unmatched text, including null, falls to the default branch and gives Cancel.
        /// </summary>
        private Services.MessageBoxResult GetResult(string result)
        {
            switch (result)
            {
                case "Abort": return Services.MessageBoxResult.Abort;
                case "Cancel": return Services.MessageBoxResult.Cancel;
                case "Ignore": return Services.MessageBoxResult.Ignore;
                case "No": return Services.MessageBoxResult.No;
                case "Ok": return Services.MessageBoxResult.OK;
                case "Retry": return Services.MessageBoxResult.Retry;
                case "Timeout": return Services.MessageBoxResult.Timeout;
                case "Yes": return Services.MessageBoxResult.Yes;
                default: return Services.MessageBoxResult.Cancel;
            }
        }

        #endregion
    }
}

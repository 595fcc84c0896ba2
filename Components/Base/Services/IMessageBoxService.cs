/*
 * Declares the service for user messages and file dialogs, together with its own MessageBoxResult
 * enum, which the question and confirmation methods return.
 */
namespace Services
{
    public enum MessageBoxResult
    {
        Abort,
        Cancel,
        Ignore,
        No,
        OK,
        Retry,
        Timeout,
        Yes
    }

    /// <summary>
    /// Messages and file dialogs shown to the user; the dialogs return "" on cancel.
    /// </summary>
    public interface IMessageBoxService
    {
        void ShowErrorMessage(string message);

        void ShowInfoMessage(string message);

        /// <summary>
        /// The cancel choice stays off unless showCancel is passed as true.
        /// </summary>
        MessageBoxResult ShowQuestionMessage(string message, bool showCancel = false);

        MessageBoxResult ShowConfirmationMessage(string message);

        string OpenFileDialog(string extension, string filter);

        string SaveFileDialog(string extension, string filter, string defaultName, string defaultDirectory);

        string SelectFolderDialog(string defaultDirectory);
    }
}

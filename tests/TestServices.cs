using System.Collections.Generic;
using Services;

namespace Tests
{
    /// <summary>
    /// The test's own message box: answers questions with Answer, gives FileToOpen/FileToSave to
    /// the file dialogs, and records what was shown
    /// </summary>
    public class TestMessageBox : IMessageBoxService
    {
        public readonly List<string> Errors = new List<string>();
        public readonly List<string> Infos = new List<string>();
        public MessageBoxResult Answer = MessageBoxResult.Yes;
        public string FileToOpen = "";
        public string FileToSave = "";

        public static TestMessageBox Register()
        {
            var box = new TestMessageBox();
            ServiceContainer.Instance.AddService<IMessageBoxService>(box);
            return box;
        }

        public void ShowErrorMessage(string message) { lock (Errors) Errors.Add(message); }

        public void ShowInfoMessage(string message) { lock (Infos) Infos.Add(message); }

        public MessageBoxResult ShowQuestionMessage(string message, bool showCancel = false) { return Answer; }

        public MessageBoxResult ShowConfirmationMessage(string message) { return Answer; }

        public string OpenFileDialog(string extension, string filter) { return FileToOpen; }

        public string SaveFileDialog(string extension, string filter, string defaultName, string defaultDirectory) { return FileToSave; }

        public string SelectFolderDialog(string defaultDirectory) { return ""; }
    }

    /// <summary>
    /// Tests that register their own message box run one at a time
    /// </summary>
    [Xunit.CollectionDefinition("ui services", DisableParallelization = true)]
    public class UiServicesCollection
    {
    }
}

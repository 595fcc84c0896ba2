// Stand-in for the outside Utils.LibMessageBox library: a message box over the Windows Forms MessageBox.
using System.Windows.Forms;

namespace Utils.LibMessageBox
{
    public enum MessageBoxExIcon
    {
        None,
        Error,
        Information,
        Question
    }

    public static class MessageBoxExManager
    {
        /// <summary>
        /// Creates a message box; the name is not kept
        /// </summary>
        public static MessageBoxEx CreateMessageBox(string name)
        {
            return new MessageBoxEx();
        }
    }

    public class MessageBoxEx
    {
        private MessageBoxButtons buttons = MessageBoxButtons.OK;

        public string Caption { get; set; }

        public string Text { get; set; }

        public MessageBoxExIcon Icon { get; set; }

        public void AddButtons(MessageBoxButtons buttons)
        {
            this.buttons = buttons;
        }

        /// <summary>
        /// Shows the box and returns the button pressed: "Ok", "Cancel", "Yes", "No", "Abort", "Retry" or "Ignore"
        /// </summary>
        public string Show(IWin32Window owner)
        {
            DialogResult result = MessageBox.Show(owner, Text, Caption, buttons, ToIcon(Icon));
            return result == DialogResult.OK ? "Ok" : result.ToString();
        }

        private static MessageBoxIcon ToIcon(MessageBoxExIcon icon)
        {
            switch (icon)
            {
                case MessageBoxExIcon.Error: return MessageBoxIcon.Error;
                case MessageBoxExIcon.Information: return MessageBoxIcon.Information;
                case MessageBoxExIcon.Question: return MessageBoxIcon.Question;
                default: return MessageBoxIcon.None;
            }
        }
    }
}

using System.Drawing;
using System.Windows.Forms;

namespace Dialogs
{
    /// <summary>
    /// Shows a status message in full, with its level in the title bar.
    /// </summary>
    internal class MessageDetailsForm : Form
    {
        private TextBox messageTextBox;
        private Button okButton;

        public MessageDetailsForm(string message, CacheItemPolicy level)
        {
            messageTextBox = new TextBox();
            okButton = new Button();
            SuspendLayout();
            messageTextBox.Multiline = true;
            messageTextBox.ReadOnly = true;
            messageTextBox.ScrollBars = ScrollBars.Both;
            messageTextBox.Dock = DockStyle.Fill;
            messageTextBox.Text = message;
            okButton.Text = "OK";
            okButton.Dock = DockStyle.Bottom;
            okButton.DialogResult = DialogResult.OK;
            AcceptButton = okButton;
            Text = level.ToString();
            ClientSize = new Size(480, 240);
            StartPosition = FormStartPosition.CenterParent;
            Controls.Add(messageTextBox);
            Controls.Add(okButton);
            ResumeLayout(false);
        }
    }
}

using System.Drawing;
using System.Windows.Forms;
using LogLevels;

namespace Dialogs
{
    /// <summary>
    /// Shows a status message in full, with its level above it and in the title bar.
    /// </summary>
    internal class MessageDetailsForm : Form
    {
        private Label levelLabel;
        private TextBox messageTextBox;
        private Button okButton;

        public MessageDetailsForm(string message, LogLevel level)
        {
            levelLabel = new Label();
            messageTextBox = new TextBox();
            okButton = new Button();
            SuspendLayout();
            levelLabel.Dock = DockStyle.Top;
            levelLabel.Text = level.ToString();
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
            Controls.Add(levelLabel);
            Controls.Add(okButton);
            ResumeLayout(false);
        }
    }
}

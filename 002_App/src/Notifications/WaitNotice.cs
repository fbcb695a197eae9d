using System.Drawing;
using System.Windows.Forms;

namespace Notifications
{
    /// <summary>
    /// A small window that tells the user the program is waiting. It is painted at once, because
    /// the caller blocks the UI thread until CloseNotice.
    /// </summary>
    internal static class WaitNotice
    {
        private static Form notice;

        public static void ShowNotice(string text)
        {
            CloseNotice();
            notice = new Form
            {
                FormBorderStyle = FormBorderStyle.FixedDialog,
                StartPosition = FormStartPosition.CenterScreen,
                ClientSize = new Size(360, 60),
                ControlBox = false,
                ShowInTaskbar = false,
                TopMost = true
            };
            notice.Controls.Add(new Label { Text = text, Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter });
            notice.Show();
            notice.Refresh();
        }

        public static void CloseNotice()
        {
            notice?.Close();
            notice = null;
        }
    }
}

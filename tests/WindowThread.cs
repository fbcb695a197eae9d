/*
 * Runs a form test on its own thread and rethrows any failure on the caller's thread.
 */
using System.Threading;
using System.Windows.Forms;

namespace BackEnd.Tests;

static class WindowThread
{
    // Opens the window on a thread of its own and runs the body there.
    public static void Run<TForm>(Func<TForm> create, Action<TForm> body) where TForm : Form
    {
        Exception error = null;
        var thread = new Thread(() =>
        {
            try
            {
                using var form = create();
                form.Show();
                Application.DoEvents();
                body(form);
            }
            catch (Exception ex)
            {
                error = ex;
            }
        });
        // Windows Forms needs a single-threaded apartment for the clipboard and for dialogs.
        thread.SetApartmentState(ApartmentState.STA);
        thread.Start();
        thread.Join();
        if (error != null)
            throw new Exception("In the window: " + error.Message, error);
    }
}

using System;
using System.Windows.Forms;

// Program.cs's helper: runs the message loop of a form.
internal static class FormRunner
{
    public static readonly Action<Form> Default = Application.Run;

    public static void Invoke(Form form, Action<Form> op) => op(form);
}

/*
 * Holds the single steps the configurations manager performs as static delegate fields. These
 * cover string comparison, control and exception text, creating and closing Instant Remoting
 * clients, message boxes, check boxes and colours. Each class pairs a field with an Invoke method
 * that runs whichever delegate the caller passes, so the field names the step taken.
 */
using System;
using System.Drawing;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using BrivaRia.LanroVik.InstantRemoting;

// Main.4.cs's helpers: each call method applies the operation given by one of its fields.

internal static class PathComparer
{
    /// <summary>
    /// True when the two strings differ, by ordinal comparison.
    /// </summary>
    public static readonly Func<string, string, bool> Default = (a, b) => a != b;

    public static bool Invoke(string a, string b, Func<string, string, bool> op) => op(a, b);
}

internal static partial class ExceptionFormatter
{
    public static readonly Func<Control, string> TextToken = control => control.Text;
    public static readonly Func<Exception, string> MessageToken = exception => exception.Message;

    /// <summary>
    /// The two overloads are picked by the argument's type: a Control gives its Text and an
    /// Exception gives its Message.
    /// </summary>
    public static string Invoke(Control control, Func<Control, string> op) => op(control);

    public static string Invoke(Exception exception, Func<Exception, string> op) => op(exception);
}

internal static class AccountClientFactory
{
    /// <summary>
    /// A delegate has no optional parameters, so every caller must pass the token, even when that
    /// value is null.
    /// </summary>
    public static readonly Func<Guid, string, CancellationToken?, Task<InstantRemotingClient>> Default = InstantRemotingClient.CreateForAccountAsync;

    public static Task<InstantRemotingClient> Invoke(Guid accountId, string apiKey, CancellationToken? cancellationToken, Func<Guid, string, CancellationToken?, Task<InstantRemotingClient>> op) => op(accountId, apiKey, cancellationToken);
}

internal static class RemotingClientFactory
{
    /// <summary>
    /// Creates a client without an account id or API key, unlike AccountClientFactory.
    /// </summary>
    public static readonly Func<CancellationToken?, Task<InstantRemotingClient>> Default = InstantRemotingClient.CreateAsync;

    public static Task<InstantRemotingClient> Invoke(CancellationToken? cancellationToken, Func<CancellationToken?, Task<InstantRemotingClient>> op) => op(cancellationToken);
}

internal static class RemotingClientCloser
{
    /// <summary>
    /// The returned task must be awaited or waited on before the client can be taken as closed.
    /// </summary>
    public static readonly Func<InstantRemotingClient, Task> Default = InstantRemotingClient.CloseAsync;

    public static Task Invoke(InstantRemotingClient client, Func<InstantRemotingClient, Task> op) => op(client);
}

internal static class MessageBoxPresenter
{
    /// <summary>
    /// The delegate type picks the Show overload taking text, caption, buttons and icon. The call
    /// is modal and returns the button the user chose.
    /// </summary>
    public static readonly Func<string, string, MessageBoxButtons, MessageBoxIcon, DialogResult> Default = MessageBox.Show;

    public static DialogResult Invoke(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, Func<string, string, MessageBoxButtons, MessageBoxIcon, DialogResult> op) => op(text, caption, buttons, icon);
}

internal static partial class DirectoryChecks
{
    /// <summary>
    /// Reads the check box's current state, with no event raised.
    /// </summary>
    public static readonly Func<CheckBox, bool> Default = checkBox => checkBox.Checked;

    public static bool Invoke(CheckBox checkBox, Func<CheckBox, bool> op) => op(checkBox);
}

internal static partial class BooleanPropertySetter
{
    /// <summary>
    /// Setting Checked to a different value raises the check box's CheckedChanged event, so any
    /// handlers on it run as well.
    /// </summary>
    public static readonly Action<CheckBox, bool> Default = (checkBox, value) => checkBox.Checked = value;

    public static void Invoke(CheckBox checkBox, bool value, Action<CheckBox, bool> op) => op(checkBox, value);
}

internal static class ForeColorSetter
{
    /// <summary>
    /// Sets the colour the control's text is drawn in.
    /// </summary>
    public static readonly Action<Control, Color> Default = (control, color) => control.ForeColor = color;

    public static void Invoke(Control control, Color color, Action<Control, Color> op) => op(control, color);
}

internal static class ColorResources
{
    // The same colours as the account's active box (Main.2).
    public static readonly Func<Color> ActiveColor = () => Color.Green;
    public static readonly Func<Color> InactiveColor = () => Color.Red;

    /// <summary>
    /// Each call of a field returns the same fixed colour, so Invoke always gives that colour back.
    /// </summary>
    public static Color Invoke(Func<Color> op) => op();
}

internal static partial class StringFormatter
{
    /// <summary>
    /// Joins the three strings in order, with null parts counted as empty.
    /// </summary>
    public static readonly Func<string, string, string, string> Default = string.Concat;

    public static string Invoke(string a, string b, string c, Func<string, string, string, string> op) => op(a, b, c);
}

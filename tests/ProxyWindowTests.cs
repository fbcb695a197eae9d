using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using BrivaRia.LanroVik.ProxyDll.BusinessLogic;
using BrivaRia.LanroVik.ProxyDllComputer.ConfigurationsManager;

namespace BackEnd.Tests;

/// <summary>
/// The ProxyDllComputer Configurations Manager window, driven through its controls and handlers.
/// Its configuration file is in HOME, which test.runsettings points at a test folder; the tests
/// of one class run one after another, so they share it safely.
/// </summary>
public class ProxyWindowTests : IDisposable
{
    static readonly Guid FirstId = Guid.NewGuid(), SecondId = Guid.NewGuid();
    readonly string dir = Path.Combine(Path.GetTempPath(), "ProxyWindowTests." + Guid.NewGuid());

    public ProxyWindowTests()
    {
        Assert.StartsWith("/tmp/", ProxyDllComputerConfig.GetConfigFileFullPath());
        Directory.CreateDirectory(dir);
        var config = new ProxyDllComputerConfig();
        config.AddLanroVikAccount(Account(FirstId, "First", "svc-1", "a", "b"));
        config.AddLanroVikAccount(Account(SecondId, "Second", "svc-2", "c"));
        config.Save().Wait();
    }

    public void Dispose() => Directory.Delete(dir, true);

    ProxyDllAccountInfo Account(Guid id, string name, string serviceName, params string[] files)
    {
        var account = new ProxyDllAccountInfo { AccountId = id, AccountName = name, AccountApiKey = "key-" + name, InstantRemotingServiceName = serviceName };
        foreach (string file in files)
        {
            File.WriteAllText(Path.Combine(dir, file + ".dll"), "dll " + file);
            account.AddAssemblyInfo(new ProxyDllAssemblyInfo { FileLocation = Path.Combine(dir, file + ".dll"), FileLocationOnOrigComputer = @"C:\orig\" + file + ".dll", OrigDllInstantRemotingServiceName = "orig-" + file });
        }
        return account;
    }

    static ProxyDllComputerConfig Saved() => ProxyDllComputerConfig.LoadFromFile();

    static void InWindow(Action<Main> body) => WindowThread.Run(() => new Main(), body);

    static T Control<T>(Main form, string name) where T : Control => (T)form.Controls.Find(name, true).Single();

    static object Field(Main form, string name) => typeof(Main).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);

    static void Call(Main form, string name, params object[] args) => typeof(Main).GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, args);

    static string Status(Main form) => Control<TextBox>(form, "statusBox").Text;

    static LogLevels.LogLevel Level(Main form) => (LogLevels.LogLevel)Field(form, "statusLevel");

    // Answers the next confirmation box the window opens, the way a user clicks its button.
    static void Answer(DialogResult answer)
    {
        var timer = new System.Windows.Forms.Timer { Interval = 50 };
        timer.Tick += (s, e) =>
        {
            Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => !(f is Main));
            if (box == null)
                return;
            timer.Stop();
            box.DialogResult = answer;
        };
        timer.Start();
    }

    // Types the path into the next file dialog the window opens and saves, then answers Yes to
    // each box that follows, until the returned timer is disposed.
    static System.Windows.Forms.Timer SaveAs(string path)
    {
        var timer = new System.Windows.Forms.Timer { Interval = 50 };
        bool typed = false;
        timer.Tick += (s, e) =>
        {
            Form box = Application.OpenForms.Cast<Form>().LastOrDefault(f => !(f is Main) && f.Visible);
            if (box == null)
                return;
            if (!box.Controls.OfType<ComboBox>().Any())
                box.DialogResult = DialogResult.Yes;
            else if (!typed)
            {
                typed = true;
                box.Controls.OfType<ComboBox>().Single(c => c.Text.EndsWith(".dll")).Text = path;
                // Clicked after this tick, so that the timer can answer the boxes the click opens.
                box.BeginInvoke((Action)box.AcceptButton.PerformClick);
            }
        };
        timer.Start();
        return timer;
    }

    [Fact]
    public void SavesANewAccountAndRefusesAMalformedId()
    {
        InWindow(form =>
        {
            var accounts = Control<ComboBox>(form, "accountList");
            Assert.Equal(3, accounts.Items.Count);
            accounts.SelectedIndex = 2;
            Assert.True(Control<TextBox>(form, "accountIdBox").Enabled && !Control<TextBox>(form, "accountIdBox").ReadOnly);
            Control<TextBox>(form, "accountIdBox").Text = "not a guid";
            Control<TextBox>(form, "accountNameBox").Text = "Third";
            Control<TextBox>(form, "apiKeyBox").Text = "key-3";
            Control<TextBox>(form, "computerNameTextBox").Text = "svc-3";
            Control<Button>(form, "applyButton").PerformClick();
            Assert.Equal(LogLevels.LogLevel.Error, Level(form));
            Assert.Equal(2, Saved().LanroVikAccountInfos.Count);

            var id = Guid.NewGuid();
            Control<TextBox>(form, "accountIdBox").Text = id.ToString();
            Control<Button>(form, "applyButton").PerformClick();
            Assert.Equal(LogLevels.LogLevel.Message, Level(form));
            Assert.Equal("Third", Saved().LanroVikAccountInfos.Single(a => a.AccountId == id).AccountName);
            Assert.Equal(4, accounts.Items.Count);
        });
    }

    [Fact]
    public void DeletesTheSelectedAccountAfterConfirmation()
    {
        InWindow(form =>
        {
            Answer(DialogResult.Yes);
            Control<Button>(form, "deleteButton").PerformClick();
            Assert.Equal(new Guid?[] { SecondId }, Saved().LanroVikAccountInfos.Select(a => a.AccountId));
            Assert.Equal(2, Control<ComboBox>(form, "accountList").Items.Count);
        });
    }

    [Fact]
    public void UncheckingTheAccountAsksFirstAndColoursTheBox()
    {
        InWindow(form =>
        {
            var active = Control<CheckBox>(form, "accountActiveCheckBox");
            Answer(DialogResult.No);
            active.Checked = false;
            Assert.True(active.Checked);
            Assert.Equal(Color.Green, active.ForeColor);
            Answer(DialogResult.Yes);
            active.Checked = false;
            Assert.Equal(Color.Red, active.ForeColor);
        });
    }

    [Fact]
    public void GeneratesAServiceName()
    {
        InWindow(form =>
        {
            Control<Button>(form, "generateNameButton").PerformClick();
            Assert.True(Guid.TryParse(Control<TextBox>(form, "computerNameTextBox").Text, out _));
        });
    }

    [Fact]
    public void ShowsSwitchesEditsAndRemovesAnAssembly()
    {
        InWindow(form =>
        {
            var assemblies = Control<ComboBox>(form, "assemblyComboBox");
            var serviceName = Control<TextBox>(form, "serviceNameTextBox");
            assemblies.SelectedIndex = 1;
            Assert.Equal(Path.Combine(dir, "b.dll"), Control<TextBox>(form, "fileLocationTextBox").Text);
            Assert.Equal(@"C:\orig\b.dll", Control<TextBox>(form, "assemblyBox").Text);
            Assert.Equal("orig-b", serviceName.Text);

            Answer(DialogResult.Yes);
            Control<CheckBox>(form, "activeCheckBox").Checked = false;
            Assert.False(Saved().LanroVikAccountInfos[0].AssemblyInfos[1].Active);

            Answer(DialogResult.Yes);
            Control<Button>(form, "editServiceNameButton").PerformClick();
            Assert.False(serviceName.ReadOnly);
            serviceName.Text = "orig-b2";
            Call(form, "SaveServiceName", serviceName, EventArgs.Empty);
            Assert.Equal("orig-b2", File.ReadAllText(Path.Combine(dir, "b.dll")));

            assemblies.SelectedIndex = 0;
            Answer(DialogResult.Yes);
            Control<Button>(form, "removeAssemblyButton").PerformClick();
            Assert.Equal(new[] { Path.Combine(dir, "b.dll") }, Saved().LanroVikAccountInfos[0].AssemblyInfos.Select(a => a.FileLocation));
        });
    }

    [Fact]
    public void TestsTheConnectionAndReportsAFailure()
    {
        InWindow(form =>
        {
            Control<Button>(form, "testButton").PerformClick();
            Assert.Equal(LogLevels.LogLevel.Message, Level(form));
            Control<TextBox>(form, "apiKeyBox").Text = "";
            Control<Button>(form, "testButton").PerformClick();
            Assert.Equal(LogLevels.LogLevel.Error, Level(form));
        });
    }

    [Fact]
    public void StatusLineCopiesBlinksAndPicksUpAChangedFile()
    {
        InWindow(form =>
        {
            var status = Control<TextBox>(form, "statusBox");
            Control<Button>(form, "generateNameButton").PerformClick();
            Control<TextBox>(form, "apiKeyBox").Text = "";
            Control<Button>(form, "testButton").PerformClick();
            Control<Button>(form, "copyTextButton").PerformClick();
            Assert.Equal(Status(form), Clipboard.GetText());
            Control<Button>(form, "copyButton").PerformClick();
            Assert.Equal("Error: " + Status(form), Clipboard.GetText());
            Assert.Equal(Color.Red, status.BackColor);
            Call(form, "OnStatusTimerTick", null, EventArgs.Empty);
            Assert.Equal(Color.LightSkyBlue, status.ForeColor);

            // Another program adds an account: the next save loads the file instead of writing.
            Control<TextBox>(form, "apiKeyBox").Text = "key-First";
            var changed = Saved();
            changed.AddLanroVikAccount(new ProxyDllAccountInfo { AccountId = Guid.NewGuid(), AccountName = "Other" });
            changed.Save().Wait();
            File.SetLastWriteTime(ProxyDllComputerConfig.GetConfigFileFullPath(), DateTime.Now.AddMinutes(1));
            Control<Button>(form, "applyButton").PerformClick();
            Assert.Equal(LogLevels.LogLevel.Warning, Level(form));
            Assert.Equal(4, Control<ComboBox>(form, "accountList").Items.Count);
            Assert.Equal("svc-1", Saved().LanroVikAccountInfos[0].InstantRemotingServiceName);

            Call(form, "OnReloadLinkClicked", null, null);
            Assert.Equal(LogLevels.LogLevel.Message, Level(form));
        });
    }

    [Fact]
    public void DeleteTestAndAssemblyActiveBoxShowTheirErrorsInTheStatusLine()
    {
        InWindow(form =>
        {
            // Delete with the add-new entry chosen: there is no account to delete.
            Control<ComboBox>(form, "accountList").SelectedIndex = 2;
            Answer(DialogResult.Yes);
            Control<Button>(form, "deleteButton").PerformClick();
            Assert.Equal(LogLevels.LogLevel.Error, Level(form));
            Assert.Equal(2, Saved().LanroVikAccountInfos.Count);

            // Test connection with a malformed account id.
            Control<TextBox>(form, "accountIdBox").Text = "not a guid";
            Call(form, "ShowStatus", "", LogLevels.LogLevel.Message);
            Control<Button>(form, "testButton").PerformClick();
            Assert.Equal(LogLevels.LogLevel.Error, Level(form));

            // Switching off the active box of an account whose last assembly was removed.
            Control<ComboBox>(form, "accountList").SelectedIndex = 1;
            Answer(DialogResult.Yes);
            Control<Button>(form, "removeAssemblyButton").PerformClick();
            Assert.Empty(Control<ComboBox>(form, "assemblyComboBox").Items);
            Assert.Equal(LogLevels.LogLevel.Message, Level(form));
            Answer(DialogResult.Yes);
            Control<CheckBox>(form, "activeCheckBox").Checked = false;
            Assert.Equal(LogLevels.LogLevel.Error, Level(form));
        });
    }

    [Fact]
    public void MovesAnAssemblyFileAndKeepsItWhenTheNewOneCannotBeWritten()
    {
        InWindow(form =>
        {
            string file = Path.Combine(dir, "a.dll"), busy = Path.Combine(dir, "busy.dll"), moved = Path.Combine(dir, "moved.dll");
            // The chosen file is held open with no sharing, as by another program, so it cannot be written.
            using (new FileStream(busy, FileMode.Create, FileAccess.ReadWrite, FileShare.None))
            using (SaveAs(busy))
                Control<Button>(form, "chooseFileButton").PerformClick();
            Assert.Equal(LogLevels.LogLevel.Error, Level(form));
            Assert.Equal("dll a", File.ReadAllText(file));
            Assert.Equal(file, Saved().LanroVikAccountInfos[0].AssemblyInfos[0].FileLocation);

            using (SaveAs(moved))
                Control<Button>(form, "chooseFileButton").PerformClick();
            Assert.Equal(LogLevels.LogLevel.Message, Level(form));
            Assert.False(File.Exists(file));
            Assert.Equal("dll a", File.ReadAllText(moved));
            Assert.Equal(moved, Saved().LanroVikAccountInfos[0].AssemblyInfos[0].FileLocation);
        });
    }

    [Fact]
    public void AnUnreadableFileIsKeptAsideAndReplacedByOneEmptyAccount()
    {
        string path = ProxyDllComputerConfig.GetConfigFileFullPath();
        File.WriteAllText(path, "{ not json");
        foreach (string old in Directory.GetFiles(Path.GetDirectoryName(path), "*_deleted_*"))
            File.Delete(old);
        InWindow(form =>
        {
            Assert.Equal(LogLevels.LogLevel.Error, Level(form));
            Assert.Equal(2, Control<ComboBox>(form, "accountList").Items.Count);
        });
        Assert.Null(Saved().LanroVikAccountInfos.Single().AccountId);
        Assert.Equal("{ not json", File.ReadAllText(Directory.GetFiles(Path.GetDirectoryName(path), "*_deleted_*").Single()));
    }
}

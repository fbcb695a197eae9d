using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using AppDataLocator;
using BrivaRia.LanroVik.OriginalDllComputer.BusinessLogic;
using BrivaRia.LanroVik.OriginalDllComputer.ConfigurationsManager;
using Dialogs;
using LogLevels;
using Selection;

// Mono's drawing libraries (fontconfig through libgdiplus) crash when two test classes create
// windows or controls at the same time, so the test classes run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BackEnd.Tests;

/// <summary>
/// The OriginalDllComputer Configurations Manager window and its configuration file, which is in
/// HOME (test.runsettings points it at a test folder); the tests of one class run one at a time.
/// </summary>
public class OrigWindowTests : IDisposable
{
    static readonly Guid FirstId = Guid.NewGuid(), SecondId = Guid.NewGuid(), ThirdId = Guid.NewGuid();
    static string ConfigPath => OrigDllComputerConfig.GetConfigFileFullPath();

    public OrigWindowTests()
    {
        Assert.StartsWith("/tmp/", ConfigPath);
        Directory.CreateDirectory(Path.GetDirectoryName(ConfigPath));
        var config = new OrigDllComputerConfig();
        config.AddLanroVikAccount(Account(FirstId, "First", "a"));
        config.AddLanroVikAccount(Account(SecondId, "Second", "b", "c"));
        config.AddLanroVikAccount(Account(ThirdId, "Third"));
        config.Save().Wait();
    }

    // The configuration file and any backup of it.
    public void Dispose()
    {
        foreach (string file in Directory.GetFiles(Path.GetDirectoryName(ConfigPath), Path.GetFileNameWithoutExtension(ConfigPath) + "*"))
            File.Delete(file);
    }

    static OrigDllAccountInfo Account(Guid id, string name, params string[] files)
    {
        var account = new OrigDllAccountInfo { AccountId = id, AccountName = name };
        account.AssemblyInfos.AddRange(files.Select(f => new OrigDllAssemblyInfo { FileLocation = "/srv/" + f + ".dll" }));
        return account;
    }

    static void InWindow(Action<Main> body) => WindowThread.Run(() => new Main(), body);

    static T Field<T>(Main form, string name) => (T)typeof(Main).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);

    static void Call(Main form, string name, params object[] args) => typeof(Main).GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, args);

    static LogLevel Level(Main form) => Field<LogLevel>(form, "statusSeverity");

    static Guid? Selected(Main form) => ((SelectOption<OrigDllAccountInfo>)Field<ComboBox>(form, "accountComboBox").SelectedItem).Value?.AccountId;

    [Fact]
    public void ReloadLinkFillsTheListsAndShowsAnUnreadableFilesError()
    {
        InWindow(form =>
        {
            Call(form, "OnReloadLinkClicked", null, null);
            // Three accounts and the blank entry; the last account with assemblies is chosen.
            Assert.Equal(4, Field<ComboBox>(form, "accountComboBox").Items.Count);
            Assert.Equal(SecondId, Selected(form));
            Assert.Equal(new[] { "/srv/b.dll", "/srv/c.dll" }, Field<ListBox>(form, "assemblyListBox").Items.Cast<string>());
            Assert.Equal(LogLevel.Message, Level(form));

            File.WriteAllText(ConfigPath, "{ not json");
            Call(form, "OnReloadLinkClicked", null, null);
            Assert.Equal(LogLevel.Error, Level(form));
            Assert.Contains(ConfigPath, Field<TextBox>(form, "statusTextBox").Text);
            Assert.Equal(4, Field<ComboBox>(form, "accountComboBox").Items.Count);
            // The unreadable file is kept aside under another name, so a later save cannot overwrite it.
            Assert.False(File.Exists(ConfigPath));
            Assert.Single(Directory.GetFiles(Path.GetDirectoryName(ConfigPath), Path.GetFileNameWithoutExtension(ConfigPath) + "*"));
        });
    }

    [Fact]
    public void ChoosingAnAccountListsItsAssembliesAndKeepsItOnReload()
    {
        InWindow(form =>
        {
            Call(form, "OnReloadLinkClicked", null, null);
            Field<ComboBox>(form, "accountComboBox").SelectedIndex = 0;
            Assert.Equal(new[] { "/srv/a.dll" }, Field<ListBox>(form, "assemblyListBox").Items.Cast<string>());
            Call(form, "OnReloadLinkClicked", null, null);
            Assert.Equal(FirstId, Selected(form));
        });
    }

    [Fact]
    public void RefreshButtonWaitsForTheLockReloadsOnlyAChangedFileAndShowsAnUnreadableFilesError()
    {
        const string lockName = "OrigDllComputerConfigLock";
        InWindow(form =>
        {
            var refresh = Field<Button>(form, "refreshButton");
            var accounts = Field<ComboBox>(form, "accountComboBox");
            // Another program holds the lock for a moment: the notice is up while the window waits.
            Assert.True(RuntimeContext.TryAcquireLock(lockName, 0));
            bool noticeShown = false;
            var other = Task.Run(() =>
            {
                Thread.Sleep(500);
                noticeShown = Application.OpenForms.Count == 2;
                RuntimeContext.ReleaseLock(lockName);
            });
            refresh.PerformClick();
            other.Wait();
            Assert.True(noticeShown);
            Assert.Equal(1, Application.OpenForms.Count);
            Assert.Equal(LogLevel.Warning, Level(form));
            Assert.Equal(4, accounts.Items.Count);

            // Another program drops an account and saves; the same save time again reloads nothing.
            var changed = OrigDllComputerConfig.LoadFromFile();
            changed.DeleteLanroVikAccount(changed.LanroVikAccountInfos[2]);
            changed.Save().Wait();
            File.SetLastWriteTime(ConfigPath, DateTime.Now.AddMinutes(1));
            Call(form, "ShowStatus", "", LogLevel.Message);
            refresh.PerformClick();
            Assert.Equal(LogLevel.Warning, Level(form));
            Assert.Equal(3, accounts.Items.Count);
            Call(form, "ShowStatus", "", LogLevel.Message);
            refresh.PerformClick();
            Assert.Equal(LogLevel.Message, Level(form));
            Assert.True(RuntimeContext.TryAcquireLock(lockName, 0));
            RuntimeContext.ReleaseLock(lockName);

            // Another program keeps the lock past the 15 seconds: its new save is not read, the
            // error is shown, and its lock stays.
            Assert.True(RuntimeContext.TryAcquireLock(lockName, 0));
            File.SetLastWriteTime(ConfigPath, DateTime.Now.AddMinutes(2));
            refresh.PerformClick();
            Assert.Equal(LogLevel.Error, Level(form));
            Assert.False(RuntimeContext.TryAcquireLock(lockName, 0));
            RuntimeContext.ReleaseLock(lockName);

            // Another program saves an unreadable file: the error is shown and no lock is left.
            File.WriteAllText(ConfigPath, "{ not json");
            refresh.PerformClick();
            Assert.Equal(LogLevel.Error, Level(form));
            Assert.Contains(ConfigPath, Field<TextBox>(form, "statusTextBox").Text);
            Assert.True(RuntimeContext.TryAcquireLock(lockName, 0));
            RuntimeContext.ReleaseLock(lockName);
        });
    }

    [Fact]
    public void StatusLineColoursBlinksCopiesAndShowsDetails()
    {
        InWindow(form =>
        {
            var status = Field<TextBox>(form, "statusTextBox");
            Call(form, "ShowStatus", "boom", LogLevel.Error);
            Assert.Equal(Color.MistyRose, status.BackColor);
            Assert.Equal(Color.Red, status.ForeColor);
            Assert.True(Field<System.Windows.Forms.Timer>(form, "statusTimer").Enabled);
            Call(form, "OnStatusTimerTick", null, EventArgs.Empty);
            Assert.Equal(SystemColors.WindowText, status.ForeColor);
            Call(form, "OnStatusTimerTick", null, EventArgs.Empty);
            Assert.Equal(Color.Red, status.ForeColor);

            Call(form, "OnStatusLinkClicked", null, EventArgs.Empty);
            Assert.Equal("boom", Clipboard.GetText());

            // Reads and closes the details dialog the way a user would.
            string title = null, text = null;
            var timer = new System.Windows.Forms.Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                var dialog = Application.OpenForms.OfType<MessageDetailsForm>().FirstOrDefault();
                if (dialog == null)
                    return;
                timer.Stop();
                title = dialog.Text;
                text = dialog.Controls.OfType<TextBox>().Single().Text;
                dialog.Close();
            };
            timer.Start();
            Field<Button>(form, "copyStatusButton").PerformClick();
            Assert.Equal("Error", title);
            Assert.Equal("boom", text);
        });
    }

    [Fact]
    public void ConfigLoadsAddsDeletesAndDescribes()
    {
        var config = OrigDllComputerConfig.LoadFromFile();
        var second = config.LanroVikAccountInfos[1];
        Assert.All(second.AssemblyInfos, a => Assert.Same(second, a.Parent));
        Assert.All(second.AssemblyInfos, a => Assert.Equal(SecondId, a.AccountId));

        Assert.Throws<Exception>(() => config.AddLanroVikAccount(new OrigDllAccountInfo { AccountId = FirstId }));
        config.DeleteLanroVikAccount(second);
        config.Save().Wait();
        config = OrigDllComputerConfig.LoadFromFile();
        Assert.Equal(new Guid?[] { FirstId, ThirdId }, config.LanroVikAccountInfos.Select(a => a.AccountId));

        string description = config.GetDescription();
        Assert.Contains("First", description);
        Assert.Contains("/srv/a.dll", description);
        Assert.DoesNotContain("Second", description);
    }
}

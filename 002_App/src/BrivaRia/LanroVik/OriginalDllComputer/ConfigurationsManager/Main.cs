/*
 * A Windows Forms window that shows the accounts of a loaded configuration and the file locations
 * of each account's assemblies. Reloading from the file replaces config, and ReloadAccountsList
 * then rebuilds the account list, using selectedAccountId to pick the entry to reselect.
 * isRebuildingAccounts keeps the rebuild's own selection changes from replacing that id.
 * CheckConfigFileChanged holds a named lock while it compares the file's save time with
 * lastConfigSaveTime, and reloads only when they differ. ShowStatus colours the status box and
 * starts a timer that makes its text blink for about five seconds.
 */
using Dialogs;
using BrivaRia.LanroVik.OriginalDllComputer.BusinessLogic;
using LogLevels;
using Notifications;
using Selection;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace BrivaRia.LanroVik.OriginalDllComputer.ConfigurationsManager
{
    public partial class Main : Form
    {
        /// <summary>
        /// Named lock that CheckConfigFileChanged takes before reading the save time; any process
        /// using the same name through RuntimeContext competes for it.
        /// </summary>
        private const string ConfigFileLockName = "OrigDllComputerConfigLock";

        /// <summary>
        /// Set only while ReloadAccountsList runs, so selection-change events raised by its own
        /// Clear and SelectedItem calls are ignored.
        /// </summary>
        private bool isRebuildingAccounts;
        private OrigDllComputerConfig config;
        /// <summary>
        /// Starts at MinValue, so the first save-time comparison in CheckConfigFileChanged normally
        /// differs and triggers a load.
        /// </summary>
        private DateTime lastConfigSaveTime = DateTime.MinValue;
        /// <summary>
        /// Null means no remembered account, which makes ReloadAccountsList fall back to choosing
        /// an account by its assemblies.
        /// </summary>
        private Guid? selectedAccountId;
        private string lastStatusKey;
        private string statusText;
        /// <summary>
        /// Read by OnStatusTimerTick to pick the colour the text blinks to and settles on.
        /// </summary>
        private LogLevel statusSeverity = LogLevel.Message;
        /// <summary>
        /// Start of the roughly five-second blink window.
        /// </summary>
        private DateTime statusShownAt;

        private IContainer components;
        private Label titleLabel;
        private Panel headerPanel;
        private CheckBox autoReloadCheckBox;
        private TextBox searchTextBox;
        private Button saveButton;
        private Button cancelButton;
        private Button backButton;
        private Button helpButton;
        private ComboBox accountComboBox;
        private Label accountLabel;
        private Label accountHintLabel;
        private Label serverLabel;
        private Label portLabel;
        private TextBox serverTextBox;
        private BackgroundWorker loadWorker;
        private PictureBox accountIconPictureBox;
        private Panel detailsPanel;
        private ComboBox assemblyComboBox;
        private ListBox assemblyListBox;
        private ComboBox versionComboBox;
        private Label versionLabel;
        private CheckBox enableLoggingCheckBox;
        private TextBox logPathTextBox;
        private Label logPathLabel;
        private Label timeoutLabel;
        private Button browseButton;
        private Button testButton;
        private Button applyButton;
        private Label proxyLabel;
        private Button addAccountButton;
        private Button removeAccountButton;
        private Button moveUpButton;
        private Button moveDownButton;
        private Button refreshButton;
        private Label hostLabel;
        private TextBox hostTextBox;
        private PictureBox warningIconPictureBox;
        private Label statusLabel;
        private ListBox messageListBox;
        private PictureBox errorIconPictureBox;
        private PictureBox infoIconPictureBox;
        private TextBox userTextBox;
        private TextBox anchorTextBox;
        private TextBox domainTextBox;
        private CheckBox rememberCheckBox;
        private Label usernameLabel;
        private Label domainLabel;
        private Label timeoutCaptionLabel;
        private Label retryLabel;
        private TextBox retryTextBox;
        private TextBox timeoutTextBox;
        private Label lastSavedLabel;
        private Label lastCheckedLabel;
        private Button exportButton;
        private Button importButton;
        private Button resetButton;
        private TextBox statusTextBox;
        private Button copyStatusButton;
        private Button closeButton;
        private Timer statusTimer;
        private ContextMenuStrip trayContextMenu;
        private ToolStripMenuItem showMenuItem;
        private ToolStripMenuItem exitMenuItem;
        private ToolStripMenuItem reloadMenuItem;
        private ToolTip toolTip;
        private LinkLabel reloadLinkLabel;
        private TextBox linkTextBox;
        private PictureBox arrowPictureBox;
        private PictureBox spacerPictureBox;
        private PictureBox logoPictureBox;

        public Main()
        {
            InitializeComponents();

            // Runs after InitializeComponents: before the fields are assigned they are null, and
            // calling SetToolTip on a null toolTip throws.
            toolTip.SetToolTip(helpButton, "Help");
            toolTip.SetToolTip(backButton, "Back");
            toolTip.SetToolTip(saveButton, "Save");
            toolTip.SetToolTip(refreshButton, "Refresh");
            toolTip.SetToolTip(addAccountButton, "Add account");
            toolTip.SetToolTip(applyButton, "Apply");
            toolTip.SetToolTip(testButton, "Test");
            toolTip.SetToolTip(browseButton, "Browse");
        }

        #region ………………………… UI element event handlers ………………………………

        private void PositionArrowIcon(object sender, EventArgs e)
        {
            // Frames anchorTextBox with 3 px on every side; an anchor at (100,50) sized 80x20
            // gives the arrow (97,47) sized 86x26.
            arrowPictureBox.Location = new Point(anchorTextBox.Location.X - 3, anchorTextBox.Location.Y - 3);
            arrowPictureBox.Size = new Size(anchorTextBox.Width + 6, anchorTextBox.Height + 6);
        }

        private void OnNoopClick(object sender, EventArgs e)
        {
        }

        private void OnNoopChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Remembers the chosen account's id for the next ReloadAccountsList and lists its
        /// assemblies; a rebuild's own selection changes are ignored.
        /// </summary>
        private void OnAccountSelectionChanged(object sender, EventArgs e)
        {
            if (isRebuildingAccounts)
            {
                return;
            }
            // The blank entry and accounts without an id both store null here, so the next rebuild
            // uses the assembly-based fallback instead of matching an id.
            selectedAccountId = GetSelectedAccount()?.AccountId;
            // Refreshes the assembly list right away for the newly chosen entry.
            refreshListView();
        }

        /// <summary>
        /// If loading fails, config keeps its previous value, the list is left as it was and the
        /// error stays in the status line.
        /// </summary>
        private void OnReloadLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                config = OrigDllComputerConfig.LoadFromFile();
                // Read only after a successful load, so a failed load leaves both config and the
                // remembered save time unchanged.
                lastConfigSaveTime = OrigDllComputerConfig.GetConfigFileSaveTime();
            }
            catch (Exception ex)
            {
                ShowStatus(ex.Message, LogLevel.Error);
                return;
            }
            // Rebuilds the list from the new config and keeps selectedAccountId, so the same
            // account is reselected if it still exists.
            ReloadAccountsList();
            // Also restarts the blink timer at message level.
            ShowStatus(@"尚未進行檢查...", LogLevel.Message);
        }

        private void OnStatusLinkClicked(object sender, EventArgs e)
        {
            // Clipboard.SetText throws ArgumentNullException on null or empty text, and statusText
            // stays null until ShowStatus first runs.
            if (!string.IsNullOrEmpty(statusText))
            {
                Clipboard.SetText(statusText);
            }
        }

        private void OnCopyStatusClicked(object sender, EventArgs e)
        {
            // Opens a modal window with the last status text and the severity that ShowStatus
            // stored with it.
            new MessageDetailsForm(statusText, statusSeverity).ShowDialog();
        }

        #endregion

        #region ………………………… CheckConfigFileChanged ………………………………

        /// <summary>
        /// Returns true when the file's save time matches the last one seen or the lock could not
        /// be had, and false after a reload. First tries the lock with no wait. If that fails, it
        /// shows a notice while waiting up to 15000 ms, which matches the 15 seconds in the message.
        /// </summary>
        private bool CheckConfigFileChanged()
        {
            bool unchanged;
            // A zero timeout checks the lock without waiting, so the notice appears only when
            // someone else holds it.
            if (!AppDataLocator.RuntimeContext.TryAcquireLock(ConfigFileLockName, 0))
            {
                WaitNotice.ShowNotice($"設定檔正被其他程式使用，最多等待 {15} 秒...");
                bool acquired = AppDataLocator.RuntimeContext.TryAcquireLock(ConfigFileLockName, 15000);
                WaitNotice.CloseNotice();
                // The other program still holds the lock: the file is not read, and its lock is
                // left to it.
                if (!acquired)
                {
                    ShowStatus(@"設定檔仍被其他程式使用，未能重新載入。", LogLevel.Error);
                    return true;
                }
            }

            // Compared by exact equality, so any change in save time, earlier or later, counts as
            // a change.
            DateTime saveTime = OrigDllComputerConfig.GetConfigFileSaveTime();
            if (saveTime != lastConfigSaveTime)
            {
                config = OrigDllComputerConfig.LoadFromFile();
                lastConfigSaveTime = saveTime;
                // Selection follows selectedAccountId, as it does in a manual reload.
                ReloadAccountsList();
                ShowStatus(@"設定檔已變更，已重新載入。", LogLevel.Warning);
                unchanged = false;
            }
            else
            {
                unchanged = true;
            }

            // The lock is released on both paths: left in place, it would make the next call wait
            // 15 seconds for it with nothing to remove it.
            AppDataLocator.RuntimeContext.ReleaseLock(ConfigFileLockName);
            return unchanged;
        }

        #endregion

        #region ………………………… ShowStatus ………………………………

        private void ShowStatus(string val, LogLevel msgType = LogLevel.Message)
        {
            // Text and severity are kept in fields so the copy and details handlers and the timer
            // can use them later.
            statusTextBox.Text = val;
            statusText = val;
            statusSeverity = msgType;
            // Message shows default colours, Warning shows red text, and Error shows red text on
            // MistyRose; any other level keeps the previous colours.
            if (msgType == LogLevel.Message)
            {
                statusTextBox.BackColor = SystemColors.Control;
                statusTextBox.ForeColor = SystemColors.WindowText;
            }
            else if (msgType == LogLevel.Warning)
            {
                statusTextBox.BackColor = SystemColors.Control;
                statusTextBox.ForeColor = Color.Red;
            }
            else if (msgType == LogLevel.Error)
            {
                statusTextBox.BackColor = Color.MistyRose;
                statusTextBox.ForeColor = Color.Red;
            }
            // Each call starts a new five-second window, even while an earlier blink is still
            // running.
            statusShownAt = DateTime.Now;
            this.statusTimer.Enabled = true;
        }

        #endregion

        #region ………………………… OnStatusTimerTick ………………………………

        private void OnStatusTimerTick(object sender, EventArgs e)
        {
            // Resting colour: default text for Message and red for every other level.
            Color c = statusSeverity == LogLevel.Message ? SystemColors.WindowText : Color.Red;
            TimeSpan ts = DateTime.Now - statusShownAt;
            // Once five seconds have passed, the timer stops and the text stays in its resting
            // colour.
            if (ts.TotalSeconds > 5d)
            {
                statusTimer.Enabled = false;
                statusTextBox.ForeColor = c;
                return;
            }

            // Alternates on each tick: Message switches between WindowText and Highlight, other
            // levels between WindowText and red.
            if (statusTextBox.ForeColor == SystemColors.WindowText)
            {
                statusTextBox.ForeColor = c == SystemColors.WindowText ? SystemColors.Highlight : c;
                return;
            }
            statusTextBox.ForeColor = SystemColors.WindowText;
        }

        #endregion

        #region ………………………… GetSelectedAccount ………………………………

        private OrigDllAccountInfo GetSelectedAccount()
        {
            var v = (SelectOption<OrigDllAccountInfo>)accountComboBox.SelectedItem;
            // When nothing is selected, the first entry is selected and returned. Items[0] needs a
            // non-empty list, and each finished rebuild ends by adding the blank entry.
            if (v == null)
            {
                v = (SelectOption<OrigDllAccountInfo>)accountComboBox.Items[0];
                accountComboBox.SelectedItem = v;
            }
            // Null for the blank entry, whose value is null.
            return v.Value;
        }

        #endregion

        #region ………………………… ReloadAccountsList ………………………………

        private void ReloadAccountsList()
        {
            // Only the outermost call clears the flag in finally; a call made while a rebuild is
            // already running leaves it set.
            bool wasRebuilding = isRebuildingAccounts;
            isRebuildingAccounts = true;
            try
            {
                accountComboBox.Items.Clear();

                SelectOption<OrigDllAccountInfo> lastSelectedItem = null;
                foreach (var accountInfo in config.LanroVikAccountInfos)
                {
                    // Labels read "Name (id)", or just the name when the account has no id.
                    string idText = accountInfo.AccountId.HasValue ? " (" + accountInfo.AccountId.Value.ToString() + ")" : "";
                    var item = new SelectOption<OrigDllAccountInfo>(accountInfo.AccountName + idText, accountInfo);
                    accountComboBox.Items.Add(item);

                    if (selectedAccountId.HasValue)
                    {
                        // If ids repeat, the last match wins.
                        if (accountInfo.AccountId == selectedAccountId)
                        {
                            lastSelectedItem = item;
                        }
                        continue;
                    }
                    // With no remembered id, later accounts overwrite earlier ones, so the last
                    // account with assemblies is chosen: for A (none), B and C (both with
                    // assemblies), C is chosen.
                    if (accountInfo.AssemblyInfos.Any())
                    {
                        lastSelectedItem = item;
                    }
                }

                // Reached mainly when the remembered id no longer exists; this picks the first
                // account with assemblies instead, which is B in the same example.
                if (lastSelectedItem == null)
                {
                    foreach (SelectOption<OrigDllAccountInfo> kv in accountComboBox.Items)
                    {
                        var data = kv.Value;
                        // The blank entry has not been added yet, so every kv.Value here is an
                        // account.
                        if (lastSelectedItem == null && data.AssemblyInfos.Any())
                        {
                            lastSelectedItem = kv;
                        }
                    }
                }

                // If no account has assemblies but there are several, the first one is used.
                if (lastSelectedItem == null && config.LanroVikAccountInfos.Count > 1)
                {
                    lastSelectedItem = (SelectOption<OrigDllAccountInfo>)accountComboBox.Items[0];
                }

                // A blank entry with a null value always ends the list, giving a "no account"
                // choice.
                SelectOption<OrigDllAccountInfo> blankItem = new SelectOption<OrigDllAccountInfo>("", null);
                accountComboBox.Items.Add(blankItem);
                // Count 2 means exactly one account plus the blank entry, and that account is
                // selected even if it does not match the remembered id. With no accounts, the
                // count is 1 and the blank entry is selected.
                if (accountComboBox.Items.Count == 2)
                {
                    accountComboBox.SelectedItem = accountComboBox.Items[0];
                }
                else
                {
                    accountComboBox.SelectedItem = lastSelectedItem ?? blankItem;
                }

                // Needed here because the selection handler returns early while the rebuild flag
                // is set.
                refreshListView();
            }
            catch (Exception ex)
            {
                // A failure partway leaves the list partly rebuilt and puts the message in the
                // status line.
                ShowStatus(ex.Message, LogLevel.Error);
            }
            finally
            {
                if (wasRebuilding == false)
                {
                    isRebuildingAccounts = false;
                }
            }
        }
        #endregion

        #region ………………………… refreshListView ………………………………

        /// <summary>
        /// Lists the file locations of the selected account's assemblies; the blank entry lists
        /// none.
        /// </summary>
        private void refreshListView()
        {
            // Cleared first, so the blank entry leaves the list empty.
            assemblyListBox.Items.Clear();
            var account = GetSelectedAccount();
            if (account == null)
            {
                return;
            }
            foreach (var assemblyInfo in account.AssemblyInfos)
            {
                // One line per assembly in configuration order; repeated locations appear as many
                // times as they occur.
                assemblyListBox.Items.Add(assemblyInfo.FileLocation);
            }
        }

        #endregion
    }
}

/*
 * A Windows Forms window that loads the proxy DLL computer configuration from its file, lists its
 * accounts in a drop-down and fills the edit boxes from the chosen account. TryReloadConfig and
 * the reload link both replace the shared config and then rebuild the list through
 * LoadAccountList. LoadAccountList calls ShowSelectedAccount, which reads the chosen entry through
 * GetSelectedAccount. The isBusy flag is shared by these steps, so selection events raised while
 * the controls are being filled are ignored. Status messages go through ShowStatus, which starts a
 * timer that blinks the text colour and can be copied to the clipboard.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Windows.Forms;
using Choices;
using BrivaRia.LanroVik.ProxyDll.Utilities;
using ServiceTasks;

namespace BrivaRia.LanroVik.ProxyDllComputer.ConfigurationsManager
{
    [SuppressMessage("Sonar", "S2292:Trivial properties should be auto-implemented", Justification = "<Pending>")]
    public partial class Main : Form
    {
        /// <summary>
        /// Set while the list or the detail controls are being filled. OnAccountSelectionChanged
        /// returns early while it is true, so setting SelectedItem in code does not start a second
        /// display.
        /// </summary>
        bool isBusy = false;
        ProxyDll.BusinessLogic.ProxyDllComputerConfig config = null;
        /// <summary>
        /// Starts at MinValue, so the first TryReloadConfig loads the file whenever the file
        /// reports any later save time.
        /// </summary>
        System.DateTime lastConfigSaveTime = System.DateTime.MinValue;
        /// <summary>
        /// Remembers the account shown last, so LoadAccountList can select it again after the list
        /// is rebuilt. It is null when the add-new entry was shown or the account has no id.
        /// </summary>
        Guid? previousAccountId = null;
        Guid? lastAssemblyId = null;
        /// <summary>
        /// The status text, level and time are stored apart from statusBox because the copy buttons
        /// and the blink timer read them after ShowStatus returns.
        /// </summary>
        string statusText;
        LogLevels.LogLevel statusLevel = LogLevels.LogLevel.Message;
        DateTime statusTime;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label titleLabel;
        private System.Windows.Forms.PictureBox refreshIcon;
        private System.Windows.Forms.Panel detailsPanel;
        private System.Windows.Forms.ComboBox accountList;
        private System.Windows.Forms.Label accountLabel;
        private System.Windows.Forms.Button newAccountButton;
        private System.Windows.Forms.Button closeButton;
        private System.Windows.Forms.Label remotingLabel;
        private System.Windows.Forms.TextBox computerNameTextBox;
        private System.Windows.Forms.PictureBox remotingIcon;
        private System.Windows.Forms.TextBox apiKeyBox;
        private System.Windows.Forms.TextBox accountNameBox;
        private System.Windows.Forms.Button testButton;
        private System.Windows.Forms.Label apiKeyLabel;
        private System.Windows.Forms.Label nameLabel;
        private System.Windows.Forms.Label idLabel;
        private System.Windows.Forms.Button deleteButton;
        private System.Windows.Forms.CheckBox accountActiveCheckBox;
        private System.Windows.Forms.Button applyButton;
        private System.Windows.Forms.Panel footerPanel;
        private System.Windows.Forms.PictureBox footerIcon;
        private System.Windows.Forms.Label serviceLabel;
        private System.Windows.Forms.ComboBox assemblyComboBox;
        private System.Windows.Forms.Label assemblyLabel;
        private System.Windows.Forms.TextBox assemblyBox;
        private System.Windows.Forms.Label origFileLocationLabel;
        private System.Windows.Forms.PictureBox assemblyIcon;
        private System.Windows.Forms.Label fileLocationLabel;
        private System.Windows.Forms.Label hintLabel;
        private System.Windows.Forms.TextBox portBox;
        private System.Windows.Forms.TextBox fileLocationTextBox;
        private System.Windows.Forms.Button generateNameButton;
        private System.Windows.Forms.CheckBox activeCheckBox;
        private System.Windows.Forms.Button editServiceNameButton;
        private System.Windows.Forms.Button removeAssemblyButton;
        private System.Windows.Forms.ToolTip toolTip;
        private System.Windows.Forms.TextBox statusBox;
        private System.Windows.Forms.Button copyButton;
        private System.Windows.Forms.Button copyTextButton;
        private System.Windows.Forms.Button chooseFileButton;
        private System.Windows.Forms.Timer statusTimer;
        private System.Windows.Forms.Timer blinkTimer;
        private System.Windows.Forms.TextBox accountIdBox;
        private System.Windows.Forms.LinkLabel reloadLink;
        private System.Windows.Forms.Button logButton;
        private System.Windows.Forms.PictureBox markerIcon;

        public Main()
        {
            InitializeComponent();

            // Each hint is set once here, and the texts come from KeyString.
            toolTip.SetToolTip(closeButton, $"{KeyString.LoadConfigFileAndSettingHint}");
            toolTip.SetToolTip(newAccountButton, $"{KeyString.LoadUISettingHint}");
            toolTip.SetToolTip(testButton, KeyString.AddSettingHint);
            toolTip.SetToolTip(removeAssemblyButton, $"{KeyString.DeleteSettingHint}");
            toolTip.SetToolTip(chooseFileButton, $"{KeyString.ApplySettingHint}");
            toolTip.SetToolTip(deleteButton, $"{KeyString.DeleteSettingHint}");
        }
        private void PositionMarker(object sender, EventArgs e)
        {
            // The marker sits 3 pixels outside the computer name box on every side, as a frame.
            // For example, a box at (100, 50) sized 200×20 gives a marker at (97, 47) sized
            // 206×26.
            markerIcon.Location = new Point(computerNameTextBox.Location.X - 3, computerNameTextBox.Location.Y - 3);
            markerIcon.Size = new Size(computerNameTextBox.Width + 6, computerNameTextBox.Height + 6);
            // The form height is set again from PreferredSize so the form follows the layout after
            // the marker moves.
            Height = PreferredSize.Height;
        }
        private void OnFormShown(object sender, EventArgs e)
        {
        }
        private void OnFormClosed(object sender, EventArgs e)
        {
        }
        private bool TryReloadConfig()
        {
            bool isUnchanged;
            // A zero timeout only probes the lock; on failure it logs, then waits up to 15 seconds.
            // The outcome of that longer wait is not checked, so loading goes ahead either way.
            if (TaskRegistrar.WaitForFileAccess("ConfigurationsManager.lock", 0) == false)
            {
                DiagnosticsLog.Logger.Write($"{Constants.McStrings.ConfigFileLocked}: {15}, {Constants.McStrings.ConfigFileLocked}");
                TaskRegistrar.WaitForFileAccess("ConfigurationsManager.lock", 15);
                DiagnosticsLog.Logger.Flush();
            }
            // Returns true when the file's save time is not later than the last one loaded. In
            // that case config, the list and the status are left as they are. A file saved at
            // 10:05 after a load at 10:00 is reloaded, and lastConfigSaveTime then becomes 10:05.
            DateTime configFileSaveTime = ProxyDll.BusinessLogic.ProxyDllComputerConfig.GetConfigFileSaveTime();
            if (configFileSaveTime > lastConfigSaveTime)
            {
                config = ProxyDll.BusinessLogic.ProxyDllComputerConfig.LoadFromFile();
                lastConfigSaveTime = configFileSaveTime;
                LoadAccountList();
                ShowStatus("Configuration loaded from new file changed.", LogLevels.LogLevel.Warning);
                isUnchanged = false;
            }
            else
            {
                isUnchanged = true;
            }
            // The lock file is removed on both paths: left in place, it would make the next call
            // wait for it (TaskRegistrar counts that wait in seconds) with nothing to remove it.
            TaskRegistrar.RemoveFileQuietly("ConfigurationsManager.lock");
            return isUnchanged;
        }
        private void OnReloadLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // This reloads unconditionally, whatever the save time, and does not use the lock file
            // that TryReloadConfig waits on.
            config = ProxyDll.BusinessLogic.ProxyDllComputerConfig.LoadFromFile();
            // Recording the save time here makes a later TryReloadConfig report unchanged until
            // the file is saved again.
            lastConfigSaveTime = ProxyDll.BusinessLogic.ProxyDllComputerConfig.GetConfigFileSaveTime();
            LoadAccountList();
            ShowStatus("Configuration file loaded.");
        }
        private void ShowStatus(string statusText, LogLevels.LogLevel messageLevel = LogLevels.LogLevel.Message)
        {
            statusBox.Text = statusText;
            this.statusText = statusText;
            statusLevel = messageLevel;
            // Only these three levels set colours. Any other level keeps the colours left by the
            // previous message, although the text and level are still replaced.
            if (messageLevel == LogLevels.LogLevel.Message)
            {
                statusBox.BackColor = Constants.McColors.White;
                statusBox.ForeColor = Constants.McColors.LightSkyBlue;
            }
            else if (messageLevel == LogLevels.LogLevel.Warning)
            {
                statusBox.BackColor = Constants.McColors.White;
                statusBox.ForeColor = Constants.McColors.DarkOrange;
            }
            else if (messageLevel == LogLevels.LogLevel.Error)
            {
                statusBox.BackColor = Constants.McColors.Red;
                statusBox.ForeColor = Constants.McColors.DarkOrange;
            }
            // The time is taken when the message is shown. OnStatusTimerTick measures its 5-second
            // blink from this value, and a new message restarts it.
            statusTime = DateTime.Now;
            statusTimer.Enabled = true;
        }
        private void OnCopyTextClicked(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(statusText) == false)
            {
                Clipboard.SetText(statusText);
            }
        }
        private void OnCopyStatusClicked(object sender, EventArgs e)
        {
            // Copies text and level together as one entry. OnCopyTextClicked copies only the plain
            // text and skips an empty status.
            Clipboard.SetDataObject(new ClipboardPayloads.ClipboardEntry(statusText, statusLevel));
        }
        private void OnStatusTimerTick(object sender, EventArgs e)
        {
            // Message level settles on LightSkyBlue and every other level settles on DarkOrange.
            // An Error keeps its red background all the same.
            Color displayColor = statusLevel == LogLevels.LogLevel.Message ? Constants.McColors.LightSkyBlue : Constants.McColors.DarkOrange;
            TimeSpan bufferTime = (DateTime.Now - statusTime);
            // After more than 5 seconds the timer turns itself off and leaves the settled colour,
            // so blinking stops until the next ShowStatus.
            if (bufferTime.TotalSeconds > 5.0d)
            {
                statusTimer.Enabled = false;
                statusBox.ForeColor = displayColor;
                return;
            }
            else if (statusBox.ForeColor == Constants.McColors.LightSkyBlue)
            {
                // For a Message the colour alternates LightSkyBlue → DarkGray → LightSkyBlue. For
                // a Warning or Error it alternates LightSkyBlue → DarkOrange, changing on each
                // tick.
                statusBox.ForeColor = displayColor == Constants.McColors.LightSkyBlue ? Constants.McColors.DarkGray : displayColor;
            }
            else
            {
                statusBox.ForeColor = Constants.McColors.LightSkyBlue;
            }
        }

        private ProxyDll.BusinessLogic.ProxyDllAccountInfo? GetSelectedAccount()
        {

            // The entry is cast back to the Choice wrapper that LoadAccountList puts in the list,
            // and Value holds the account.
            Choice<ProxyDll.BusinessLogic.ProxyDllAccountInfo>? selItem = (Choice<ProxyDll.BusinessLogic.ProxyDllAccountInfo>?)accountList.SelectedItem;
            if (selItem == null)
            {
                // With nothing chosen, the first entry is taken and selected. Because
                // LoadAccountList always appends the add-new entry before calling
                // ShowSelectedAccount, the list has at least one entry at that point.
                selItem = (Choice<ProxyDll.BusinessLogic.ProxyDllAccountInfo>)accountList.Items[0];
                accountList.SelectedItem = selItem;
            }
            // This is null for the add-new entry, which LoadAccountList creates with a null value.
            return selItem.Value;
        }

        private void LoadAccountList()
        {
            // The earlier flag value is kept so that a nested call leaves isBusy set. Only the
            // outermost caller clears it in finally.
            bool updatingControls = isBusy;
            isBusy = true;
            try
            {
                accountList.Items.Clear();
                Choice<ProxyDll.BusinessLogic.ProxyDllAccountInfo>? selectedItem = null;
                foreach (ProxyDll.BusinessLogic.ProxyDllAccountInfo accountInfo in config.LanroVikAccountInfos)
                {
                    // The label is the account name, followed by the id in parentheses when one
                    // exists, for example "Sales (1b4e…)"; an account without an id shows only its
                    // name.
                    Choice<ProxyDll.BusinessLogic.ProxyDllAccountInfo> item = new($"{accountInfo.AccountName}" +
                        $"{(accountInfo.AccountId.HasValue ? $" ({accountInfo.AccountId.Value})" : "")}", accountInfo);
                    _ = accountList.Items.Add(item);
                    // A match with the previously shown account always wins and replaces an
                    // earlier pick. Otherwise the first account with a service name and at least
                    // one assembly is chosen.
                    if ((previousAccountId != null && previousAccountId == accountInfo.AccountId) ||
                        (selectedItem == null && accountInfo.InstantRemotingServiceName != null && accountInfo.AssemblyInfos.Count > 0))
                    {
                        selectedItem = item;
                    }
                }
                if (selectedItem == null)
                {
                    // The second pass relaxes the rule to the first account that has a service
                    // name, even with no assemblies.
                    foreach (object obj in accountList.Items)
                    {
                        ProxyDll.BusinessLogic.ProxyDllAccountInfo accountInfo = ((Choice<ProxyDll.BusinessLogic.ProxyDllAccountInfo>)obj).Value;
                        if (selectedItem == null && accountInfo.InstantRemotingServiceName != null)
                        {
                            selectedItem = (Choice<ProxyDll.BusinessLogic.ProxyDllAccountInfo>)obj;
                        }
                    }
                }
                if (selectedItem == null)
                {
                    // With more than one account and none chosen yet, the first account is used.
                    // With zero accounts or exactly one, selectedItem stays null here.
                    if (config.LanroVikAccountInfos.Count > 1)
                    {
                        selectedItem = (Choice<ProxyDll.BusinessLogic.ProxyDllAccountInfo>)accountList.Items[0];
                    }
                }
                Choice<ProxyDll.BusinessLogic.ProxyDllAccountInfo> selItem = new($"{Constants.Key.AddNewAccount}", null);
                _ = accountList.Items.Add(selItem);
                // A count of 2 means exactly one account plus the add-new entry, so that single
                // account is shown whatever the rules above chose.
                if (accountList.Items.Count == 2)
                {
                    accountList.SelectedItem = accountList.Items[0];
                }
                else
                {
                    // With no accounts, or with no pick from several, the add-new entry is
                    // selected and the detail boxes are reset.
                    accountList.SelectedItem = selectedItem ?? selItem;
                }
                // Setting SelectedItem above raises the change event while isBusy is set, and that
                // event is skipped. So the details are shown by calling ShowSelectedAccount
                // directly.
                ShowSelectedAccount();
            }
            catch (Exception ex)
            {
                ShowStatus(ex.GetExceptionDetail(), LogLevels.LogLevel.Error);
            }
            finally
            {
                if (updatingControls == false)
                {
                    isBusy = false;
                }
            }
        }
        private void ShowSelectedAccount()
        {
            bool updatingControls = isBusy;
            isBusy = true;
            try
            {
                ProxyDll.BusinessLogic.ProxyDllAccountInfo data = GetSelectedAccount();
                // Null means the add-new entry is selected.
                if (data == null)
                {
                    ResetInputs(null, null);
                }
                else
                {
                    accountIdBox.Text = $"{(data.AccountId)}";
                    accountNameBox.Text = data.AccountName;
                    apiKeyBox.Text = $"{data.AccountApiKey}";
                    computerNameTextBox.Text = $"{data.InstantRemotingServiceName}";
                    accountActiveCheckBox.Checked = data.Active;
                    if (accountActiveCheckBox.Checked == true)
                    {
                        accountActiveCheckBox.BackColor = Constants.McColors.White;
                    }
                    else
                    {
                        accountActiveCheckBox.BackColor = Constants.McColors.Red;
                    }

                    // An account without an id counts as new. Its id, name and key stay editable
                    // and newAccountButton is hidden. An account with an id gets read-only fields
                    // and a visible button.
                    bool isEmpty = !data.AccountId.HasValue;
                    accountIdBox.ReadOnly = accountNameBox.ReadOnly = apiKeyBox.ReadOnly = !isEmpty;
                    newAccountButton.Visible = newAccountButton.Enabled = !isEmpty;
                }
                // The id is stored even when it is null, so after selecting the add-new entry a
                // reload does not reselect any particular account through the id match.
                previousAccountId = data?.AccountId;
                // This is called for the add-new entry too, with a null account.
                ShowAccountAssemblies(data);
            }
            catch (Exception ex)
            {
                ShowStatus(ex.GetExceptionDetail(), LogLevels.LogLevel.Error);
            }
            finally
            {
                if (updatingControls == false)
                {
                    isBusy = false;
                }
            }
        }

        private void OnAccountSelectionChanged(object sender, EventArgs e)
        {
            // Skips the change while a load or display is in progress, so it cannot overwrite
            // controls halfway through an update.
            if (isBusy == true) return;
            ShowSelectedAccount();
        }
    }
}

/*
 * Handles three actions of the configuration form: testing a remote connection, removing the
 * selected assembly entry and switching that entry's active flag. The two edits share the isBusy
 * flag. Each edit re-reads the config through TryReloadConfig before changing it, then saves it,
 * stores the file's save time in lastConfigSaveTime and reports through ShowStatus. Exceptions
 * inside each action are caught and shown as an error status instead of propagating. The edits
 * also remove a file through TaskRegistrar.RemoveFileQuietly in their finally blocks.
 */
using System;
using System.Windows.Forms;
using BrivaRia.LanroVik.InstantRemoting;
using BrivaRia.LanroVik.ProxyDll.BusinessLogic;

namespace BrivaRia.LanroVik.ProxyDllComputer.ConfigurationsManager {
    public partial class Main : Form {
        /// <summary>
        /// The client stays null if the account id is malformed or either factory throws, and the
        /// finally block still hands that null client to the closer.
        /// </summary>
        private async void TestConnection() {
            InstantRemotingClient client = null;
            try {
                try {
                    Guid? accountId = null;
                    // An empty box means no account. Any other text must parse as a Guid;
                    // otherwise the FormatException is caught below and shown as an error, and no
                    // client is created.
                    if (accountIdBox.Text != "") {
                        accountId = new Guid(accountIdBox.Text);
                    }

                    string apiKey = null;
                    if (apiKeyBox != null) {
                        apiKey = apiKeyBox.Text;
                    }

                    // With an account id, the account-specific factory is used and receives the
                    // key, which may be null. Without one, the key is ignored and the plain
                    // factory is called.
                    if (accountId.HasValue) {
                        client = await InstantRemotingClient.CreateForAccountAsync(accountId.Value, apiKey);
                    } else {
                        client = await InstantRemotingClient.CreateAsync();
                    }

                    ShowStatus(StringTable.ConstantsReader.GetString(-1066333535 ^ -1066311731), LogLevels.LogLevel.Message);
                } catch (Exception ex) {
                    ShowStatus(ex.Message, LogLevels.LogLevel.Error);
                }
            } finally {
                // This runs on success and on error, so any client that was created is closed once
                // the test ends.
                await InstantRemotingClient.CloseAsync(client);
            }
        }

        private async void RemoveSelectedAssembly() {
            // Keeping the previous value means a call made while already busy leaves the flag set
            // for the outer operation. The finally block clears it only when this call was the one
            // that set it.
            bool wasBusy = isBusy;
            isBusy = true;
            try {
                try {
                    ProxyDllAssemblyInfo assembly = GetSelectedAssembly();
                    if (assembly == null) {
                        return;
                    }

                    // Declining the confirmation leaves the config untouched. The finally block
                    // still restores isBusy and removes the file.
                    if (MessageBox.Show(StringTable.ConstantsReader.GetString(838898288 ^ 838911978), StringTable.ConstantsReader.GetString(-921085237 >> 5 ^ -28795698), MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) == DialogResult.No) {
                        return;
                    }

                    // If TryReloadConfig reports failure, the removal is abandoned before anything
                    // is changed or saved.
                    if (!TryReloadConfig()) {
                        return;
                    }

                    GetSelectedAccount().RemoveAssemblyInfo(assembly);
                    await config.Save();
                    LoadAccountList();
                    // This is read after the save, so lastConfigSaveTime matches the file as this
                    // call wrote it.
                    lastConfigSaveTime = ProxyDllComputerConfig.GetConfigFileSaveTime();
                    ShowStatus(StringTable.ConstantsReader.GetString(-1820524299 >> 6 ^ -28465933), LogLevels.LogLevel.Message);
                } catch (Exception ex) {
                    ShowStatus(ex.Message, LogLevels.LogLevel.Error);
                }
            } finally {
                if (!wasBusy) {
                    isBusy = false;
                }

                ServiceTasks.TaskRegistrar.RemoveFileQuietly(StringTable.ConstantsReader.GetString(1607250733 ^ 1607247889));
            }
        }

        private async void UpdateActiveState() {
            // Any call arriving while the dialog is open or the box is being reset returns here
            // and does nothing.
            if (isBusy) {
                return;
            }

            isBusy = true;
            // Only unchecking asks for confirmation. Answering No puts the check back, so the save
            // below stores true.
            if (!activeCheckBox.Checked && MessageBox.Show(StringTable.ConstantsReader.GetString(-625437049 ^ -625426221), StringTable.ConstantsReader.GetString(-921085237 >> 5 ^ -28795412), MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) == DialogResult.No) {
                activeCheckBox.Checked = true;
            }

            if (activeCheckBox.Checked) {
                activeCheckBox.ForeColor = Color.Green;
            } else {
                activeCheckBox.ForeColor = Color.Red;
            }

            // The flag is cleared before the awaited save, unlike in RemoveSelectedAssembly, so
            // other edits are not blocked while the save runs.
            isBusy = false;
            try {
                if (!TryReloadConfig()) {
                    return;
                }

                GetSelectedAssembly().Active = activeCheckBox.Checked;
                await config.Save();
                lastConfigSaveTime = ProxyDllComputerConfig.GetConfigFileSaveTime();
                // The message joins three table strings, and the middle one is picked by the new
                // checked state.
                ShowStatus(string.Concat(StringTable.ConstantsReader.GetString(-996371617 ^ -996359123), activeCheckBox.Checked ? StringTable.ConstantsReader.GetString(-1059103058 ^ -716650749 ^ 362270217) : StringTable.ConstantsReader.GetString(-296704058 ^ -296685492), StringTable.ConstantsReader.GetString(-2097865687 ^ -2097865347)), LogLevels.LogLevel.Message);
            } catch (Exception ex) {
                ShowStatus(ex.Message, LogLevels.LogLevel.Error);
            } finally {
                ServiceTasks.TaskRegistrar.RemoveFileQuietly(StringTable.ConstantsReader.GetString(unchecked(923648438 + 523741834) ^ 1447393148));
            }
        }
    }
}

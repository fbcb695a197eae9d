using Choices;
using BrivaRia.LanroVik.ProxyDll.BusinessLogic;
using TextTransforms;

namespace BrivaRia.LanroVik.ProxyDllComputer.ConfigurationsManager;

public partial class Main : Form
{
  private void ResetInputs(
    object sender,
    EventArgs e)
  {
    accountIdBox.Text = "";
    accountNameBox.Text = "";
    apiKeyBox.Text = "";
    computerNameTextBox.Text = "";
    accountActiveCheckBox.Checked = true;
    accountIdBox.ReadOnly = false;
    accountNameBox.ReadOnly = false;
    apiKeyBox.ReadOnly = false;
    accountActiveCheckBox.ForeColor = Color.Green;
    newAccountButton.Enabled = false;

    // Save and restore the flag instead of clearing it, so a caller that is already busy stays
    // busy after this returns.
    var prev = isBusy;
    isBusy = true;
    // This needs at least one account in the list, because index Count - 1 is out of range when
    // the list is empty. The flag stops the selection change from triggering its handlers.
    accountList.SelectedItem = accountList.Items[accountList.Items.Count - 1];
    isBusy = prev;
  }

  private void ToggleActivation(
    object sender,
    EventArgs e)
  {
    if (isBusy)
      return;

    // Raising the flag first means setting Checked back to true below does not ask for
    // confirmation a second time.
    isBusy = true;
    if (!accountActiveCheckBox.Checked)
    {
      // Only unchecking needs confirmation. Answering No puts the box back to checked.
      if (MessageBox.Show(StringTable.ConstantsReader.GetString(-1098031030 ^ -1098038872), StringTable.ConstantsReader.GetString(213229107 ^ 213236997), MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No)
        accountActiveCheckBox.Checked = true;
    }

    if (accountActiveCheckBox.Checked)
      accountActiveCheckBox.ForeColor = Color.Green;
    else
      accountActiveCheckBox.ForeColor = Color.Red;

    // This handler is not wrapped in try/finally, so an exception before this line would leave
    // isBusy set to true.
    isBusy = false;
  }

  /// <summary>
  /// If nothing is selected, the first item is selected and returned. Returns null only when the
  /// combo box is empty.
  /// </summary>
  private ProxyDllAssemblyInfo GetSelectedAssembly()
  {
    var selectedAssemblyWrapper = (Choice<ProxyDllAssemblyInfo>)assemblyComboBox.SelectedItem;
    if (assemblyComboBox.Items.Count > 0)
    {
      // Setting SelectedItem here fires the selection handler unless the caller has already set
      // isBusy.
      if (selectedAssemblyWrapper == null)
      {
        selectedAssemblyWrapper = (Choice<ProxyDllAssemblyInfo>)assemblyComboBox.Items[0];
        assemblyComboBox.SelectedItem = selectedAssemblyWrapper;
      }
      return selectedAssemblyWrapper.Value;
    }
    else
      return null;
  }

  /// <summary>
  /// An assembly whose GUID equals lastAssemblyId is preferred, and a later match replaces an
  /// earlier one. Otherwise the first assembly with no FileLocation is chosen. With no match, the
  /// selection is left empty, so GetSelectedAssembly falls back to the first item.
  /// </summary>
  private void ShowAccountAssemblies(ProxyDllAccountInfo account)
  {
    var prev = isBusy;
    isBusy = true;
    try
    {
      assemblyComboBox.Items.Clear();
      Choice<ProxyDllAssemblyInfo> selectedAssemblyWrapper = null;

      if (account != null)
      {
        // For each assembly of the account
        foreach (var assembly in account.AssemblyInfos)
        {
          var wrapper = new Choice<ProxyDllAssemblyInfo>(assembly.FileLocation != null
            ? string.Concat(StringTable.ConstantsReader.GetString(-1144150775 ^ -1144158587), assembly.FileLocation)
            : string.Concat(StringTable.ConstantsReader.GetString(unchecked(-89533566 - 1381556121) ^ -1471098749), assembly.TempFileLocation), assembly);
          assemblyComboBox.Items.Add(wrapper);

          // Set selected assembly
          if ((lastAssemblyId != null && assembly.AssemblyGuid == lastAssemblyId) || (selectedAssemblyWrapper == null && assembly.FileLocation == null))
            selectedAssemblyWrapper = wrapper;
        }

        // Select item
        if (selectedAssemblyWrapper != null)
          assemblyComboBox.SelectedItem = selectedAssemblyWrapper;

        // The footer is usable only when the account has a service name. It is also disabled when
        // account is null.
        footerPanel.Enabled = !string.IsNullOrEmpty(account.InstantRemotingServiceName);
      }
      else
      {
        footerPanel.Enabled = false;
      }

      // If only one proxy DLL computer assembly is shown then select it
      if (assemblyComboBox.Items.Count == 1)
        assemblyComboBox.SelectedItem = assemblyComboBox.Items[0];

      ShowSelectedAssembly();
    }
    catch (Exception e)
    {
      ShowStatus(e.ToString(), LogLevels.LogLevel.Error);
    }
    finally
    {
      isBusy = prev;
    }
  }

  private void ShowSelectedAssembly()
  {
    var prev = isBusy;
    isBusy = true;
    try
    {
      var selectedAssembly = GetSelectedAssembly();
      if (selectedAssembly != null)
      {
        // Enabled
        chooseFileButton.Enabled = true;

        // Set current configuration
        assemblyBox.Text = selectedAssembly.FileLocationOnOrigComputer;
        fileLocationTextBox.Text = selectedAssembly.FileLocation;
        string origFilePath = null;
        // The path is read from the file only if the file exists. Otherwise the stored name is
        // shown.
        if (File.Exists(selectedAssembly.FileLocation))
          origFilePath = TextHelper.ExtractValue(selectedAssembly.FileLocation);
        // A value read from the file is shown in grey only if it ends with the stored service
        // name. A value that does not match falls back to the stored name.
        if (origFilePath != null && origFilePath.EndsWith(selectedAssembly.OrigDllInstantRemotingServiceName))
        {
          serviceNameTextBox.Text = origFilePath;
          serviceNameTextBox.ForeColor = SystemColors.GrayText;
          toolTip.SetToolTip(serviceNameTextBox, $"{StringTable.ConstantsReader.GetString(-1774052184 ^ -1774043380)}{StringTable.ConstantsReader.GetString(266289785 ^ 266289893)}{selectedAssembly.OrigDllInstantRemotingServiceName}{StringTable.ConstantsReader.GetString(-1107450811 ^ -1107460033)}{StringTable.ConstantsReader.GetString(unchecked(1423158410 - -1964689873) ^ -907118905)}{origFilePath}{StringTable.ConstantsReader.GetString(-196086424 << 2 ^ -784338784)}{StringTable.ConstantsReader.GetString(785599461 ^ 785608297)}");
        }
        else
        {
          serviceNameTextBox.Text = selectedAssembly.OrigDllInstantRemotingServiceName;
          serviceNameTextBox.ForeColor = SystemColors.WindowText;
          toolTip.SetToolTip(serviceNameTextBox, null);
        }
        activeCheckBox.Checked = selectedAssembly.Active;
        if (activeCheckBox.Checked)
          activeCheckBox.ForeColor = Color.Green;
        else
          activeCheckBox.ForeColor = Color.Red;

        // While FileLocation is null, the timer keeps firing ToggleFileLocationColor, which alternates the
        // text colour. Once a location exists, the colour is reset to normal.
        blinkTimer.Enabled = selectedAssembly.FileLocation == null;
        if (!blinkTimer.Enabled)
          fileLocationTextBox.ForeColor = SystemColors.WindowText;
      }
      else
      {
        // Disabled
        chooseFileButton.Enabled = false;

        // Set current configuration
        assemblyBox.Text = "";
        fileLocationTextBox.Text = "";
        serviceNameTextBox.Text = "";
        activeCheckBox.Checked = true;
        activeCheckBox.ForeColor = Color.Green;
        blinkTimer.Enabled = false;
        fileLocationTextBox.ForeColor = SystemColors.WindowText;
      }

      serviceNameTextBox.ReadOnly = true;
      // Storing the GUID lets ShowAccountAssemblies select the same assembly again after a reload.
      // It becomes null when nothing is selected.
      lastAssemblyId = selectedAssembly?.AssemblyGuid;
    }
    catch (Exception e)
    {
      ShowStatus(e.ToString(), LogLevels.LogLevel.Error);
    }
    finally
    {
      isBusy = prev;
    }
  }

  private void OnSelectionChanged(
    object sender,
    EventArgs e)
  {
    // This skips changes made in code while another method holds the flag.
    if (isBusy)
      return;
    ShowSelectedAssembly();
  }

  private void GenerateServiceName(
    object sender,
    EventArgs e)
  {
    // A fresh GUID, upper-cased, with every occurrence of the table string removed.
    computerNameTextBox.Text = Guid.NewGuid().ToString().Replace(StringTable.ConstantsReader.GetString(-1192969294 ^ -1192973764), "").ToUpper();
  }

  private void ToggleFileLocationColor(
    object sender,
    EventArgs e)
  {
    if (fileLocationTextBox.ForeColor == SystemColors.WindowText)
      fileLocationTextBox.ForeColor = Color.OrangeRed;
    else
      fileLocationTextBox.ForeColor = SystemColors.WindowText;
  }

  /// <summary>
  /// After the user confirms, the service name becomes editable. SaveServiceName does nothing until
  /// this has happened.
  /// </summary>
  private void UnlockServiceName(
    object sender,
    EventArgs e)
  {
    if (GetSelectedAssembly() == null)
      return;
    if (MessageBox.Show(StringTable.ConstantsReader.GetString(-40850988 ^ -40858572), StringTable.ConstantsReader.GetString(unchecked(-896946201 + 442092579) ^ -454862162), MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No)
      return;

    serviceNameTextBox.ReadOnly = false;
    serviceNameTextBox.ForeColor = Color.Blue;
  }

  private void SaveServiceName(
    object sender,
    EventArgs e)
  {
    if (serviceNameTextBox.ReadOnly)
      return;

    if (string.IsNullOrEmpty(serviceNameTextBox.Text))
    {
      MessageBox.Show(StringTable.ConstantsReader.GetString(1684546638 ^ 1684538012), StringTable.ConstantsReader.GetString(-921085237 >> 5 ^ -28775384), MessageBoxButtons.OK, MessageBoxIcon.Error);
      return;
    }

    try
    {
      // Called only for validation, since it throws on a malformed path. The result is discarded.
      Path.GetFullPath(serviceNameTextBox.Text);
    }
    catch
    {
      MessageBox.Show(StringTable.ConstantsReader.GetString(-1233879671 << 5 ^ -829450692) + serviceNameTextBox.Text + StringTable.ConstantsReader.GetString(-397859096 ^ 1287621585 ^ -1527338673), StringTable.ConstantsReader.GetString(-848574199 ^ -848564683), MessageBoxButtons.OK, MessageBoxIcon.Error);
      return;
    }

    try
    {
      TextHelper.ApplyEntry(GetSelectedAssembly().FileLocation, serviceNameTextBox.Text);
      // The list is reloaded so the new entry read back from the file is what gets displayed.
      LoadAccountList();
      ShowStatus(StringTable.ConstantsReader.GetString(1832066365 ^ 1832073829), LogLevels.LogLevel.Message);
    }
    catch (Exception ex)
    {
      ShowStatus(ex.ToString(), LogLevels.LogLevel.Error);
    }
  }
}

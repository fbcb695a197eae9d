namespace BrivaRia.LanroVik.ProxyDllComputer.ConfigurationsManager
{
    partial class Main
    {
        /// <summary>
        /// The window's layout: the account in the upper panel, its assemblies in the lower panel
        /// (footerPanel), the status line at the bottom. Each handler is wired to the control it
        /// serves; closeButton carries a tool tip but no code handles it, so it stays hidden.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.titleLabel = new System.Windows.Forms.Label();
            this.accountLabel = new System.Windows.Forms.Label();
            this.accountList = new System.Windows.Forms.ComboBox();
            this.newAccountButton = new System.Windows.Forms.Button();
            this.deleteButton = new System.Windows.Forms.Button();
            this.idLabel = new System.Windows.Forms.Label();
            this.accountIdBox = new System.Windows.Forms.TextBox();
            this.nameLabel = new System.Windows.Forms.Label();
            this.accountNameBox = new System.Windows.Forms.TextBox();
            this.apiKeyLabel = new System.Windows.Forms.Label();
            this.apiKeyBox = new System.Windows.Forms.TextBox();
            this.testButton = new System.Windows.Forms.Button();
            this.remotingLabel = new System.Windows.Forms.Label();
            this.computerNameTextBox = new System.Windows.Forms.TextBox();
            this.markerIcon = new System.Windows.Forms.PictureBox();
            this.generateNameButton = new System.Windows.Forms.Button();
            this.accountActiveCheckBox = new System.Windows.Forms.CheckBox();
            this.applyButton = new System.Windows.Forms.Button();
            this.assemblyLabel = new System.Windows.Forms.Label();
            this.assemblyComboBox = new System.Windows.Forms.ComboBox();
            this.removeAssemblyButton = new System.Windows.Forms.Button();
            this.fileLocationLabel = new System.Windows.Forms.Label();
            this.fileLocationTextBox = new System.Windows.Forms.TextBox();
            this.chooseFileButton = new System.Windows.Forms.Button();
            this.origFileLocationLabel = new System.Windows.Forms.Label();
            this.assemblyBox = new System.Windows.Forms.TextBox();
            this.serviceLabel = new System.Windows.Forms.Label();
            this.serviceNameTextBox = new System.Windows.Forms.TextBox();
            this.editServiceNameButton = new System.Windows.Forms.Button();
            this.activeCheckBox = new System.Windows.Forms.CheckBox();
            this.detailsPanel = new System.Windows.Forms.Panel();
            this.footerPanel = new System.Windows.Forms.Panel();
            this.statusBox = new System.Windows.Forms.TextBox();
            this.copyButton = new System.Windows.Forms.Button();
            this.copyTextButton = new System.Windows.Forms.Button();
            this.closeButton = new System.Windows.Forms.Button();
            this.reloadLink = new System.Windows.Forms.LinkLabel();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.statusTimer = new System.Windows.Forms.Timer(this.components);
            this.blinkTimer = new System.Windows.Forms.Timer(this.components);
            this.detailsPanel.SuspendLayout();
            this.footerPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // titleLabel
            // 
            this.titleLabel.AutoSize = true;
            this.titleLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold);
            this.titleLabel.Location = new System.Drawing.Point(12, 9);
            this.titleLabel.Name = "titleLabel";
            this.titleLabel.Text = "Accounts of this proxy DLL computer";
            // 
            // accountLabel
            // 
            this.accountLabel.AutoSize = true;
            this.accountLabel.Location = new System.Drawing.Point(8, 11);
            this.accountLabel.Name = "accountLabel";
            this.accountLabel.Text = "Account";
            // 
            // accountList
            // 
            this.accountList.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.accountList.DisplayMember = "Display";
            this.accountList.Location = new System.Drawing.Point(150, 8);
            this.accountList.Name = "accountList";
            this.accountList.Size = new System.Drawing.Size(350, 21);
            this.accountList.SelectedIndexChanged += new System.EventHandler(this.OnAccountSelectionChanged);
            // 
            // newAccountButton
            // 
            this.newAccountButton.Location = new System.Drawing.Point(508, 7);
            this.newAccountButton.Name = "newAccountButton";
            this.newAccountButton.Size = new System.Drawing.Size(75, 23);
            this.newAccountButton.Text = "New";
            this.newAccountButton.UseVisualStyleBackColor = true;
            this.newAccountButton.Click += new System.EventHandler(this.ResetInputs);
            // 
            // deleteButton
            // 
            this.deleteButton.Location = new System.Drawing.Point(589, 7);
            this.deleteButton.Name = "deleteButton";
            this.deleteButton.Size = new System.Drawing.Size(75, 23);
            this.deleteButton.Text = "Delete";
            this.deleteButton.UseVisualStyleBackColor = true;
            this.deleteButton.Click += new System.EventHandler(this.contextMenuStripAccount_DeleteAccount_Click);
            // 
            // idLabel
            // 
            this.idLabel.AutoSize = true;
            this.idLabel.Location = new System.Drawing.Point(8, 43);
            this.idLabel.Name = "idLabel";
            this.idLabel.Text = "Account id";
            // 
            // accountIdBox
            // 
            this.accountIdBox.Location = new System.Drawing.Point(150, 40);
            this.accountIdBox.Name = "accountIdBox";
            this.accountIdBox.Size = new System.Drawing.Size(350, 20);
            // 
            // nameLabel
            // 
            this.nameLabel.AutoSize = true;
            this.nameLabel.Location = new System.Drawing.Point(8, 71);
            this.nameLabel.Name = "nameLabel";
            this.nameLabel.Text = "Account name";
            // 
            // accountNameBox
            // 
            this.accountNameBox.Location = new System.Drawing.Point(150, 68);
            this.accountNameBox.Name = "accountNameBox";
            this.accountNameBox.Size = new System.Drawing.Size(350, 20);
            // 
            // apiKeyLabel
            // 
            this.apiKeyLabel.AutoSize = true;
            this.apiKeyLabel.Location = new System.Drawing.Point(8, 99);
            this.apiKeyLabel.Name = "apiKeyLabel";
            this.apiKeyLabel.Text = "API key";
            // 
            // apiKeyBox
            // 
            this.apiKeyBox.Location = new System.Drawing.Point(150, 96);
            this.apiKeyBox.Name = "apiKeyBox";
            this.apiKeyBox.Size = new System.Drawing.Size(350, 20);
            // 
            // testButton
            // 
            this.testButton.Location = new System.Drawing.Point(508, 95);
            this.testButton.Name = "testButton";
            this.testButton.Size = new System.Drawing.Size(156, 23);
            this.testButton.Text = "Test connection";
            this.testButton.UseVisualStyleBackColor = true;
            this.testButton.Click += (sender, e) => this.TestConnection();
            // 
            // remotingLabel
            // 
            this.remotingLabel.AutoSize = true;
            this.remotingLabel.Location = new System.Drawing.Point(8, 127);
            this.remotingLabel.Name = "remotingLabel";
            this.remotingLabel.Text = "Remoting service name";
            // 
            // computerNameTextBox
            // 
            this.computerNameTextBox.Location = new System.Drawing.Point(150, 124);
            this.computerNameTextBox.Name = "computerNameTextBox";
            this.computerNameTextBox.Size = new System.Drawing.Size(350, 20);
            // 
            // markerIcon
            // 
            this.markerIcon.BackColor = System.Drawing.Color.SteelBlue;
            this.markerIcon.Location = new System.Drawing.Point(147, 121);
            this.markerIcon.Name = "markerIcon";
            this.markerIcon.Size = new System.Drawing.Size(356, 26);
            // 
            // generateNameButton
            // 
            this.generateNameButton.Location = new System.Drawing.Point(508, 123);
            this.generateNameButton.Name = "generateNameButton";
            this.generateNameButton.Size = new System.Drawing.Size(156, 23);
            this.generateNameButton.Text = "Generate name";
            this.generateNameButton.UseVisualStyleBackColor = true;
            this.generateNameButton.Click += new System.EventHandler(this.GenerateServiceName);
            // 
            // accountActiveCheckBox
            // 
            this.accountActiveCheckBox.AutoSize = true;
            this.accountActiveCheckBox.Location = new System.Drawing.Point(150, 156);
            this.accountActiveCheckBox.Name = "accountActiveCheckBox";
            this.accountActiveCheckBox.Text = "Active";
            this.accountActiveCheckBox.CheckedChanged += new System.EventHandler(this.ToggleActivation);
            // 
            // applyButton
            // 
            this.applyButton.Location = new System.Drawing.Point(508, 155);
            this.applyButton.Name = "applyButton";
            this.applyButton.Size = new System.Drawing.Size(156, 23);
            this.applyButton.Text = "Save account";
            this.applyButton.UseVisualStyleBackColor = true;
            this.applyButton.Click += new System.EventHandler(this.SaveLanroVikAccount);
            // 
            // assemblyLabel
            // 
            this.assemblyLabel.AutoSize = true;
            this.assemblyLabel.Location = new System.Drawing.Point(8, 11);
            this.assemblyLabel.Name = "assemblyLabel";
            this.assemblyLabel.Text = "Assembly";
            // 
            // assemblyComboBox
            // 
            this.assemblyComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.assemblyComboBox.DisplayMember = "Display";
            this.assemblyComboBox.Location = new System.Drawing.Point(150, 8);
            this.assemblyComboBox.Name = "assemblyComboBox";
            this.assemblyComboBox.Size = new System.Drawing.Size(350, 21);
            this.assemblyComboBox.SelectedIndexChanged += new System.EventHandler(this.OnSelectionChanged);
            // 
            // removeAssemblyButton
            // 
            this.removeAssemblyButton.Location = new System.Drawing.Point(508, 7);
            this.removeAssemblyButton.Name = "removeAssemblyButton";
            this.removeAssemblyButton.Size = new System.Drawing.Size(156, 23);
            this.removeAssemblyButton.Text = "Remove assembly";
            this.removeAssemblyButton.UseVisualStyleBackColor = true;
            this.removeAssemblyButton.Click += (sender, e) => this.RemoveSelectedAssembly();
            // 
            // fileLocationLabel
            // 
            this.fileLocationLabel.AutoSize = true;
            this.fileLocationLabel.Location = new System.Drawing.Point(8, 43);
            this.fileLocationLabel.Name = "fileLocationLabel";
            this.fileLocationLabel.Text = "Proxy DLL file";
            // 
            // fileLocationTextBox
            // 
            this.fileLocationTextBox.ReadOnly = true;
            this.fileLocationTextBox.Location = new System.Drawing.Point(150, 40);
            this.fileLocationTextBox.Name = "fileLocationTextBox";
            this.fileLocationTextBox.Size = new System.Drawing.Size(350, 20);
            // 
            // chooseFileButton
            // 
            this.chooseFileButton.Location = new System.Drawing.Point(508, 39);
            this.chooseFileButton.Name = "chooseFileButton";
            this.chooseFileButton.Size = new System.Drawing.Size(156, 23);
            this.chooseFileButton.Text = "Choose file...";
            this.chooseFileButton.UseVisualStyleBackColor = true;
            this.chooseFileButton.Click += new System.EventHandler(this.button_ConfigSave_Click);
            // 
            // origFileLocationLabel
            // 
            this.origFileLocationLabel.AutoSize = true;
            this.origFileLocationLabel.Location = new System.Drawing.Point(8, 71);
            this.origFileLocationLabel.Name = "origFileLocationLabel";
            this.origFileLocationLabel.Text = "On original computer";
            // 
            // assemblyBox
            // 
            this.assemblyBox.ReadOnly = true;
            this.assemblyBox.Location = new System.Drawing.Point(150, 68);
            this.assemblyBox.Name = "assemblyBox";
            this.assemblyBox.Size = new System.Drawing.Size(350, 20);
            // 
            // serviceLabel
            // 
            this.serviceLabel.AutoSize = true;
            this.serviceLabel.Location = new System.Drawing.Point(8, 99);
            this.serviceLabel.Name = "serviceLabel";
            this.serviceLabel.Text = "Service name";
            // 
            // serviceNameTextBox
            // 
            this.serviceNameTextBox.ReadOnly = true;
            this.serviceNameTextBox.Location = new System.Drawing.Point(150, 96);
            this.serviceNameTextBox.Name = "serviceNameTextBox";
            this.serviceNameTextBox.Size = new System.Drawing.Size(350, 20);
            this.serviceNameTextBox.Leave += new System.EventHandler(this.SaveServiceName);
            // 
            // editServiceNameButton
            // 
            this.editServiceNameButton.Location = new System.Drawing.Point(508, 95);
            this.editServiceNameButton.Name = "editServiceNameButton";
            this.editServiceNameButton.Size = new System.Drawing.Size(156, 23);
            this.editServiceNameButton.Text = "Edit service name";
            this.editServiceNameButton.UseVisualStyleBackColor = true;
            this.editServiceNameButton.Click += new System.EventHandler(this.UnlockServiceName);
            // 
            // activeCheckBox
            // 
            this.activeCheckBox.AutoSize = true;
            this.activeCheckBox.Location = new System.Drawing.Point(150, 128);
            this.activeCheckBox.Name = "activeCheckBox";
            this.activeCheckBox.Text = "Active";
            this.activeCheckBox.CheckedChanged += (sender, e) => this.UpdateActiveState();
            // 
            // detailsPanel
            // 
            this.detailsPanel.Controls.Add(this.accountLabel);
            this.detailsPanel.Controls.Add(this.accountList);
            this.detailsPanel.Controls.Add(this.newAccountButton);
            this.detailsPanel.Controls.Add(this.deleteButton);
            this.detailsPanel.Controls.Add(this.idLabel);
            this.detailsPanel.Controls.Add(this.accountIdBox);
            this.detailsPanel.Controls.Add(this.nameLabel);
            this.detailsPanel.Controls.Add(this.accountNameBox);
            this.detailsPanel.Controls.Add(this.apiKeyLabel);
            this.detailsPanel.Controls.Add(this.apiKeyBox);
            this.detailsPanel.Controls.Add(this.testButton);
            this.detailsPanel.Controls.Add(this.remotingLabel);
            this.detailsPanel.Controls.Add(this.computerNameTextBox);
            this.detailsPanel.Controls.Add(this.markerIcon);
            this.detailsPanel.Controls.Add(this.generateNameButton);
            this.detailsPanel.Controls.Add(this.accountActiveCheckBox);
            this.detailsPanel.Controls.Add(this.applyButton);
            this.detailsPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.detailsPanel.Location = new System.Drawing.Point(12, 36);
            this.detailsPanel.Name = "detailsPanel";
            this.detailsPanel.Size = new System.Drawing.Size(676, 192);
            // 
            // footerPanel
            // 
            this.footerPanel.Controls.Add(this.assemblyLabel);
            this.footerPanel.Controls.Add(this.assemblyComboBox);
            this.footerPanel.Controls.Add(this.removeAssemblyButton);
            this.footerPanel.Controls.Add(this.fileLocationLabel);
            this.footerPanel.Controls.Add(this.fileLocationTextBox);
            this.footerPanel.Controls.Add(this.chooseFileButton);
            this.footerPanel.Controls.Add(this.origFileLocationLabel);
            this.footerPanel.Controls.Add(this.assemblyBox);
            this.footerPanel.Controls.Add(this.serviceLabel);
            this.footerPanel.Controls.Add(this.serviceNameTextBox);
            this.footerPanel.Controls.Add(this.editServiceNameButton);
            this.footerPanel.Controls.Add(this.activeCheckBox);
            this.footerPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.footerPanel.Location = new System.Drawing.Point(12, 238);
            this.footerPanel.Name = "footerPanel";
            this.footerPanel.Size = new System.Drawing.Size(676, 160);
            // 
            // statusBox
            // 
            this.statusBox.Multiline = true;
            this.statusBox.ReadOnly = true;
            this.statusBox.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.statusBox.Location = new System.Drawing.Point(12, 408);
            this.statusBox.Name = "statusBox";
            this.statusBox.Size = new System.Drawing.Size(676, 40);
            // 
            // copyButton
            // 
            this.copyButton.Location = new System.Drawing.Point(12, 456);
            this.copyButton.Name = "copyButton";
            this.copyButton.Size = new System.Drawing.Size(120, 23);
            this.copyButton.Text = "Copy with level";
            this.copyButton.UseVisualStyleBackColor = true;
            this.copyButton.Click += new System.EventHandler(this.OnCopyStatusClicked);
            // 
            // copyTextButton
            // 
            this.copyTextButton.Location = new System.Drawing.Point(138, 456);
            this.copyTextButton.Name = "copyTextButton";
            this.copyTextButton.Size = new System.Drawing.Size(120, 23);
            this.copyTextButton.Text = "Copy";
            this.copyTextButton.UseVisualStyleBackColor = true;
            this.copyTextButton.Click += new System.EventHandler(this.OnCopyTextClicked);
            // 
            // closeButton
            // 
            this.closeButton.Visible = false;
            this.closeButton.Location = new System.Drawing.Point(568, 456);
            this.closeButton.Name = "closeButton";
            this.closeButton.Size = new System.Drawing.Size(120, 23);
            this.closeButton.Text = "Close";
            this.closeButton.UseVisualStyleBackColor = true;
            // 
            // reloadLink
            // 
            this.reloadLink.AutoSize = true;
            this.reloadLink.Location = new System.Drawing.Point(600, 461);
            this.reloadLink.Name = "reloadLink";
            this.reloadLink.Text = "Reload the file";
            this.reloadLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.OnReloadLinkClicked);
            // 
            // statusTimer
            // 
            this.statusTimer.Interval = 300;
            this.statusTimer.Tick += new System.EventHandler(this.OnStatusTimerTick);
            // 
            // blinkTimer
            // 
            this.blinkTimer.Interval = 500;
            this.blinkTimer.Tick += new System.EventHandler(this.ToggleFileLocationColor);
            // 
            // Main
            // 
            this.ClientSize = new System.Drawing.Size(700, 490);
            this.Controls.Add(this.titleLabel);
            this.Controls.Add(this.detailsPanel);
            this.Controls.Add(this.footerPanel);
            this.Controls.Add(this.statusBox);
            this.Controls.Add(this.copyButton);
            this.Controls.Add(this.copyTextButton);
            this.Controls.Add(this.closeButton);
            this.Controls.Add(this.reloadLink);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Name = "Main";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "ProxyDllComputer Configurations Manager";
            this.Load += new System.EventHandler(this.Main_Load);
            this.Shown += new System.EventHandler(this.OnFormShown);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.OnFormClosed);
            this.detailsPanel.ResumeLayout(false);
            this.detailsPanel.PerformLayout();
            this.footerPanel.ResumeLayout(false);
            this.footerPanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        // The assembly's service name; the code that shows and edits it is in Main.AssemblyView.cs.
        private System.Windows.Forms.TextBox serviceNameTextBox;
    }
}

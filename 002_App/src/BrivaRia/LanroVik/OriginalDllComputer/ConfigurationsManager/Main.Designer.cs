using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using LogLevels;

namespace BrivaRia.LanroVik.OriginalDllComputer.ConfigurationsManager
{
    public partial class Main
    {
        /// <summary>
        /// Creates the controls that the form's code uses and wires their handlers: the account
        /// list with its assemblies, the reload link, the refresh button (which checks the file for
        /// a change made elsewhere), and the status line with its link and details button.
        /// </summary>
        private void InitializeComponents()
        {
            components = new Container();
            toolTip = new ToolTip(components);
            statusTimer = new Timer(components);
            accountLabel = new Label();
            accountComboBox = new ComboBox();
            reloadLinkLabel = new LinkLabel();
            refreshButton = new Button();
            anchorTextBox = new TextBox();
            arrowPictureBox = new PictureBox();
            assemblyListBox = new ListBox();
            addAccountButton = new Button();
            applyButton = new Button();
            testButton = new Button();
            browseButton = new Button();
            saveButton = new Button();
            backButton = new Button();
            helpButton = new Button();
            statusLabel = new Label();
            statusTextBox = new TextBox();
            copyStatusButton = new Button();
            ((ISupportInitialize)arrowPictureBox).BeginInit();
            SuspendLayout();

            accountLabel.Location = new Point(12, 15);
            accountLabel.Size = new Size(70, 20);
            accountLabel.Text = "Account";

            accountComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            accountComboBox.Location = new Point(90, 12);
            accountComboBox.Size = new Size(380, 24);
            accountComboBox.DisplayMember = "Display";
            accountComboBox.SelectedIndexChanged += OnAccountSelectionChanged;

            reloadLinkLabel.Location = new Point(480, 15);
            reloadLinkLabel.Size = new Size(60, 20);
            reloadLinkLabel.Text = "Reload";
            reloadLinkLabel.LinkClicked += OnReloadLinkClicked;

            refreshButton.Location = new Point(548, 10);
            refreshButton.Size = new Size(80, 26);
            refreshButton.Text = "Refresh";
            // An unreadable file's error goes to the status line, and its lock is released.
            refreshButton.Click += (sender, e) =>
            {
                try
                {
                    CheckConfigFileChanged();
                }
                catch (Exception ex)
                {
                    AppDataLocator.RuntimeContext.ReleaseLock(ConfigFileLockName);
                    ShowStatus(ex.Message, LogLevel.Error);
                }
            };

            // The arrow image sits behind anchorTextBox and frames it (PositionArrowIcon).
            anchorTextBox.Location = new Point(93, 48);
            anchorTextBox.Size = new Size(374, 24);
            anchorTextBox.ReadOnly = true;
            anchorTextBox.SizeChanged += PositionArrowIcon;
            anchorTextBox.TextChanged += OnNoopChanged;
            arrowPictureBox.BackColor = Color.SteelBlue;
            arrowPictureBox.TabStop = false;

            assemblyListBox.Location = new Point(12, 84);
            assemblyListBox.Size = new Size(616, 170);
            assemblyListBox.HorizontalScrollbar = true;

            int x = 12;
            foreach (var (button, text) in new[] { (addAccountButton, "Add"), (applyButton, "Apply"), (testButton, "Test"), (browseButton, "Browse"), (saveButton, "Save"), (backButton, "Back"), (helpButton, "Help") })
            {
                button.Location = new Point(x, 264);
                button.Size = new Size(72, 26);
                button.Text = text;
                button.Click += OnNoopClick;
                x += 77;
            }

            // The status label works as a link: clicking it copies the status text.
            statusLabel.Location = new Point(12, 306);
            statusLabel.Size = new Size(56, 20);
            statusLabel.Text = "Status";
            statusLabel.ForeColor = Color.Blue;
            statusLabel.Font = new Font(Font, FontStyle.Underline);
            statusLabel.Cursor = Cursors.Hand;
            statusLabel.Click += OnStatusLinkClicked;

            statusTextBox.Location = new Point(72, 303);
            statusTextBox.Size = new Size(466, 24);
            statusTextBox.ReadOnly = true;

            copyStatusButton.Location = new Point(548, 301);
            copyStatusButton.Size = new Size(80, 26);
            copyStatusButton.Text = "Details";
            copyStatusButton.Click += OnCopyStatusClicked;

            statusTimer.Interval = 300;
            statusTimer.Tick += OnStatusTimerTick;

            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(640, 340);
            Controls.AddRange(new Control[] { accountLabel, accountComboBox, reloadLinkLabel, refreshButton, anchorTextBox, arrowPictureBox, assemblyListBox,
                addAccountButton, applyButton, testButton, browseButton, saveButton, backButton, helpButton, statusLabel, statusTextBox, copyStatusButton });
            FormBorderStyle = FormBorderStyle.FixedSingle;
            MaximizeBox = false;
            Text = "OriginalDllComputer Configurations Manager";
            Load += PositionArrowIcon;
            ((ISupportInitialize)arrowPictureBox).EndInit();
            ResumeLayout(false);
        }
    }
}

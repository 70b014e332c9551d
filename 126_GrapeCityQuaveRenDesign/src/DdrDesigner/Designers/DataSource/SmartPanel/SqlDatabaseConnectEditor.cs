/*
 * Lets the user choose how a SQL connection reaches its database: by a name from a combo box,
 * stored under "Initial Catalog", or by attaching a database file, whose path and logical name go
 * to "Initial File Name" and "Workstation ID". Two radio buttons pick the mode. Checking one
 * enables its controls, disables the other mode's controls, and rewrites the builder so that only
 * the chosen mode's keys keep values. User edits reach the builder through UpdatePropertyValue.
 * Builder changes come back through UpdateUI when the connection string is constant. DoLayout
 * positions every control by hand on one panel and is driven by that panel's Layout event and by
 * OnResize.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.Controls;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSource.SmartPanel
{
    internal sealed class SqlDatabaseConnectEditor : DesignerActionContainer
    {
        private Designers.DataSource.SmartPanel.ConnectionBuilders.SqlConnectionBuilder _sqlConnectionBuilder;
        private ControlGroupHeadingLabel _labelConnectToDatabaseCaption;
        private RadioButtonEx _radioButtonSelectDatabase;
        private DatabaseComboBox _databaseComboBox;
        private AssociatedControlGroup _databaseControlGroup;
        private RadioButtonEx _radioButtonAttachToDatabaseFile;
        private TextBoxEx _textBoxDatabaseFile;
        private ButtonEx _buttonBrowseDatabaseFile;
        private LabelEx _labelLogicalName;
        private TextBoxEx _textBoxLogicalName;
        private AssociatedControlGroup _logicalNameControlGroup;
        /// <summary>
        /// Stays false until InitializeComponents has built and added every control; DoLayout does
        /// nothing while it is false.
        /// </summary>
        private bool _isInitialized;
        /// <summary>
        /// Single child of this control holding all the controls; DoLayout sets its width to the
        /// client width and its height to the bottom of the last row.
        /// </summary>
        private Panel _layout;

        public SqlDatabaseConnectEditor(
          IServiceProvider serviceProvider,
          Designers.DataSource.SmartPanel.ConnectionBuilders.SqlConnectionBuilder sqlConnectionBuilder)
          : base(serviceProvider, false)
        {
            this._sqlConnectionBuilder = sqlConnectionBuilder ?? throw new ArgumentNullException(nameof (sqlConnectionBuilder));
            // Only ConnectionStringChanged is observed here, so a ConnectionPropertyChanged event
            // alone does not refresh these controls.
            this._sqlConnectionBuilder.ConnectionStringChanged += new EventHandler(this.OnConnectionStringChanged);
            this.InitializeComponents();
            if (!this._sqlConnectionBuilder.ConnectionString.IsConstant)
                return;
            this.UpdateUI();
        }

        private void InitializeComponents()
        {
            this._isInitialized = false;
            this._labelConnectToDatabaseCaption = new ControlGroupHeadingLabel(this.ServiceProvider);
            this._radioButtonSelectDatabase = new RadioButtonEx(this.ServiceProvider);
            this._databaseComboBox = new DatabaseComboBox(this.ServiceProvider, this._sqlConnectionBuilder)
            {
                AccessibleName = "DataBaseCombobox"
            };
            this._radioButtonAttachToDatabaseFile = new RadioButtonEx(this.ServiceProvider);
            this._textBoxDatabaseFile = new TextBoxEx(this.ServiceProvider, null)
            {
                AccessibleName = "DatabaseFileTextBox"
            };
            this._buttonBrowseDatabaseFile = new ButtonEx(this.ServiceProvider, null);
            this._labelLogicalName = new LabelEx(this.ServiceProvider, null);
            this._textBoxLogicalName = new TextBoxEx(this.ServiceProvider, null);
            SuspendLayoutTransaction suspendLayoutTransaction = (SuspendLayoutTransaction) null;
            try
            {
                suspendLayoutTransaction = new SuspendLayoutTransaction((Control)this);
                this.Controls.Clear();
                this._labelConnectToDatabaseCaption.Text = GrapeCity.QuaveRen.Design.Resources.DataSourceSmartPanel.ConnectToDatabase;
                this._radioButtonSelectDatabase.Text = GrapeCity.QuaveRen.Design.Resources.DataSourceSmartPanel.SelectDatabaseName;
                this._radioButtonSelectDatabase.CheckedChanged += new EventHandler(this.OnRadioButtonCheckedChanged);
                this._radioButtonSelectDatabase.MinimumSize = new Size(0, 34);
                this._databaseComboBox.DatabaseChanged += new EventHandler(this.OnDatabaseChanged);
                this._databaseControlGroup = new AssociatedControlGroup((Control) this._radioButtonSelectDatabase, (Control) this._databaseComboBox, this.ServiceProvider);
                this._databaseControlGroup.Indentions = 1;
                this._radioButtonAttachToDatabaseFile.Text = GrapeCity.QuaveRen.Design.Resources.DataSourceSmartPanel.AttachToDatabaseFile;
                this._radioButtonAttachToDatabaseFile.CheckedChanged += new EventHandler(this.OnRadioButtonCheckedChanged);
                this._radioButtonAttachToDatabaseFile.MinimumSize = new Size(0, 34);
                // The text boxes push their values into the builder on Validated, which fires
                // after focus leaves and validation succeeds, not on every keystroke.
                this._textBoxDatabaseFile.Validated += new EventHandler(this.OnControlValidated);
                this._textBoxDatabaseFile.Indentions = 2;
                this._buttonBrowseDatabaseFile.Text = GrapeCity.QuaveRen.Design.Resources.DataSourceSmartPanel.Browse;
                // The Browse button takes the text box height so that the file path row lines up.
                this._buttonBrowseDatabaseFile.Height = this._textBoxDatabaseFile.Height;
                this._buttonBrowseDatabaseFile.Click += new EventHandler(this.OnBrowseButtonClick);
                this._labelLogicalName.Text = GrapeCity.QuaveRen.Design.Resources.DataSourceSmartPanel.LogicalName;
                this._textBoxLogicalName.Validated += new EventHandler(this.OnControlValidated);
                this._logicalNameControlGroup = new AssociatedControlGroup(this._labelLogicalName, (Control)this._textBoxLogicalName, this.ServiceProvider);
                this._logicalNameControlGroup.Indentions = 2;
                this._layout = new Panel()
                                   {
                                       Margin = Padding.Empty,
                                       Padding = Padding.Empty,
                                       Controls =
                                           {
                                               this._labelConnectToDatabaseCaption,
                                               this._databaseControlGroup,
                                               this._radioButtonAttachToDatabaseFile,
                                               this._textBoxDatabaseFile,
                                               this._buttonBrowseDatabaseFile,
                                               this._logicalNameControlGroup
                                           }
                                   };
                // _isInitialized is still false at this point, so this PerformLayout returns at
                // DoLayout's guard; positions are computed on later Layout events, such as the one
                // OnResize raises.
                _layout.Layout += delegate(object sender, LayoutEventArgs args) { DoLayout(); };
                _layout.PerformLayout();
                
                this.Controls.Add((Control) this._layout);
            }
            finally
            {
                suspendLayoutTransaction?.Dispose();
            }
            this._isInitialized = true;
        }

        private void OnRadioButtonCheckedChanged(object sender, EventArgs e)
        {
            // The two radio buttons sit in different parents (one inside _databaseControlGroup,
            // one directly on the panel), so exclusivity is kept here by unchecking the other
            // button in code. If that unchecking raises this handler again, both branches skip it
            // because the sender's Checked is false.
            if (sender.Equals(this._radioButtonSelectDatabase) && this._radioButtonSelectDatabase.Checked)
            {
                this.SetDisabledStates(GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSource.SmartPanel.SqlDatabaseConnectEditor.DatabaseConnectOption.DatabaseName);
                this.UpdateConnectInfo(GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSource.SmartPanel.SqlDatabaseConnectEditor.DatabaseConnectOption.DatabaseName);
                this._radioButtonAttachToDatabaseFile.Checked = false;
            }
            else
            {
                if (!sender.Equals(this._radioButtonAttachToDatabaseFile) || !this._radioButtonAttachToDatabaseFile.Checked)
                    return;
                this.SetDisabledStates(GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSource.SmartPanel.SqlDatabaseConnectEditor.DatabaseConnectOption.DatabaseFile);
                this.UpdateConnectInfo(GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSource.SmartPanel.SqlDatabaseConnectEditor.DatabaseConnectOption.DatabaseFile);
                this._radioButtonSelectDatabase.Checked = false;
            }
        }

        private void OnControlValidated(object sender, EventArgs e)
        {
            // The logical name is stored as "Workstation ID" and the file path as "Initial File
            // Name"; other senders are ignored.
            if (sender.Equals((object) this._textBoxLogicalName))
                this.UpdatePropertyValue(this._textBoxLogicalName.Text, "Workstation ID");
            else if (sender.Equals((object) this._textBoxDatabaseFile))
                this.UpdatePropertyValue(this._textBoxDatabaseFile.Text, "Initial File Name");
        }

        private void OnBrowseButtonClick(object sender, EventArgs e)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog()
            {
                Multiselect = false,
                Title = GrapeCity.QuaveRen.Design.Resources.DataSourceSmartPanel.SelectSQLServerDatabaseFile,
                Filter = GrapeCity.QuaveRen.Design.Resources.DataSourceSmartPanel.MicrosoftSQLServerDatabasesFilterString
            };
            // Cancelling the dialog leaves both the text box and the builder unchanged.
            if (openFileDialog.ShowDialog((IWin32Window) this) != DialogResult.OK)
                return;
            // Setting the text does not by itself update the builder, so the path is written to the
            // builder here as well.
            this._textBoxDatabaseFile.Text = openFileDialog.FileName;
            this.UpdatePropertyValue(this._textBoxDatabaseFile.Text, "Initial File Name");
        }

        private void OnDatabaseChanged(object sender, EventArgs e)
        {
            // The combo box Text is used, so a typed name is stored as well as a picked one.
            this.UpdatePropertyValue(this._databaseComboBox.Text, "Initial Catalog");
        }

        private void OnConnectionStringChanged(object sender, EventArgs e)
        {
            if (!this._sqlConnectionBuilder.ConnectionString.IsConstant)
                return;
            this.UpdateUI();
        }

        private void UpdatePropertyValue(string newValue, string key)
        {
            // The comparison is case-insensitive under the invariant culture, so replacing "SALES"
            // with "Sales" writes nothing and raises no builder change.
            string str = this._sqlConnectionBuilder[key];
            if (string.Compare(newValue, str, true, System.Globalization.CultureInfo.InvariantCulture) == 0)
                return;
            // An empty value removes the key and then calls Update; any other value is set through
            // the indexer. For example, "Initial Catalog" holding "Sales" with a new value of ""
            // removes the key.
            if (newValue == string.Empty)
            {
                this._sqlConnectionBuilder.Remove(key);
                this._sqlConnectionBuilder.Update();
            }
            else
                this._sqlConnectionBuilder[key] = newValue;
        }

        private void UpdateUI()
        {
            this._databaseComboBox.Text = this._sqlConnectionBuilder["Initial Catalog"];
            this._textBoxDatabaseFile.Text = this._sqlConnectionBuilder["Initial File Name"];
            this._textBoxLogicalName.Text = this._sqlConnectionBuilder["Workstation ID"];
            // The mode is inferred from the builder: any file path or logical name selects
            // attach-to-file, otherwise select-by-name is used. When checking a button raises
            // CheckedChanged, UpdateConnectInfo clears the other mode's keys. For example, with
            // "Initial Catalog"=Sales and "Workstation ID"=WS1, the attach button is checked and
            // "Initial Catalog" is removed.
            if (this._textBoxDatabaseFile.Text.Length > 0 || this._textBoxLogicalName.Text.Length > 0)
                this._radioButtonAttachToDatabaseFile.Checked = true;
            else
                this._radioButtonSelectDatabase.Checked = true;
        }

        private void UpdateConnectInfo(DatabaseConnectOption radioOption)
        {
            // Writes the chosen mode's values from the controls and passes an empty string for the
            // other mode's keys, which UpdatePropertyValue turns into removals. Any other value
            // matches no case and changes nothing.
            switch (radioOption)
            {
                case DatabaseConnectOption.DatabaseName:
                    this.UpdatePropertyValue(string.Empty, "Initial File Name");
                    this.UpdatePropertyValue(string.Empty, "Workstation ID");
                    this.UpdatePropertyValue(this._databaseComboBox.Text, "Initial Catalog");
                    break;
                case DatabaseConnectOption.DatabaseFile:
                    this.UpdatePropertyValue(this._textBoxDatabaseFile.Text, "Initial File Name");
                    this.UpdatePropertyValue(this._textBoxLogicalName.Text, "Workstation ID");
                    this.UpdatePropertyValue(string.Empty, "Initial Catalog");
                    break;
            }
        }

        private void SetDisabledStates(DatabaseConnectOption connectOption)
        {
            // The flag is true only for the file option. The file text box, logical name box and
            // Browse button are enabled with it, and the database combo box gets the opposite
            // state.
            bool flag = false;
            if (connectOption == DatabaseConnectOption.DatabaseFile)
                flag = true;
            this._textBoxDatabaseFile.Enabled = this._textBoxLogicalName.Enabled = this._buttonBrowseDatabaseFile.Enabled = flag;
            this._databaseComboBox.Enabled = !flag;
        }

        protected override void OnResize(EventArgs eventargs)
        {
            int width = this._layout.Width;
            int width1 = this.ClientSize.Width;
            // Relays out only when the panel width differs from the client width; PerformLayout
            // raises the panel's Layout event and so runs DoLayout.
            if (width != width1)
                this._layout.PerformLayout();
            base.OnResize(eventargs);
        }

        private void DoLayout()
        {
            if (!this._isInitialized)
                return;
            using (SuspendLayoutTransaction transaction = new SuspendLayoutTransaction(this._layout, true))
            {
                // The panel width is set first so that the rows below are measured against the
                // current client width.
                this._layout.SetBounds(0, 0, this.ClientSize.Width, 0, BoundsSpecified.Width);
                int gap1 = 0;
                int indention1 = LayoutUtils.GetIndention(this.ControlRendering, (Control) this._labelConnectToDatabaseCaption);
                int width1 = this.ClientSize.Width;
                this._labelConnectToDatabaseCaption.SetBounds(indention1, gap1, width1 - indention1, 0, BoundsSpecified.Location | BoundsSpecified.Width);
                // Rows go top to bottom: each next top is the previous control's Bottom plus a
                // LayoutUtils gap.
                int gap2 = LayoutUtils.GetGap(this.ControlRendering, (Control) this._labelConnectToDatabaseCaption, (Control) this._databaseControlGroup);
                int num1 = this._labelConnectToDatabaseCaption.Bottom + gap2;
                int indention2 = LayoutUtils.GetIndention(this.ControlRendering, (Control) this._databaseControlGroup);
                int gutter1 = LayoutUtils.GetGutter(this.ControlRendering, (Control) this._databaseControlGroup, (Control) this._radioButtonAttachToDatabaseFile);
                // The database group and the attach radio button share one row, each num2 wide.
                // For example, with client width 400, indention 10 and gutter 8, num2 = 390 / 2 -
                // 4 = 191, and the radio button starts at the group's Right plus 8.
                int num2 = (this.ClientSize.Width - indention2) / 2 - gutter1 / 2;
                this._databaseControlGroup.SetBounds(indention2, num1, num2, this._databaseControlGroup.GetDesiredSize(this.Size).Height, BoundsSpecified.Location | BoundsSpecified.Size);
                this._radioButtonAttachToDatabaseFile.SetBounds(this._databaseControlGroup.Right + gutter1, num1, num2, 0, BoundsSpecified.Location | BoundsSpecified.Width);
                int gap3 = LayoutUtils.GetGap(this.ControlRendering, (Control) this._radioButtonAttachToDatabaseFile, (Control) this._textBoxDatabaseFile);
                int num3 = this._radioButtonAttachToDatabaseFile.Bottom + gap3;
                int buttonWidth = this.GetButtonWidth();
                int gutter2 = LayoutUtils.GetGutter(this.ControlRendering, (Control) this._textBoxDatabaseFile, (Control) this._buttonBrowseDatabaseFile);
                // The file text box starts under the attach radio button and leaves room within
                // num2 for the gutter and the Browse button. With num2 191, gutter 6 and a 60-wide
                // button, it is 125 wide and sits one pixel below the button's top.
                this._textBoxDatabaseFile.SetBounds(this._radioButtonAttachToDatabaseFile.Left, num3 + 1, num2 - (gutter2 + buttonWidth), 0, BoundsSpecified.Location | BoundsSpecified.Width);
                this._buttonBrowseDatabaseFile.SetBounds(this._textBoxDatabaseFile.Right + gutter2, num3, buttonWidth, 0, BoundsSpecified.Location | BoundsSpecified.Width);
                int gap4 = LayoutUtils.GetGap(this.ControlRendering, (Control) this._textBoxDatabaseFile, (Control) this._logicalNameControlGroup);
                int num4 = this._textBoxDatabaseFile.Bottom + gap4;
                int indention3 = LayoutUtils.GetIndention(this.ControlRendering, (Control) this._logicalNameControlGroup);
                // The logical name row spans the full client width minus its own indention, rather
                // than num2.
                this._logicalNameControlGroup.SetBounds(indention3, num4, width1 - indention3, this._logicalNameControlGroup.GetDesiredSize(this.Size).Height, BoundsSpecified.Location | BoundsSpecified.Size);
                int num5 = this._logicalNameControlGroup.Bottom + 0;
                // The panel height becomes the bottom of the last row; its width is set again only
                // if it no longer equals the client width.
                this._layout.SetBounds(0, 0, 0, num5, BoundsSpecified.Height);
                if (this._layout.Width == this.ClientSize.Width)
                    return;
                this._layout.SetBounds(0, 0, this.ClientSize.Width, 0, BoundsSpecified.Width);
            }
        }

        private int GetButtonWidth()
        {
            // The Graphics from CreateGraphics is disposed by the using block; the Browse text is
            // measured with the button's font and wrapped at the client width.
            using (Graphics graphics = this.CreateGraphics())
            {
                SizeF sizeF = graphics.MeasureString(this._buttonBrowseDatabaseFile.Text, this._buttonBrowseDatabaseFile.Font, this.ClientSize.Width);
                // The measured width is rounded to the nearest integer, so 57.4 becomes 57, and
                // then the button's ButtonTextPadding is added.
                return Convert.ToInt32(sizeF.Width) + this._buttonBrowseDatabaseFile.ControlInfo.ButtonTextPadding;
            }
        }

        private enum DatabaseConnectOption
        {
            /// <summary>
            /// Neither value is zero, so a default-valued option matches no case in
            /// UpdateConnectInfo, and SetDisabledStates treats it like the name option.
            /// </summary>
            DatabaseName = 1,
            DatabaseFile = 2,
        }
    }
}

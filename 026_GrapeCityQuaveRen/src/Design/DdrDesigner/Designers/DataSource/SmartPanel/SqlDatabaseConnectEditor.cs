/*
 * Lets the user choose between picking a database by name and attaching a database file, and keeps
 * that choice in step with the "Initial Catalog", "Initial File Name" and "Workstation ID" keys of
 * a shared SqlConnectionBuilder. Control edits reach the builder through UpdatePropertyValue.
 * Builder changes come back through OnConnectionStringChanged and UpdateUI, but only while the
 * connection string IsConstant. Layout is computed once by DoLayout and cached until OnLayout
 * clears it, and _isInitialized holds layout off until every control exists.
 */
using System;
using System.ComponentModel.Design;
using System.Data.SqlClient;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.Resources;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSource.SmartPanel
{
	internal sealed class SqlDatabaseConnectEditor: DesignerActionContainer
	{
		/// <summary>
		/// Names the two modes. The radio handlers pass the mode to SetDisabledStates and
		/// UpdateConnectInfo.
		/// </summary>
		private enum DatabaseConnectOption
		{
			DatabaseName = 1,
			DatabaseFile = 2
		}

		/// <summary>
		/// The editor both reads and writes keys on this builder and listens to its
		/// ConnectionStringChanged event.
		/// </summary>
		private SqlConnectionBuilder _sqlConnectionBuilder = null;

		private ControlGroupHeadingLabel _labelConnectToDatabaseCaption = null;
		private RadioButtonEx _radioButtonSelectDatabase = null;
		private DatabaseComboBox _databaseComboBox = null;
		private AssociatedControlGroup _databaseControlGroup = null;
		private RadioButtonEx _radioButtonAttachToDatabaseFile = null;
		private TextBoxEx _textBoxDatabaseFile = null;
		private ButtonEx _buttonBrowseDatabaseFile = null;
		private LabelEx _labelLogicalName = null;
		private TextBoxEx _textBoxLogicalName = null;
		private AssociatedControlGroup _logicalNameControlGroup = null;

		/// <summary>
		/// False while InitializeComponents builds the controls, so DoLayout does nothing until
		/// every field is assigned.
		/// </summary>
		private bool _isInitialized = false;
		/// <summary>
		/// Size.Empty means the layout must be recomputed. Otherwise it holds the control's Width
		/// and the bottom of the last laid-out control.
		/// </summary>
		private Size _cachedLayoutSize = Size.Empty;

		public SqlDatabaseConnectEditor(IServiceProvider serviceProvider, SqlConnectionBuilder sqlConnectionBuilder)
			: base(serviceProvider, false)
		{
			if (sqlConnectionBuilder == null)
				throw new ArgumentNullException("sqlConnectionBuilder");

			_sqlConnectionBuilder = sqlConnectionBuilder;
			// Subscribing keeps the controls current when the builder's connection string is
			// changed from elsewhere.
			_sqlConnectionBuilder.ConnectionStringChanged += new EventHandler(OnConnectionStringChanged);

			// initializes components
			InitializeComponents();

			// Only a constant connection string is read back into the controls; otherwise they
			// keep their initial state.
			if (_sqlConnectionBuilder.ConnectionString.IsConstant)
				UpdateUI();
		}

		private void InitializeComponents()
		{
			// use updating flag to avoid twice layout
			_isInitialized = false;

			// create controls
			_labelConnectToDatabaseCaption = new ControlGroupHeadingLabel(ServiceProvider);
			_radioButtonSelectDatabase = new RadioButtonEx(ServiceProvider);
			_databaseComboBox = new DatabaseComboBox(ServiceProvider, _sqlConnectionBuilder);
			_radioButtonAttachToDatabaseFile = new RadioButtonEx(ServiceProvider);
			_textBoxDatabaseFile = new TextBoxEx(ServiceProvider, null);
			_buttonBrowseDatabaseFile = new ButtonEx(ServiceProvider, null);
			_labelLogicalName = new LabelEx(ServiceProvider, null);
			_textBoxLogicalName = new TextBoxEx(ServiceProvider, null);

			using (new SuspendLayoutTransaction(this))
			{
				// clear old controls
				Controls.Clear();

				// init captions
				_labelConnectToDatabaseCaption.Text = DataSourceSmartPanel.ConnectToDatabase;
				_radioButtonSelectDatabase.Text = DataSourceSmartPanel.SelectDatabaseName;
				_radioButtonSelectDatabase.CheckedChanged += new EventHandler(OnRadioButtonCheckedChanged);

				_databaseComboBox.DatabaseChanged += new EventHandler(OnDatabaseChanged);
				// The radio button and the combo box are combined into one group, which DoLayout
				// positions as a single unit.
				_databaseControlGroup = new AssociatedControlGroup(_radioButtonSelectDatabase, _databaseComboBox, ServiceProvider);
				_databaseControlGroup.Indentions = 1;

				_radioButtonAttachToDatabaseFile.Text = DataSourceSmartPanel.AttachToDatabaseFile;
				_radioButtonAttachToDatabaseFile.CheckedChanged += new EventHandler(OnRadioButtonCheckedChanged);
				_radioButtonAttachToDatabaseFile.Indentions = 1;

				_buttonBrowseDatabaseFile.Text = DataSourceSmartPanel.Browse;
				_buttonBrowseDatabaseFile.Click += new EventHandler(OnBrowseButtonClick);

				_textBoxDatabaseFile.Validated += new EventHandler(OnControlValidated);
				_textBoxDatabaseFile.Indentions = 2;

				_labelLogicalName.Text = DataSourceSmartPanel.LogicalName;
				_textBoxLogicalName.Validated += new EventHandler(OnControlValidated);
				_logicalNameControlGroup = new AssociatedControlGroup(_labelLogicalName, _textBoxLogicalName, ServiceProvider);
				_logicalNameControlGroup.Indentions = 2;

				// add controls
				Controls.Add(_labelConnectToDatabaseCaption);
				Controls.Add(_databaseControlGroup);
				Controls.Add(_radioButtonAttachToDatabaseFile);
				Controls.Add(_textBoxDatabaseFile);
				Controls.Add(_buttonBrowseDatabaseFile);
				Controls.Add(_logicalNameControlGroup);
			}

			// OnLayout come now
			_isInitialized = true;
		}

		/// <summary>
		/// The two buttons are made exclusive by hand. Unchecking the other button raises
		/// CheckedChanged again with Checked false, which both branches ignore, so the handler does
		/// not recurse. For example, checking Attach disables the combo box, writes the file and
		/// logical-name keys, clears "Initial Catalog", then unchecks Select, which does nothing
		/// further.
		/// </summary>
		private void OnRadioButtonCheckedChanged(object sender, EventArgs e)
		{
			if (sender.Equals(_radioButtonSelectDatabase) &&
				_radioButtonSelectDatabase.Checked)
			{
				SetDisabledStates(DatabaseConnectOption.DatabaseName);
				UpdateConnectInfo(DatabaseConnectOption.DatabaseName);

				_radioButtonAttachToDatabaseFile.Checked = false;
			}
			else if (sender.Equals(_radioButtonAttachToDatabaseFile) &&
					_radioButtonAttachToDatabaseFile.Checked)
			{
				SetDisabledStates(DatabaseConnectOption.DatabaseFile);
				UpdateConnectInfo(DatabaseConnectOption.DatabaseFile);

				_radioButtonSelectDatabase.Checked = false;
			}
		}

		/// <summary>
		/// Validated fires after focus leaves the box, so typed text reaches the builder once per
		/// edit, not on every keystroke.
		/// </summary>
		private void OnControlValidated(object sender, EventArgs e)
		{
			if (sender.Equals(_textBoxLogicalName))
				UpdatePropertyValue(_textBoxLogicalName.Text, "Workstation ID");
			else if (sender.Equals(_textBoxDatabaseFile))
				UpdatePropertyValue(_textBoxDatabaseFile.Text, "Initial File Name");
		}

		private void OnBrowseButtonClick(object sender, EventArgs e)
		{
			OpenFileDialog dlgOpenFile = new OpenFileDialog();
			dlgOpenFile.Multiselect = false;
			dlgOpenFile.Title = DataSourceSmartPanel.SelectSQLServerDatabaseFile;
			dlgOpenFile.Filter = DataSourceSmartPanel.MicrosoftSQLServerDatabasesFilterString;

			if (dlgOpenFile.ShowDialog(this) == DialogResult.OK)
			{
				// The chosen path is written to the builder immediately instead of waiting for the
				// text box's Validated event.
				_textBoxDatabaseFile.Text = dlgOpenFile.FileName;
				UpdatePropertyValue(_textBoxDatabaseFile.Text, "Initial File Name");
			}
		}

		private void OnDatabaseChanged(object sender, EventArgs e)
		{
			UpdatePropertyValue(_databaseComboBox.Text, "Initial Catalog");
		}

		/// <summary>
		/// This also runs for changes the editor itself makes. The equality check in
		/// UpdatePropertyValue stops the resulting UpdateUI, CheckedChanged and write chain from
		/// repeating.
		/// </summary>
		private void OnConnectionStringChanged(object sender, EventArgs e)
		{
			if (_sqlConnectionBuilder.ConnectionString.IsConstant)
				UpdateUI();
		}

		/// <summary>
		/// The comparison is case-insensitive and uses the invariant culture. For example, old
		/// "Northwind" and new "NORTHWIND" count as equal, so nothing is written and the builder
		/// sees no change.
		/// </summary>
		private void UpdatePropertyValue(string newValue, string key)
		{
			string oldValue = _sqlConnectionBuilder[key];
			if (string.Compare(newValue, oldValue, true, CultureInfo.InvariantCulture) == 0)
				return;

			_sqlConnectionBuilder[key] = newValue;
		}

		/// <summary>
		/// Loads the three keys into the controls, then picks the mode from them.
		/// </summary>
		private void UpdateUI()
		{
			// update db select controls
			_databaseComboBox.Text = _sqlConnectionBuilder["Initial Catalog"];
			_textBoxDatabaseFile.Text = _sqlConnectionBuilder["Initial File Name"];
			_textBoxLogicalName.Text = _sqlConnectionBuilder["Workstation ID"];
			// Attach mode wins when either the file name or the logical name is non-empty, even if
			// "Initial Catalog" is also set. Checking it raises CheckedChanged, and
			// UpdateConnectInfo then clears "Initial Catalog".
			if (_textBoxDatabaseFile.Text.Length > 0 || _textBoxLogicalName.Text.Length > 0)
				_radioButtonAttachToDatabaseFile.Checked = true;
			else
				_radioButtonSelectDatabase.Checked = true;
		}

		/// <summary>
		/// Keeps the two modes exclusive in the builder. Selecting by name blanks both file keys,
		/// and attaching blanks the catalog, each through UpdatePropertyValue.
		/// </summary>
		private void UpdateConnectInfo(DatabaseConnectOption radioOption)
		{
			if (radioOption == DatabaseConnectOption.DatabaseName)
			{
				UpdatePropertyValue(string.Empty, "Initial File Name");
				UpdatePropertyValue(string.Empty, "Workstation ID");
				UpdatePropertyValue(_databaseComboBox.Text, "Initial Catalog");
			}
			else if (radioOption == DatabaseConnectOption.DatabaseFile)
			{
				UpdatePropertyValue(_textBoxDatabaseFile.Text, "Initial File Name");
				UpdatePropertyValue(_textBoxLogicalName.Text, "Workstation ID");
				UpdatePropertyValue(string.Empty, "Initial Catalog");
			}
		}

		/// <summary>
		/// Enables the file box, the logical-name box and the Browse button only in attach mode,
		/// and the combo box only in name mode. The logical-name label is left unchanged.
		/// </summary>
		private void SetDisabledStates(DatabaseConnectOption connectOption)
		{
			bool isAttach = connectOption == DatabaseConnectOption.DatabaseFile;

			_textBoxDatabaseFile.Enabled = isAttach;
			_textBoxLogicalName.Enabled = isAttach;
			_buttonBrowseDatabaseFile.Enabled = isAttach;

			_databaseComboBox.Enabled = !isAttach;
		}

		protected override void OnLayout(LayoutEventArgs levent)
		{
			base.OnLayout(levent);
			// Clearing the cache forces DoLayout to recompute for the new size instead of
			// returning the stale result.
			_cachedLayoutSize = Size.Empty;
			DoLayout();
		}

		/// <summary>
		/// Stacks the rows from top to bottom, with top tracking the next y position. Returns the
		/// cached size when it is already set, or Size.Empty before initialization.
		/// </summary>
		private Size DoLayout()
		{
			if (_isInitialized && _cachedLayoutSize.IsEmpty)
			{
				using (new SuspendLayoutTransaction(this, true))
				{
					// Height is left out, so each SetBounds call keeps the control's own height.
					// The two groups add BoundsSpecified.Height explicitly to take their desired
					// height.
					BoundsSpecified layoutSpecified = BoundsSpecified.X | BoundsSpecified.Y | BoundsSpecified.Width;

					// caption label
					int top = 0;
					int indention = LayoutUtils.GetIndention(ControlRendering, _labelConnectToDatabaseCaption);
					int width = ClientSize.Width;

					_labelConnectToDatabaseCaption.SetBounds(indention, top, width - indention, 0, layoutSpecified);

					int gap = LayoutUtils.GetGap(ControlRendering, _labelConnectToDatabaseCaption, _databaseControlGroup);
					top = _labelConnectToDatabaseCaption.Bottom + gap;
					
					// select db controls
					indention = LayoutUtils.GetIndention(ControlRendering, _databaseControlGroup);
					int gutter = LayoutUtils.GetGutter(ControlRendering, _databaseControlGroup, _radioButtonAttachToDatabaseFile);
					// The database group takes half of the width after the indent, minus half a
					// gutter. For example, width 300, indention 10 and gutter 8 give 290 / 2 - 4 =
					// 141.
					int dbControlWidth = (ClientSize.Width - indention) / 2 - gutter / 2;

					_databaseControlGroup.SetBounds(indention, top, dbControlWidth,
						_databaseControlGroup.GetDesiredSize(Size).Height,
						layoutSpecified|BoundsSpecified.Height);

					// attach file radiobutton
					_radioButtonAttachToDatabaseFile.SetBounds(_databaseControlGroup.Right + gutter, top, width - indention, 0, layoutSpecified);

					gap = LayoutUtils.GetGap(ControlRendering, _radioButtonAttachToDatabaseFile, _textBoxDatabaseFile);
					top = _radioButtonAttachToDatabaseFile.Bottom + gap;

					// location edit box
					int buttonWidth = GetButtonWidth();
					gutter = LayoutUtils.GetGutter(ControlRendering, _textBoxDatabaseFile, _buttonBrowseDatabaseFile);

					// The file box lines up under the attach radio button and leaves room for the
					// gutter and the button. For example, 141 - (8 + 60) = 73.
					_textBoxDatabaseFile.SetBounds(_radioButtonAttachToDatabaseFile.Left, top + 1, dbControlWidth - (gutter + buttonWidth), 0, layoutSpecified);

					// button
					_buttonBrowseDatabaseFile.SetBounds(_textBoxDatabaseFile.Right + gutter, top, buttonWidth, 0, layoutSpecified);

					// logical name control grp
					gap = LayoutUtils.GetGap(ControlRendering, _textBoxDatabaseFile, _logicalNameControlGroup);
					top = _textBoxDatabaseFile.Bottom + gap;
					
					indention = LayoutUtils.GetIndention(ControlRendering, _logicalNameControlGroup);

					_logicalNameControlGroup.SetBounds(indention, top, width-indention,
						_logicalNameControlGroup.GetDesiredSize(Size).Height,
						layoutSpecified|BoundsSpecified.Height);
					top = _logicalNameControlGroup.Bottom;

					// The height is the bottom of the logical-name group, which is the last row
					// placed.
					_cachedLayoutSize = new Size(Width, top);
				}
			}
			return _cachedLayoutSize;
		}

		/// <summary>
		/// The width is the measured caption width, rounded by Convert.ToInt32, plus the
		/// ButtonTextPadding from the button's ButtonInfo. ClientSize.Width is passed to
		/// MeasureString as the wrap limit.
		/// </summary>
		private int GetButtonWidth()
		{
			using (Graphics graphics = CreateGraphics())
			{
				SizeF buttonTextSize = graphics.MeasureString(_buttonBrowseDatabaseFile.Text, _buttonBrowseDatabaseFile.Font, ClientSize.Width);
				return Convert.ToInt32(buttonTextSize.Width) + ((ButtonInfo)_buttonBrowseDatabaseFile.ControlInfo).ButtonTextPadding;
			}
		}

		/// <summary>
		/// availableSize is ignored. The result comes from DoLayout, which uses the cached layout
		/// or recomputes it after OnLayout has cleared it.
		/// </summary>
		public override Size GetDesiredSize(Size availableSize)
		{
			return DoLayout();
		}
	}
}

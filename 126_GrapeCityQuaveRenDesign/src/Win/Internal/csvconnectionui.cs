/*
 * Builds the CSV connection page of the data binding wizard and ties its controls to the cdl view
 * model. The constructor first creates the controls in three groups (general, data and
 * delimiters), then binds each one to a view model property through a two-way binding. The
 * file-type radio buttons show or hide the delimiters group. The open-file button and the
 * parameter link pass their results to the view model, and the start-row box accepts only digits.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Viewer.Common.Internal;
using GrapeCity.QuaveRen.Design.DataBindingWizard;

namespace GrapeCity.QuaveRen.Design.Win.Internal
{
	internal class CsvConnectionUI : caj
	{
		/// <summary>
		/// Fixed width of the last column in both the data and the delimiters tables, so their
		/// checkbox columns line up.
		/// </summary>
		private const int _columnLastCheckboxWidth = 240;

		/// <summary>
		/// Kept so the file-type handler can show or hide the whole delimiters group.
		/// </summary>
		private GroupBox _delimitersGroupBox;
		private TextBox _uriTextBox;
		private TextBox _dataStartsTextBox;
		private RadioButton _delimitedRadioButton;
		private RadioButton _fixedRadioButton;
		private ComboBox _encodingComboBox;
		private ComboBox _localeComboBox;
		private CheckBox _readFieldsFromFirstRowCheckBox;
		private LinkLabel _uriParamLinkLabel;
		// Delimiters
		private ComboBox _columnDelimiterComboBox;
		private ComboBox _rowDelimiterComboBox;
		private ComboBox _textQualifierComboBox;
		private CheckBox _mergeConsecutiveColumnDelimitersCheckBox;
		private CheckBox _mergeConsecutiveRowDelimitersCheckBox;

		private readonly cdl _viewModel;

		public CsvConnectionUI(cdl viewModel, cal ui) : base(ui)
		{
			_viewModel = viewModel;
			// Must run before BindToModel, which fills and binds the controls created here.
			this.InitializeComponent();
			this.BindToModel();
		}

		/// <summary>
		/// The VStack arguments are evaluated left to right, so the radio buttons and their
		/// handlers exist before _delimitersGroupBox is assigned by the last argument.
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();

			this.AutoScaleMode = AutoScaleMode.Dpi;
			this.AutoScaleDimensions = new System.Drawing.SizeF(96, 96);

			this.Controls.Add(Ui.VStack(
				Ui.Header(DataBindingWizardResources.CsvConnectionTitle),
				this.CreateGeneralGroupBox(),
				this.CreateDataGroupBox(),
				this._delimitersGroupBox = this.CreateDelimitersGroupBox()
			));

			this.ResumeLayout(true);
		}

		private GroupBox CreateGeneralGroupBox()
		{
			_uriTextBox = Ui.FocusedTextBox(null, false);
			var selectFilePathButton = Ui.Button(DataBindingWizardResources.OpenFile);
			selectFilePathButton.Click += selectFilePathButton_Click;
			this._uriParamLinkLabel = Ui.Link(DataBindingWizardResources.SelectParameterCaption);
			this._delimitedRadioButton = Ui.RadioButton(DataBindingWizardResources.CSVFileTypeDelimited);
			this._fixedRadioButton = Ui.RadioButton(DataBindingWizardResources.CSVFileTypeFixed);
			this._encodingComboBox = Ui.ComboBox(false);
			this._localeComboBox = Ui.ComboBox(false);
			// Columns are a 125-wide label column, two 50% editor columns and two auto-sized
			// columns for the button and the link; the null cell in the first row is taken up by
			// the URI box span.
			var table = Ui.TableLayoutEditors(
				new ColumnStyle[] { Ui.Column(125), Ui.ColumnPercent(50), Ui.ColumnPercent(50), Ui.ColumnAuto(), Ui.ColumnAuto() },
				new[]
				{
					new Control[] { Ui.Label(DataBindingWizardResources.FilePathLabel), _uriTextBox, null, selectFilePathButton, this._uriParamLinkLabel },
					new Control[] {Ui.Label(DataBindingWizardResources.FileTypeCaption), this._delimitedRadioButton, this._fixedRadioButton },
					new Control[] { Ui.Label(DataBindingWizardResources.FileEncodingCaption), _encodingComboBox },
					new Control[] { Ui.Label(DataBindingWizardResources.FileLocaleCaption), _localeComboBox }
				}
			);

			// The URI box spans both percent columns, and the fixed radio button spans three
			// columns starting from the second percent column.
			table.SetColumnSpan(_uriTextBox, 2);
			table.SetColumnSpan(_fixedRadioButton, 3);
			table.SetColumnSpan(_encodingComboBox, 2);
			table.SetColumnSpan(_localeComboBox, 2);

			_delimitedRadioButton.CheckedChanged += RadioButton_CheckedChanged;
			_fixedRadioButton.CheckedChanged += RadioButton_CheckedChanged;

			this._uriParamLinkLabel.Click += selectFilePathParameter_Click;

			return Ui.Group(DataBindingWizardResources.CSVGeneralGroupName, table);
		}

		private void RadioButton_CheckedChanged(object sender, EventArgs e)
		{
			// Guards against CheckedChanged firing before the delimiters group has been created
			// and assigned.
			if (this._delimitersGroupBox != null && this._delimitedRadioButton != null)
			{
				// Delimiter settings apply only to delimited files, so the group is both hidden
				// and disabled for fixed-width files.
				this._delimitersGroupBox.Visible = this._delimitedRadioButton.Checked;
				this._delimitersGroupBox.Enabled = this._delimitedRadioButton.Checked;
			}
		}

		private GroupBox CreateDataGroupBox()
		{
			var lable = Ui.Label(DataBindingWizardResources.CSVDataStartsAtRowCaption);
			this._dataStartsTextBox = Ui.TextBox(t => { t.Dock = DockStyle.Fill; t.TextAlign = HorizontalAlignment.Center; }, false);
			this._dataStartsTextBox.KeyPress += DataStartsTextBox_KeyPress;
			_readFieldsFromFirstRowCheckBox = Ui.DefaultCheckBox(DataBindingWizardResources.CSVReadFieldNamesFromTheFirstRow);
			var table = Ui.TableLayoutEditors(
				new ColumnStyle[] { Ui.Column(125), Ui.ColumnPercent(100), Ui.Column(_columnLastCheckboxWidth) },
				new[]
				{
					new Control[] { lable, _dataStartsTextBox, _readFieldsFromFirstRowCheckBox },
				}
			);

			return Ui.Group(DataBindingWizardResources.CSVDataGroupName, table);
		}

		private void DataStartsTextBox_KeyPress(object sender, KeyPressEventArgs e)
		{
			// Control characters such as Backspace pass through, and any other non-digit key is
			// swallowed by setting Handled.
			bool control = Char.IsControl(e.KeyChar);
			if (!control)
			{
				if (!Char.IsDigit(e.KeyChar))
				{
					e.Handled = true;
				}
			}
		}

		private GroupBox CreateDelimitersGroupBox()
		{
			var lable1 = Ui.Label(DataBindingWizardResources.CSVColumnDelimiterCaption);
			_columnDelimiterComboBox = Ui.ComboBox(false);
			_mergeConsecutiveColumnDelimitersCheckBox = Ui.DefaultCheckBox(DataBindingWizardResources.CSVMergeColumnsSeparatorsCaption);

			var lable2 = Ui.Label(DataBindingWizardResources.CSVRowDelimiterCaption);
			_rowDelimiterComboBox = Ui.ComboBox(false);
			_mergeConsecutiveRowDelimitersCheckBox = Ui.DefaultCheckBox(DataBindingWizardResources.CSVMergeRowSeparatorsCaption);

			var lable3 = Ui.Label(DataBindingWizardResources.CSVTextQualifierCaption);
			_textQualifierComboBox = Ui.ComboBox(false);

			var table = Ui.TableLayoutEditors(
				new ColumnStyle[] { Ui.Column(125), Ui.ColumnPercent(100), Ui.Column(_columnLastCheckboxWidth) },
				new[]
				{
					new Control[] { lable1, _columnDelimiterComboBox, _mergeConsecutiveColumnDelimitersCheckBox },
					new Control[] { lable2, _rowDelimiterComboBox, _mergeConsecutiveRowDelimitersCheckBox },
					new Control[] { lable3, _textQualifierComboBox }
				}
			);

			return Ui.Group(DataBindingWizardResources.CSVDelimitersGroupName, table);
		}
		
		private void selectFilePathParameter_Click(object sender, System.EventArgs e)
		{
			this._viewModel.SelectFilePathParameter();
		}

		private void selectFilePathButton_Click(object sender, EventArgs e)
		{
			// The using declaration disposes the dialog when the handler returns.
			using var ofd = new OpenFileDialog
			{
				Title = DataBindingWizardResources.CSVOpenFileDialogTitle,
				Filter = DataBindingWizardResources.CSVOpenFileDialogFilter
			};
			// Only a confirmed choice writes the path to the view model; Cancel leaves Uri
			// unchanged.
			if (ofd.ShowDialog() == DialogResult.OK)
			{
				this._viewModel.Uri = ofd.FileName;
			}
		}

		/// <summary>
		/// Used as the model-to-text converter for the start row, for example 3u becomes "3".
		/// </summary>
		private string ConvertUIntToString(uint value)
		{
			return Convert.ToString(value);
		}

		public void BindToModel()
		{
			// Existing bindings are removed before new ones are added through AddBindings below.
			this.ClearBindings();
			// The combo boxes are filled before the bindings are added, so each list already holds
			// its choices when its binding is created; the locale list shows each item's
			// EnglishName property.
			this._localeComboBox.Items.AddRange(this._viewModel.Locales);
			this._localeComboBox.DisplayMember = "EnglishName";
			this._encodingComboBox.Items.AddRange(this._viewModel.Encodings);
			this._encodingComboBox.DisplayMember = "DisplayName";
			this._textQualifierComboBox.Items.AddRange(this._viewModel.GetTextQualifiers());
			this._rowDelimiterComboBox.Items.AddRange(this._viewModel.GetRowDelimiters());
			this._columnDelimiterComboBox.Items.AddRange(this._viewModel.GetColumnDelimiters());

			// Each TwoWayBind takes the control, a getter from the view model, a setter back into
			// it, and an adapter for that control kind. For the start row, text is produced by
			// ConvertUIntToString and parsed through GetValidStartRowValue.
			this.AddBindings(
				this._viewModel.TwoWayBind(this._uriTextBox, m => m.Uri, (t, v) => t.Uri = v, this._uriTextBox.TextBoxAdapter(true)),
				this._viewModel.TwoWayBind(this._dataStartsTextBox, m => m.DataStartsRow,
					(t, v) => t.DataStartsRow = v,
					this._dataStartsTextBox.TextBoxConverterAdapter(
						(arg) => ConvertUIntToString(arg), // To String
						(arg) => _viewModel.GetValidStartRowValue(arg), // Can Parse
						   true)),
				this._viewModel.TwoWayBind(this._mergeConsecutiveColumnDelimitersCheckBox, m => m.MergeConsecutiveColumnDelimiters, (m, c) => m.MergeConsecutiveColumnDelimiters = c, this._mergeConsecutiveColumnDelimitersCheckBox.CheckBoxAdapter()),
				this._viewModel.TwoWayBind(this._mergeConsecutiveRowDelimitersCheckBox, m => m.MergeConsecutiveRowDelimiters, (m, c) => m.MergeConsecutiveRowDelimiters = c, this._mergeConsecutiveRowDelimitersCheckBox.CheckBoxAdapter()),
				this._viewModel.TwoWayBind(this._readFieldsFromFirstRowCheckBox, m => m.ReadFieldsFromFirstRow, (m, c) => m.ReadFieldsFromFirstRow = c, this._readFieldsFromFirstRowCheckBox.CheckBoxAdapter()),
				this._viewModel.TwoWayBind(this._delimitedRadioButton, m => m.Delimited, (m, rb) => m.Delimited = rb, this._delimitedRadioButton.RadioButtonAdapter()),
				this._viewModel.TwoWayBind(this._fixedRadioButton, m => m.Fixed, (m, rb) => m.Fixed = rb, this._fixedRadioButton.RadioButtonAdapter()),
				this._viewModel.TwoWayBind(this._encodingComboBox, m => m.Encoding, (m, cb) => m.Encoding = cb, this._encodingComboBox.ComboBoxValueAdapter()),
				this._viewModel.TwoWayBind(this._localeComboBox, m => m.Locale, (m, cb) => m.Locale = cb, this._localeComboBox.ComboBoxValueAdapter()),
				this._viewModel.TwoWayBind(this._columnDelimiterComboBox, m => m.ColumnDelimiter, (m, cb) => m.ColumnDelimiter = cb, this._columnDelimiterComboBox.ComboBoxValueAdapter()),
				this._viewModel.TwoWayBind(this._rowDelimiterComboBox, m => m.RowDelimiter, (m, cb) => m.RowDelimiter = cb, this._rowDelimiterComboBox.ComboBoxValueAdapter()),
				this._viewModel.TwoWayBind(this._textQualifierComboBox, m => m.TextQualifier, (m, cb) => m.TextQualifier = cb, this._textQualifierComboBox.ComboBoxValueAdapter())
			);
		}
	}
}

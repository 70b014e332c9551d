/*
 * Lets the user edit a CSV connection string in a dialog. The incoming string is parsed into a
 * CsvConnectionString, which is wrapped in a CsvSettingsViewModel, and the setting controls are
 * bound to that view model so each edit reaches it as it happens. Encoding and locale combo boxes
 * bind through Format/Parse handlers that convert between objects and their display names.
 * Changing the data type shows or hides the delimiter-only controls and the width column. Clicking
 * OK serializes the same CsvConnectionString into ConnectionString; cancelling leaves the string
 * that was passed in.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Resources;
using System.Text;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.Controls.CsvDataSourceEditor.ViewModels;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Extensibility.Data;
using GrapeCity.BI.Data.DataProviders.Csv;

namespace GrapeCity.QuaveRen.Design.Controls.CsvDataSourceEditor
{
    using Resources = GrapeCity.QuaveRen.Design.ArDesigner.Dialogs.Resources;
    using DataTable = System.Data.DataTable;

    internal class CsvConnectionStringEditorForm : Form
    {
        /// <summary>
        /// Wraps another locator and remembers each resource's bytes and parent URI by name. The
        /// first request reads the whole stream into an array, rewinds it and returns the wrapped
        /// locator's own resource. Later requests with the same name get a new MemoryStream over
        /// the stored bytes, so no two callers share a read position. Only ResourceInfo.Name is
        /// used as the key, so two requests with the same name but different types hit the same
        /// entry.
        /// </summary>
        private sealed class CachedResourceLocator : ResourceLocator
        {
            private readonly ResourceLocator _resourceLocator;
            /// <summary>
            /// Key is the resource name. The value pairs the content bytes with the resource's
            /// ParentUri, so a cached hit can rebuild a Resource without calling the wrapped
            /// locator.
            /// </summary>
            private readonly IDictionary<string, KeyValuePair<byte[], Uri>> _cache = new ConcurrentDictionary<string, KeyValuePair<byte[], Uri>>();

            public CachedResourceLocator(ResourceLocator resourceLocator)
            {
                _resourceLocator = resourceLocator;
                // Copies the wrapped locator's BaseUri so relative names resolve the same way
                // through the cache.
                BaseUri = _resourceLocator.BaseUri;
            }

            public override Resource GetResource(ResourceInfo resourceInfo)
            {
                if (_cache.TryGetValue(resourceInfo.Name, out var v))
                    return new Resource(new MemoryStream(v.Key), v.Value);

                var res = _resourceLocator.GetResource(resourceInfo);
                byte[] data = new byte[res.Value.Length];
                res.Value.Read(data, 0, data.Length);
                // Rewinds after copying so the caller of this first request still reads the stream
                // from its start.
                res.Value.Position = 0;
                _cache[resourceInfo.Name] = new KeyValuePair<byte[], Uri>(data, res.ParentUri);
                return res;
            }
        }

        /// <summary>
        /// Holds the constructor argument until OK is clicked, then the serialized edited settings.
        /// </summary>
        public string ConnectionString => _connectionString;

        private string _connectionString;
        /// <summary>
        /// Shared object: the view model is built on it, and buttonOk_Click serializes it.
        /// </summary>
        private readonly CsvConnectionString _csvConnectionString;
        private readonly CsvSettingsViewModel _viewModel;
        /// <summary>
        /// Cached wrapper around the locator passed to the constructor, or null. When null,
        /// IsValidPath checks the local file system instead.
        /// </summary>
        private readonly ResourceLocator _resourceLocator;

        private IContainer components;
        private TableLayoutPanel tableLayoutPanelMain;
        private Button buttonOk;
        private Button buttonCancel;
        private Panel panelTop;
        private TableLayoutPanel tableLayoutPanelTop;
        private Label labelStartingRow;
        private ComboBox comboBoxDataType;
        private Label labelDataType;
        private ComboBox comboBoxLocale;
        private Label labelLocale;
        private Label labelEncoding;
        private Panel panelSource;
        private Label labelSource;
        private Label labelFilePath;
        private Panel panelFilePath;
        private TableLayoutPanel tableLayoutPanelFilePath;
        private Button buttonOpenCsvFile;
        private TextBox textBoxFilePath;
        private ComboBox comboBoxEncoding;
        private Label labelTextQualifiers;
        private ComboBox comboBoxTextQualifiers;
        private CheckBox checkBoxColumnsHaveHeaders;
        private Label labelColumnSeparator;
        private Label labelRowSeparator;
        private ComboBox comboBoxColumnSeparator;
        private ComboBox comboBoxRowSeparator;
        private CheckBox checkBoxJoinColumnSeparators;
        private CheckBox checkBoxJoinRowSeparators;
        private Panel panelColumns;
        private Label labelColumns;
        private DataGridView dataGridViewColumns;
        private DataGridViewTextBoxColumn columnName;
        private DataGridViewTextBoxColumn columnWidth;
        private DataGridViewComboBoxColumn columnDataType;
        private DataGridView dataGridViewPreview;
        private Panel panelPreview;
        private Label labelPreview;
        private Panel panelColumnsButtons;
        private TableLayoutPanel tableLayoutPanelColumns;
        private Button buttonAddColumn;
        private Button buttonDeleteColumn;
        private Button buttonGetFromPreview;
        private ErrorProvider errorProvider;
        private NumericUpDown numericUpDownStartRow;
        private SplitContainer splitContainer1;

        /// <summary>
        /// Lookup tables for the Parse handlers, which map display text back to an object. If two
        /// entries share a display name, FirstOrDefault returns the earlier one.
        /// </summary>
        private static readonly Encoding[] Encodings = Encoding.GetEncodings().Select(e => e.GetEncoding()).ToArray();
        private static readonly CultureInfo[] Locales = CultureInfo.GetCultures(CultureTypes.SpecificCultures).ToArray();

        /// <summary>
        /// Builds and localizes the controls first, then creates the parsed connection string and
        /// view model. The combo box lists are filled before the bindings are added, so bound
        /// values can be matched against list entries. Visibility is set once for the initial data
        /// type and again whenever DataType changes.
        /// </summary>
        public CsvConnectionStringEditorForm(string connectionString, ResourceLocator resourceLocator = null)
        {
            InitializeComponent();

            LocalizeComponent();

            // A null locator stays null rather than being wrapped.
            _resourceLocator = resourceLocator != null ? new CachedResourceLocator(resourceLocator) : null;
            foreach (var cb in tableLayoutPanelTop.Controls.OfType<ComboBox>())
            {
                // Each top-panel combo box gets its own Resize handler. After a resize, the
                // handler clears the text highlight of any combo box that is not focused.
                // BeginInvoke needs a window handle and defers the work until the current message
                // finishes. IsDisposed is checked again because the form may close before the
                // queued call runs.
                tableLayoutPanelTop.Resize += (sender, e) =>
                {
                    if (IsHandleCreated && !IsDisposed)
                    {
                        BeginInvoke(new MethodInvoker(() =>
                        {
                            if (IsDisposed)
                                return;
                            if (!cb.Focused)
                                cb.SelectionLength = 0;
                        }));
                    }
                };

            }
            _connectionString = connectionString;
            _csvConnectionString = new CsvConnectionString(_connectionString);
            _viewModel = new CsvSettingsViewModel(_csvConnectionString, _resourceLocator);
            // Turned off so the grid shows only the three designer columns, not one per view-model
            // property.
            dataGridViewColumns.AutoGenerateColumns = false;


            FillComboBoxes();
            BindValues();
            UpdateControlsVisibility();

            _viewModel.PropertyChanged += (sender, args) =>
            {
                if (args.PropertyName == nameof(CsvSettingsViewModel.DataType))
                    UpdateControlsVisibility();

            };
        }


        /// <summary>
        /// Replaces designer texts with strings from the dialogs Resources class aliased above,
        /// covering the form title, buttons, labels, check boxes and grid headers.
        /// </summary>
        private void LocalizeComponent()
        {
            Text = Resources.CsvConnectionStringEditorForm_Text;
            buttonAddColumn.Text = Resources.CsvConnectionStringEditorForm_buttonAddColumnText;
            buttonCancel.Text = Resources.CsvConnectionStringEditorForm_buttonCancelText;
            buttonDeleteColumn.Text = Resources.CsvConnectionStringEditorForm_buttonDeleteColumnText;
            buttonGetFromPreview.Text = Resources.CsvConnectionStringEditorForm_buttonGetFromPreviewText;
            buttonOk.Text = Resources.CsvConnectionStringEditorForm_buttonOkText;
            buttonOpenCsvFile.Text = Resources.CsvConnectionStringEditorForm_buttonOpenCsvFileText;
            checkBoxColumnsHaveHeaders.Text = Resources.CsvConnectionStringEditorForm_checkBoxColumnsHaveHeadersText;
            checkBoxJoinColumnSeparators.Text = Resources.CsvConnectionStringEditorForm_checkBoxJoinColumnSeparatorsText;
            checkBoxJoinRowSeparators.Text = Resources.CsvConnectionStringEditorForm_checkBoxJoinRowSeparatorsText;
            columnDataType.HeaderText = Resources.CsvConnectionStringEditorForm_columnDataTypeHeaderText;
            columnName.HeaderText = Resources.CsvConnectionStringEditorForm_columnNameHeaderText;
            columnWidth.HeaderText = Resources.CsvConnectionStringEditorForm_columnWidthHeaderText;
            labelColumnSeparator.Text = Resources.CsvConnectionStringEditorForm_labelColumnSeparatorText;
            labelColumns.Text = Resources.CsvConnectionStringEditorForm_labelColumnsText;
            labelDataType.Text = Resources.CsvConnectionStringEditorForm_labelDataTypeText;
            labelEncoding.Text = Resources.CsvConnectionStringEditorForm_labelEncodingText;
            labelFilePath.Text = Resources.CsvConnectionStringEditorForm_labelFilePathText;
            labelLocale.Text = Resources.CsvConnectionStringEditorForm_labelLocaleText;
            labelPreview.Text = Resources.CsvConnectionStringEditorForm_labelPreviewText;
            labelRowSeparator.Text = Resources.CsvConnectionStringEditorForm_labelRowSeparatorText;
            labelSource.Text = Resources.CsvConnectionStringEditorForm_labelSourceText;
            labelStartingRow.Text = Resources.CsvConnectionStringEditorForm_labelStartingRowText;
            labelTextQualifiers.Text = Resources.CsvConnectionStringEditorForm_labelTextQualifiersText;
        }

        /// <summary>
        /// Fills each list with LabeledItem pairs: DisplayMember "Value" shows the label and
        /// ValueMember "Key" yields the underlying object. Encodings are sorted by EncodingName and
        /// locales by DisplayName. The separator and qualifier combos list only the Keys of the
        /// predefined collections, which the user can still type over. The grid's type column
        /// offers the ColumnType enum values.
        /// </summary>
        private void FillComboBoxes()
        {
            comboBoxEncoding.DataSource = Encoding.GetEncodings()
                .Select(e => e.GetEncoding())
                .OrderBy(e => e.EncodingName)
                .Select(item => new LabeledItem<Encoding, string>(item, item.EncodingName))
                .ToList();
            comboBoxEncoding.DisplayMember = "Value";
            comboBoxEncoding.ValueMember = "Key";

            comboBoxLocale.DataSource = CultureInfo.GetCultures(CultureTypes.SpecificCultures)
                .Select(item => new LabeledItem<CultureInfo, string>(item, item.DisplayName))
                .OrderBy(e => e.Value).ToList();
            comboBoxLocale.DisplayMember = "Value";
            comboBoxLocale.ValueMember = "Key";

            comboBoxDataType.DataSource = Enum.GetValues(typeof(CsvSettingsViewModel.CsvDataType))
                .Cast<CsvSettingsViewModel.CsvDataType>()
                .Select(item => new LabeledItem<CsvSettingsViewModel.CsvDataType, string>(item, GetDisplayName(item)))
                .ToList();
            comboBoxDataType.DisplayMember = "Value";
            comboBoxDataType.ValueMember = "Key";

            comboBoxColumnSeparator.DataSource = CsvSettingsViewModel.PredefinedValues.ColumnSeparators.Select(x => x.Key).ToList();
            comboBoxRowSeparator.DataSource = CsvSettingsViewModel.PredefinedValues.RowSeparators.Select(x => x.Key).ToList();
            comboBoxTextQualifiers.DataSource = CsvSettingsViewModel.PredefinedValues.TextQualifiers.Select(x => x.Key).ToList();
            columnDataType.DataSource = Enum.GetValues(typeof(CsvConnectionString.ColumnType));
        }

        /// <summary>
        /// Fixed and Delimited get localized names; any other enum value falls back to its
        /// identifier.
        /// </summary>
        private static string GetDisplayName(CsvSettingsViewModel.CsvDataType item)
        {
            return item switch
            {
                CsvSettingsViewModel.CsvDataType.Fixed => CommonResources.CsvDataType_Fixed,
                CsvSettingsViewModel.CsvDataType.Delimited => CommonResources.CsvDataType_Delimited,
                _ => item.ToString(),
            };
        }


        /// <summary>
        /// Binds the controls with OnPropertyChanged so the view model updates on every change, not
        /// only when focus leaves the control. Encoding and locale bind Text, so typed or selected
        /// names go through the Parse handlers. Button visibility and enabled state, the preview
        /// grid's DataSource and the columns grid all follow view-model properties.
        /// </summary>
        private void BindValues()
        {
            var encodingBinding = comboBoxEncoding.DataBindings.Add(
                propertyName: nameof(ComboBox.Text),
                dataSource: _viewModel,
                dataMember: nameof(CsvSettingsViewModel.Encoding),
                formattingEnabled: true,
                updateMode: DataSourceUpdateMode.OnPropertyChanged);

            encodingBinding.Format += EncodingBindingOnFormat;
            encodingBinding.Parse += EncodingBindingOnParse;

            var localeBinding = comboBoxLocale.DataBindings.Add(
                propertyName: nameof(ComboBox.Text),
                dataSource: _viewModel,
                dataMember: nameof(CsvSettingsViewModel.Locale),
                formattingEnabled: true,
                updateMode: DataSourceUpdateMode.OnPropertyChanged);

            localeBinding.Format += LocaleBindingOnFormat;
            localeBinding.Parse += LocaleBindingOnParse;

            numericUpDownStartRow.DataBindings.Add("Value", _viewModel, "DataStartLine", false, DataSourceUpdateMode.OnPropertyChanged);
            checkBoxColumnsHaveHeaders.DataBindings.Add("Checked", _viewModel, "HasHeaders", false, DataSourceUpdateMode.OnPropertyChanged);
            // SelectedValue yields the LabeledItem Key, which is the enum value itself, so no
            // conversion handler is needed here.
            comboBoxDataType.DataBindings.Add(new Binding("SelectedValue", _viewModel, "DataType", false, DataSourceUpdateMode.OnPropertyChanged));
            comboBoxTextQualifiers.DataBindings.Add("Text", _viewModel, "TextQualifier", false, DataSourceUpdateMode.OnPropertyChanged);
            comboBoxColumnSeparator.DataBindings.Add("Text", _viewModel, "ColumnsSeparator", false, DataSourceUpdateMode.OnPropertyChanged);
            comboBoxRowSeparator.DataBindings.Add("Text", _viewModel, "RowSeparator", false, DataSourceUpdateMode.OnPropertyChanged);
            checkBoxJoinColumnSeparators.DataBindings.Add("Checked", _viewModel, "JoinColumnsSeparators", false, DataSourceUpdateMode.OnPropertyChanged);
            checkBoxJoinRowSeparators.DataBindings.Add("Checked", _viewModel, "JoinRowsSeparators", false, DataSourceUpdateMode.OnPropertyChanged);
            // OnValidation only matters for two-way edits; a button's Visible is effectively read
            // from the view model.
            buttonAddColumn.DataBindings.Add("Visible", _viewModel, "AllowAddRemoveColumns", false, DataSourceUpdateMode.OnValidation);
            buttonDeleteColumn.DataBindings.Add("Visible", _viewModel, "AllowAddRemoveColumns", false, DataSourceUpdateMode.OnValidation);
            dataGridViewColumns.DataSource = _viewModel.Columns;
            dataGridViewPreview.DataBindings.Add("DataSource", _viewModel, "PreviewTable", false, DataSourceUpdateMode.OnPropertyChanged);
            buttonGetFromPreview.DataBindings.Add("Enabled", _viewModel, "GetFromPreviewEnabled", false, DataSourceUpdateMode.OnPropertyChanged);
            buttonOk.DataBindings.Add("Enabled", _viewModel, "OkEnabled", false, DataSourceUpdateMode.OnPropertyChanged);
        }

        /// <summary>
        /// Runs after the preview is rebound and takes each header text from the DataTable column
        /// Caption, matched by the grid column Name. It also marks each column resizable.
        /// </summary>
        private void dataGridViewPreview_DataBindingComplete(object sender, DataGridViewBindingCompleteEventArgs e)
        {
            var dataTable = dataGridViewPreview.DataSource as DataTable;
            foreach (DataGridViewColumn column in dataGridViewPreview.Columns)
            {
                column.HeaderText = dataTable.Columns[column.Name].Caption;
                column.Resizable = DataGridViewTriState.True;
            }
        }

        /// <summary>
        /// Shows the encoding's EncodingName; a null value becomes an empty box.
        /// </summary>
        private void EncodingBindingOnFormat(object sender, ConvertEventArgs convertEventArgs)
        {
            var encoding = convertEventArgs.Value as Encoding;
            convertEventArgs.Value = encoding == null ? string.Empty : encoding.EncodingName;
        }

        /// <summary>
        /// Looks up the typed or selected text by exact EncodingName. Text that matches no entry
        /// keeps the view model's current Encoding, so partial typing never sets a null encoding.
        /// </summary>
        private void EncodingBindingOnParse(object sender, ConvertEventArgs convertEventArgs)
        {
            var encodingName = (string)convertEventArgs.Value;
            var encoding = Encodings.FirstOrDefault(e => e.EncodingName == encodingName);
            convertEventArgs.Value = encoding ?? _viewModel.Encoding;
        }

        /// <summary>
        /// Shows the culture's DisplayName; a null value becomes an empty box.
        /// </summary>
        private void LocaleBindingOnFormat(object sender, ConvertEventArgs convertEventArgs)
        {
            var locale = convertEventArgs.Value as CultureInfo;
            convertEventArgs.Value = locale == null ? string.Empty : locale.DisplayName;
        }

        /// <summary>
        /// Same as the encoding parse: an exact DisplayName match wins, otherwise the current
        /// Locale is kept.
        /// </summary>
        private void LocaleBindingOnParse(object sender, ConvertEventArgs convertEventArgs)
        {
            var localeName = (string)convertEventArgs.Value;
            var locale = Locales.FirstOrDefault(l => l.DisplayName == localeName);
            convertEventArgs.Value = locale ?? _viewModel.Locale;
        }

        /// <summary>
        /// For Delimited data, shows the controls tagged "Delimited" (qualifier, separators, join
        /// options and their labels) and hides the width column. For any other type, the reverse.
        /// </summary>
        private void UpdateControlsVisibility()
        {
            var delimitedVisible = _viewModel.DataType == CsvSettingsViewModel.CsvDataType.Delimited;

            tableLayoutPanelTop.Controls.Cast<Control>()
                .Where(c => c.Tag == (object)"Delimited")
                .ForEach(c => c.Visible = delimitedVisible);

            columnWidth.Visible = !delimitedVisible;
        }

        private void buttonOpenCsvFile_Click(object sender, EventArgs e)
        {
            var path = textBoxFilePath.Text;
            _viewModel.Path = path;
            if (IsValidPath(path))
            {
                if(_csvConnectionString.Path.Trim().StartsWith("https://") || _csvConnectionString.Path.Trim().StartsWith("http://")) {
                    _viewModel.UpdatePreview();
                    return;
                }
            }
            using var dialog = new OpenFileDialog();
            // Title and filter come from CommonResources through a ResourceManager, not the
            // generated properties.
            ResourceManager res = new ResourceManager(typeof(GrapeCity.QuaveRen.Design.Resources.CommonResources));

            dialog.Title = res.GetString("CsvFileTypeEditor_OpenFileTitle");
            dialog.Filter = res.GetString("CsvFileTypeEditor_Filter");
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                _viewModel.Path = dialog.FileName;
                textBoxFilePath.Text = dialog.FileName;
            }
        }

        /// <summary>
        /// Has three outcomes, and each one also sets or clears the error icon on the path box.
        /// With a locator and a non-empty path: a resource with a stream returns true, while a null
        /// stream or any exception returns false with "file not found". Without a locator, a
        /// non-empty path missing on disk returns false with that error. Everything else, including
        /// an empty path or an existing local file with no locator, clears the error and returns
        /// false. So true only comes from the locator branch.
        /// </summary>
        private bool IsValidPath(string path)
        {
            bool isValid = true;
            if (!string.IsNullOrEmpty(path) && _resourceLocator is not null)
            {
                try
                {
                    // Goes through the cached wrapper, so asking again for the same path reuses
                    // the stored bytes.
                    var resource = _resourceLocator.GetResource(new ResourceInfo(path, ResourceType.Csv));
                    if (resource.Value == null)
                    {
                        errorProvider.SetError(textBoxFilePath, CommonResources.ErrorFileNotFound);
                        isValid = false;
                    }
                    else
                    {
                        errorProvider.SetError(textBoxFilePath, string.Empty);
                    }
                }
                catch (Exception)
                {
                    errorProvider.SetError(textBoxFilePath, CommonResources.ErrorFileNotFound);
                    isValid = false;
                }
            }
            else if (!string.IsNullOrEmpty(path) && !File.Exists(path))
            {
                errorProvider.SetError(textBoxFilePath, CommonResources.ErrorFileNotFound);
                isValid = false;
            }
            else
            {
                errorProvider.SetError(textBoxFilePath, "");
                isValid = false;
            }
            return isValid;
        }

        private void buttonAddColumn_Click(object sender, EventArgs e)
        {
            // Appends a column view model around a default Column; Refresh repaints the grid for
            // the changed collection.
            var newColumn = new CsvColumnViewModel(new CsvConnectionString.Column());
            _viewModel.Columns.Add(newColumn);
            dataGridViewColumns.Refresh();
        }

        /// <summary>
        /// Removes the view model behind the current row. Nothing happens when there is no current
        /// row or it is not bound to a CsvColumnViewModel.
        /// </summary>
        private void buttonDeleteColumn_Click(object sender, EventArgs e)
        {
            if (dataGridViewColumns.CurrentRow?.DataBoundItem != null)
            {
                if (dataGridViewColumns.CurrentRow.DataBoundItem is CsvColumnViewModel column)
                {
                    _viewModel.Columns.Remove(column);
                    dataGridViewColumns.Refresh();
                }
            }
        }

        /// <summary>
        /// The button's DialogResult closes the dialog; this handler only captures the string that
        /// ConnectionString returns afterwards.
        /// </summary>
        private void buttonOk_Click(object sender, EventArgs e)
        {
            _connectionString = _csvConnectionString.ToString();
        }

        /// <summary>
        /// The view model fills the columns from the preview; the button's Enabled state is bound
        /// to GetFromPreviewEnabled.
        /// </summary>
        private void buttonGetFromPreview_Click(object sender, EventArgs e)
        {
            _viewModel.GetFromPreview();
        }

        /// <summary>
        /// Pins each generated preview column's display order to its index, so columns appear in
        /// DataTable order.
        /// </summary>
        private void dataGridViewPreview_ColumnAdded(object sender, DataGridViewColumnEventArgs e)
        {
            e.Column.DisplayIndex = e.Column.Index;
        }

        /// <summary>
        /// The grid reuses one TextBox editing control across cells. Index 1 is the width column,
        /// from the name, width, type order in InitializeComponent. The numeric-only handlers are
        /// attached when editing that column and detached when editing another one.
        /// </summary>
        private void dataGridViewColumns_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
        {
            if (e.Control is TextBox textBox)
            {
                if (dataGridViewColumns.CurrentCell.ColumnIndex == 1)//"Width" column
                {
                    textBox.KeyPress += tb_KeyPress;
                    textBox.TextChanged += TextBoxOnTextChanged;
                }
                else
                {
                    textBox.KeyPress -= tb_KeyPress;
                    textBox.TextChanged -= TextBoxOnTextChanged;
                }
            }
        }

        /// <summary>
        /// Guards against text that passes KeyPress but does not fit an Int32. All-digit text that
        /// overflows loses its last character: 2147483648 becomes 214748364, which fits. Other
        /// failing text, such as pasted 12a, becomes 0. The caret then moves to the end. Setting
        /// Text raises this event again, so the shortened value is checked once more.
        /// </summary>
        private void TextBoxOnTextChanged(object sender, EventArgs eventArgs)
        {
            if (sender is TextBox textBox && dataGridViewColumns.CurrentCell.ColumnIndex == 1 && textBox.Text != string.Empty)
            {
                bool isDigit = textBox.Text.All(char.IsDigit);

                try
                {
                    Convert.ToInt32(textBox.Text);
                }
                catch
                {
                    textBox.Text = isDigit ? textBox.Text.Substring(0, textBox.Text.Length - 1) : "0";
                    textBox.Select(textBox.Text.Length, textBox.Text.Length);
                }
            }
        }

        /// <summary>
        /// Blocks non-numeric keys in the width column, but allows backspace (character code 8).
        /// char.IsNumber accepts more than ASCII digits; any result that still fails Int32
        /// conversion is corrected by TextBoxOnTextChanged.
        /// </summary>
        private void tb_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (!char.IsNumber(e.KeyChar) && dataGridViewColumns.CurrentCell.ColumnIndex == 1 && e.KeyChar != 8)//"Width" column
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// The components container owns the ErrorProvider, so disposing it releases that provider
        /// before the form's own controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates and lays out the controls with layout suspended, loading sizes, positions and
        /// default texts from the form's resource file through ApplyResources. It tags the
        /// delimiter-only controls "Delimited" for UpdateControlsVisibility and wires the click,
        /// grid and editing handlers. It also makes OK and Cancel the accept and cancel buttons.
        /// The columns grid's column order sets the width column's index, which the key handlers
        /// rely on.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            var resources = new ComponentResourceManager(typeof(CsvConnectionStringEditorForm));
            tableLayoutPanelMain = new TableLayoutPanel();
            buttonOk = new Button();
            buttonCancel = new Button();
            panelTop = new Panel();
            tableLayoutPanelTop = new TableLayoutPanel();
            comboBoxDataType = new ComboBox();
            comboBoxLocale = new ComboBox();
            comboBoxEncoding = new ComboBox();
            comboBoxTextQualifiers = new ComboBox();
            checkBoxColumnsHaveHeaders = new CheckBox();
            comboBoxColumnSeparator = new ComboBox();
            comboBoxRowSeparator = new ComboBox();
            checkBoxJoinColumnSeparators = new CheckBox();
            checkBoxJoinRowSeparators = new CheckBox();
            dataGridViewColumns = new DataGridView();
            columnName = new DataGridViewTextBoxColumn();
            columnWidth = new DataGridViewTextBoxColumn();
            columnDataType = new DataGridViewComboBoxColumn();
            labelStartingRow = new Label();
            labelDataType = new Label();
            labelLocale = new Label();
            labelEncoding = new Label();
            panelSource = new Panel();
            labelSource = new Label();
            labelFilePath = new Label();
            panelFilePath = new Panel();
            tableLayoutPanelFilePath = new TableLayoutPanel();
            buttonOpenCsvFile = new Button();
            textBoxFilePath = new TextBox();
            labelTextQualifiers = new Label();
            labelColumnSeparator = new Label();
            labelRowSeparator = new Label();
            panelColumns = new Panel();
            labelColumns = new Label();
            dataGridViewPreview = new DataGridView();
            panelPreview = new Panel();
            labelPreview = new Label();
            panelColumnsButtons = new Panel();
            tableLayoutPanelColumns = new TableLayoutPanel();
            buttonGetFromPreview = new Button();
            buttonAddColumn = new Button();
            buttonDeleteColumn = new Button();
            numericUpDownStartRow = new NumericUpDown();
            errorProvider = new ErrorProvider(components);
            splitContainer1 = new SplitContainer();
            splitContainer1.BorderStyle = BorderStyle.FixedSingle;
            tableLayoutPanelMain.SuspendLayout();
            panelTop.SuspendLayout();
            tableLayoutPanelTop.SuspendLayout();
            ((ISupportInitialize)dataGridViewColumns).BeginInit();
            panelSource.SuspendLayout();
            panelFilePath.SuspendLayout();
            tableLayoutPanelFilePath.SuspendLayout();
            panelColumns.SuspendLayout();
            ((ISupportInitialize)dataGridViewPreview).BeginInit();
            panelPreview.SuspendLayout();
            panelColumnsButtons.SuspendLayout();
            tableLayoutPanelColumns.SuspendLayout();
            ((ISupportInitialize)numericUpDownStartRow).BeginInit();
            ((ISupportInitialize)errorProvider).BeginInit();
            ((ISupportInitialize)splitContainer1).BeginInit();
            splitContainer1.Panel1.SuspendLayout();
            splitContainer1.Panel2.SuspendLayout();
            splitContainer1.SuspendLayout();
            SuspendLayout();
            // 
            // tableLayoutPanelMain
            // 
            resources.ApplyResources(tableLayoutPanelMain, "tableLayoutPanelMain");
            tableLayoutPanelMain.Controls.Add(buttonOk, 1, 1);
            tableLayoutPanelMain.Controls.Add(buttonCancel, 2, 1);
            tableLayoutPanelMain.Controls.Add(panelTop, 0, 0);
            tableLayoutPanelMain.Name = "tableLayoutPanelMain";
            // 
            // buttonOk
            // 
            buttonOk.DialogResult = DialogResult.OK;
            resources.ApplyResources(buttonOk, "buttonOk");
            buttonOk.Name = "buttonOk";
            buttonOk.UseVisualStyleBackColor = true;
            buttonOk.Click += buttonOk_Click;
            // 
            // buttonCancel
            // 
            buttonCancel.DialogResult = DialogResult.Cancel;
            resources.ApplyResources(buttonCancel, "buttonCancel");
            buttonCancel.Name = "buttonCancel";
            buttonCancel.UseVisualStyleBackColor = true;
            // 
            // panelTop
            // 
            tableLayoutPanelMain.SetColumnSpan(panelTop, 3);
            panelTop.Controls.Add(tableLayoutPanelTop);
            resources.ApplyResources(panelTop, "panelTop");
            panelTop.Name = "panelTop";
            // 
            // tableLayoutPanelTop
            // 
            resources.ApplyResources(tableLayoutPanelTop, "tableLayoutPanelTop");
            tableLayoutPanelTop.Controls.Add(comboBoxDataType, 1, 3);
            tableLayoutPanelTop.Controls.Add(comboBoxLocale, 4, 2);
            tableLayoutPanelTop.Controls.Add(comboBoxEncoding, 1, 2);
            tableLayoutPanelTop.Controls.Add(comboBoxTextQualifiers, 1, 4);
            tableLayoutPanelTop.Controls.Add(checkBoxColumnsHaveHeaders, 4, 4);
            tableLayoutPanelTop.Controls.Add(comboBoxColumnSeparator, 1, 5);
            tableLayoutPanelTop.Controls.Add(comboBoxRowSeparator, 4, 5);
            tableLayoutPanelTop.Controls.Add(checkBoxJoinColumnSeparators, 1, 6);
            tableLayoutPanelTop.Controls.Add(checkBoxJoinRowSeparators, 4, 6);
            tableLayoutPanelTop.Controls.Add(labelStartingRow, 3, 3);
            tableLayoutPanelTop.Controls.Add(labelDataType, 0, 3);
            tableLayoutPanelTop.Controls.Add(labelLocale, 3, 2);
            tableLayoutPanelTop.Controls.Add(labelEncoding, 0, 2);
            tableLayoutPanelTop.Controls.Add(panelSource, 0, 0);
            tableLayoutPanelTop.Controls.Add(labelFilePath, 0, 1);
            tableLayoutPanelTop.Controls.Add(panelFilePath, 1, 1);
            tableLayoutPanelTop.Controls.Add(labelTextQualifiers, 0, 4);
            tableLayoutPanelTop.Controls.Add(labelColumnSeparator, 0, 5);
            tableLayoutPanelTop.Controls.Add(labelRowSeparator, 3, 5);
            tableLayoutPanelTop.Controls.Add(panelColumns, 0, 7);
            tableLayoutPanelTop.Controls.Add(panelColumnsButtons, 1, 7);
            tableLayoutPanelTop.Controls.Add(numericUpDownStartRow, 4, 3);
            tableLayoutPanelTop.Controls.Add(splitContainer1, 0, 8);
            tableLayoutPanelTop.Name = "tableLayoutPanelTop";
            // 
            // comboBoxDataType
            // 
            resources.ApplyResources(comboBoxDataType, "comboBoxDataType");
            comboBoxDataType.DropDownStyle = ComboBoxStyle.DropDownList;
            comboBoxDataType.FormattingEnabled = true;
            comboBoxDataType.Name = "comboBoxDataType";
            // 
            // comboBoxLocale
            // 
            resources.ApplyResources(comboBoxLocale, "comboBoxLocale");
            comboBoxLocale.FormattingEnabled = true;
            comboBoxLocale.Name = "comboBoxLocale";
            // 
            // comboBoxEncoding
            // 
            resources.ApplyResources(comboBoxEncoding, "comboBoxEncoding");
            comboBoxEncoding.FormattingEnabled = true;
            comboBoxEncoding.Name = "comboBoxEncoding";
            // 
            // comboBoxTextQualifiers
            // 
            resources.ApplyResources(comboBoxTextQualifiers, "comboBoxTextQualifiers");
            comboBoxTextQualifiers.FormattingEnabled = true;
            comboBoxTextQualifiers.Name = "comboBoxTextQualifiers";
            comboBoxTextQualifiers.Tag = "Delimited";
            // 
            // checkBoxColumnsHaveHeaders
            // 
            resources.ApplyResources(checkBoxColumnsHaveHeaders, "checkBoxColumnsHaveHeaders");
            checkBoxColumnsHaveHeaders.Name = "checkBoxColumnsHaveHeaders";
            checkBoxColumnsHaveHeaders.UseVisualStyleBackColor = true;
            // 
            // comboBoxColumnSeparator
            // 
            resources.ApplyResources(comboBoxColumnSeparator, "comboBoxColumnSeparator");
            comboBoxColumnSeparator.FormattingEnabled = true;
            comboBoxColumnSeparator.Name = "comboBoxColumnSeparator";
            comboBoxColumnSeparator.Tag = "Delimited";
            // 
            // comboBoxRowSeparator
            // 
            resources.ApplyResources(comboBoxRowSeparator, "comboBoxRowSeparator");
            comboBoxRowSeparator.FormattingEnabled = true;
            comboBoxRowSeparator.Name = "comboBoxRowSeparator";
            comboBoxRowSeparator.Tag = "Delimited";
            // 
            // checkBoxJoinColumnSeparators
            // 
            resources.ApplyResources(checkBoxJoinColumnSeparators, "checkBoxJoinColumnSeparators");
            checkBoxJoinColumnSeparators.Name = "checkBoxJoinColumnSeparators";
            checkBoxJoinColumnSeparators.Tag = "Delimited";
            checkBoxJoinColumnSeparators.UseVisualStyleBackColor = true;
            // 
            // checkBoxJoinRowSeparators
            // 
            resources.ApplyResources(checkBoxJoinRowSeparators, "checkBoxJoinRowSeparators");
            checkBoxJoinRowSeparators.Name = "checkBoxJoinRowSeparators";
            checkBoxJoinRowSeparators.Tag = "Delimited";
            checkBoxJoinRowSeparators.UseVisualStyleBackColor = true;
            // 
            // dataGridViewColumns
            // 
            dataGridViewColumns.AllowUserToAddRows = false;
            dataGridViewColumns.AllowUserToDeleteRows = false;
            dataGridViewColumns.AllowUserToResizeColumns = false;
            dataGridViewColumns.AllowUserToResizeRows = false;
            dataGridViewColumns.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            dataGridViewColumns.BackgroundColor = SystemColors.ControlLightLight;
            dataGridViewColumns.BorderStyle = BorderStyle.Fixed3D;
            dataGridViewColumns.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dataGridViewColumns.Columns.AddRange(new DataGridViewColumn[] { columnName, columnWidth, columnDataType });
            resources.ApplyResources(dataGridViewColumns, "dataGridViewColumns");
            dataGridViewColumns.EditMode = DataGridViewEditMode.EditOnEnter;
            dataGridViewColumns.MultiSelect = false;
            dataGridViewColumns.Name = "dataGridViewColumns";
            dataGridViewColumns.RowHeadersVisible = false;
            dataGridViewColumns.StandardTab = true;
            dataGridViewColumns.EditingControlShowing += dataGridViewColumns_EditingControlShowing;
            // 
            // columnName
            // 
            columnName.DataPropertyName = "Name";
            resources.ApplyResources(columnName, "columnName");
            columnName.Name = "columnName";
            columnName.Resizable = DataGridViewTriState.True;
            columnName.SortMode = DataGridViewColumnSortMode.NotSortable;
            // 
            // columnWidth
            // 
            columnWidth.DataPropertyName = "Width";
            resources.ApplyResources(columnWidth, "columnWidth");
            columnWidth.Name = "columnWidth";
            // 
            // columnDataType
            // 
            columnDataType.DataPropertyName = "Type";
            resources.ApplyResources(columnDataType, "columnDataType");
            columnDataType.Name = "columnDataType";
            columnDataType.Resizable = DataGridViewTriState.True;
            columnDataType.SortMode = DataGridViewColumnSortMode.Automatic;
            // 
            // labelStartingRow
            // 
            resources.ApplyResources(labelStartingRow, "labelStartingRow");
            labelStartingRow.Name = "labelStartingRow";
            // 
            // labelDataType
            // 
            resources.ApplyResources(labelDataType, "labelDataType");
            labelDataType.Name = "labelDataType";
            // 
            // labelLocale
            // 
            resources.ApplyResources(labelLocale, "labelLocale");
            labelLocale.Name = "labelLocale";
            // 
            // labelEncoding
            // 
            resources.ApplyResources(labelEncoding, "labelEncoding");
            labelEncoding.Name = "labelEncoding";
            // 
            // panelSource
            // 
            panelSource.Controls.Add(labelSource);
            resources.ApplyResources(panelSource, "panelSource");
            panelSource.Name = "panelSource";
            // 
            // labelSource
            // 
            resources.ApplyResources(labelSource, "labelSource");
            labelSource.Name = "labelSource";
            // 
            // labelFilePath
            // 
            resources.ApplyResources(labelFilePath, "labelFilePath");
            labelFilePath.Name = "labelFilePath";
            // 
            // panelFilePath
            // 
            tableLayoutPanelTop.SetColumnSpan(panelFilePath, 4);
            panelFilePath.Controls.Add(tableLayoutPanelFilePath);
            resources.ApplyResources(panelFilePath, "panelFilePath");
            panelFilePath.Name = "panelFilePath";
            // 
            // tableLayoutPanelFilePath
            // 
            resources.ApplyResources(tableLayoutPanelFilePath, "tableLayoutPanelFilePath");
            tableLayoutPanelFilePath.Controls.Add(buttonOpenCsvFile, 1, 0);
            tableLayoutPanelFilePath.Controls.Add(textBoxFilePath, 0, 0);
            tableLayoutPanelFilePath.Name = "tableLayoutPanelFilePath";
            // 
            // buttonOpenCsvFile
            // 
            resources.ApplyResources(buttonOpenCsvFile, "buttonOpenCsvFile");
            buttonOpenCsvFile.Name = "buttonOpenCsvFile";
            buttonOpenCsvFile.UseVisualStyleBackColor = true;
            buttonOpenCsvFile.Click += buttonOpenCsvFile_Click;
            // 
            // textBoxFilePath
            // 
            resources.ApplyResources(textBoxFilePath, "textBoxFilePath");
            textBoxFilePath.Name = "textBoxFilePath";
            // 
            // labelTextQualifiers
            // 
            resources.ApplyResources(labelTextQualifiers, "labelTextQualifiers");
            labelTextQualifiers.Name = "labelTextQualifiers";
            labelTextQualifiers.Tag = "Delimited";
            // 
            // labelColumnSeparator
            // 
            resources.ApplyResources(labelColumnSeparator, "labelColumnSeparator");
            labelColumnSeparator.Name = "labelColumnSeparator";
            labelColumnSeparator.Tag = "Delimited";
            // 
            // labelRowSeparator
            // 
            resources.ApplyResources(labelRowSeparator, "labelRowSeparator");
            labelRowSeparator.Name = "labelRowSeparator";
            labelRowSeparator.Tag = "Delimited";
            // 
            // panelColumns
            // 
            panelColumns.Controls.Add(labelColumns);
            resources.ApplyResources(panelColumns, "panelColumns");
            panelColumns.Name = "panelColumns";
            // 
            // labelColumns
            // 
            resources.ApplyResources(labelColumns, "labelColumns");
            labelColumns.Name = "labelColumns";
            // 
            // dataGridViewPreview
            // 
            dataGridViewPreview.AllowUserToAddRows = false;
            dataGridViewPreview.AllowUserToDeleteRows = false;
            dataGridViewPreview.AllowUserToResizeColumns = false;
            dataGridViewPreview.AllowUserToResizeRows = false;
            dataGridViewPreview.BackgroundColor = SystemColors.ControlLightLight;
            dataGridViewPreview.BorderStyle = BorderStyle.Fixed3D;
            dataGridViewPreview.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            resources.ApplyResources(dataGridViewPreview, "dataGridViewPreview");
            dataGridViewPreview.MultiSelect = false;
            dataGridViewPreview.Name = "dataGridViewPreview";
            dataGridViewPreview.ReadOnly = true;
            dataGridViewPreview.RowHeadersVisible = false;
            dataGridViewPreview.StandardTab = true;
            dataGridViewPreview.ColumnAdded += dataGridViewPreview_ColumnAdded;
            dataGridViewPreview.DataBindingComplete += dataGridViewPreview_DataBindingComplete;
            // 
            // panelPreview
            // 
            panelPreview.Controls.Add(labelPreview);
            resources.ApplyResources(panelPreview, "panelPreview");
            panelPreview.Name = "panelPreview";
            // 
            // labelPreview
            // 
            resources.ApplyResources(labelPreview, "labelPreview");
            labelPreview.Name = "labelPreview";
            // 
            // panelColumnsButtons
            // 
            tableLayoutPanelTop.SetColumnSpan(panelColumnsButtons, 4);
            panelColumnsButtons.Controls.Add(tableLayoutPanelColumns);
            resources.ApplyResources(panelColumnsButtons, "panelColumnsButtons");
            panelColumnsButtons.Name = "panelColumnsButtons";
            // 
            // tableLayoutPanelColumns
            // 
            resources.ApplyResources(tableLayoutPanelColumns, "tableLayoutPanelColumns");
            tableLayoutPanelColumns.Controls.Add(buttonGetFromPreview, 1, 0);
            tableLayoutPanelColumns.Controls.Add(buttonAddColumn, 2, 0);
            tableLayoutPanelColumns.Controls.Add(buttonDeleteColumn, 3, 0);
            tableLayoutPanelColumns.Name = "tableLayoutPanelColumns";
            // 
            // buttonGetFromPreview
            // 
            resources.ApplyResources(buttonGetFromPreview, "buttonGetFromPreview");
            buttonGetFromPreview.FlatAppearance.MouseDownBackColor = SystemColors.ControlLight;
            buttonGetFromPreview.Name = "buttonGetFromPreview";
            buttonGetFromPreview.UseVisualStyleBackColor = true;
            buttonGetFromPreview.Click += buttonGetFromPreview_Click;
            // 
            // buttonAddColumn
            // 
            buttonAddColumn.FlatAppearance.MouseDownBackColor = SystemColors.ControlLight;
            resources.ApplyResources(buttonAddColumn, "buttonAddColumn");
            buttonAddColumn.Name = "buttonAddColumn";
            buttonAddColumn.UseVisualStyleBackColor = true;
            buttonAddColumn.Click += buttonAddColumn_Click;
            // 
            // buttonDeleteColumn
            // 
            buttonDeleteColumn.FlatAppearance.MouseDownBackColor = SystemColors.ControlLight;
            resources.ApplyResources(buttonDeleteColumn, "buttonDeleteColumn");
            buttonDeleteColumn.Name = "buttonDeleteColumn";
            buttonDeleteColumn.UseVisualStyleBackColor = true;
            buttonDeleteColumn.Click += buttonDeleteColumn_Click;
            // 
            // numericUpDownStartRow
            // 
            resources.ApplyResources(numericUpDownStartRow, "numericUpDownStartRow");
            numericUpDownStartRow.Maximum = 999999999;
            numericUpDownStartRow.Name = "numericUpDownStartRow";
            // 
            // errorProvider
            // 
            errorProvider.ContainerControl = this;
            // 
            // splitContainer1
            // 
            tableLayoutPanelTop.SetColumnSpan(splitContainer1, 5);
            resources.ApplyResources(splitContainer1, "splitContainer1");
            splitContainer1.Name = "splitContainer1";
            splitContainer1.Panel1.Controls.Add(dataGridViewColumns);
            splitContainer1.Panel2.Controls.Add(dataGridViewPreview);
            splitContainer1.Panel2.Controls.Add(panelPreview);
            // 
            // CsvConnectionStringEditorForm
            // 
            AcceptButton = buttonOk;
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = buttonCancel;
            Controls.Add(tableLayoutPanelMain);
            MinimizeBox = false;
            Name = "CsvConnectionStringEditorForm";
            ShowIcon = false;
            ShowInTaskbar = false;
            tableLayoutPanelMain.ResumeLayout(false);
            panelTop.ResumeLayout(false);
            tableLayoutPanelTop.ResumeLayout(false);
            tableLayoutPanelTop.PerformLayout();
            ((ISupportInitialize)dataGridViewColumns).EndInit();
            panelSource.ResumeLayout(false);
            panelSource.PerformLayout();
            panelFilePath.ResumeLayout(false);
            tableLayoutPanelFilePath.ResumeLayout(false);
            tableLayoutPanelFilePath.PerformLayout();
            panelColumns.ResumeLayout(false);
            panelColumns.PerformLayout();
            ((ISupportInitialize)dataGridViewPreview).EndInit();
            panelPreview.ResumeLayout(false);
            panelPreview.PerformLayout();
            panelColumnsButtons.ResumeLayout(false);
            tableLayoutPanelColumns.ResumeLayout(false);
            tableLayoutPanelColumns.PerformLayout();
            ((ISupportInitialize)numericUpDownStartRow).EndInit();
            ((ISupportInitialize)errorProvider).EndInit();
            splitContainer1.Panel1.ResumeLayout(false);
            splitContainer1.Panel2.ResumeLayout(false);
            ((ISupportInitialize)splitContainer1).EndInit();
            splitContainer1.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}

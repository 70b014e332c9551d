/*
 * Builds a scrollable panel holding a three-column grid (name, value, link) bound to
 * ParentVM.Keys, with a remove button stacked below it. InitializeComponent creates the columns
 * and has _ui.DataGridView build the grid with ConfigureGrid as its setup callback, then appends
 * one empty key. Editing any cell in the last row appends another key, so the grid keeps a blank
 * row at its end. Name cells offer autocomplete from ParentVM.AllAvailableKeys, and a link click
 * passes the row's bound item name to ParentVM.SelectParameterCommand.
 */
using System;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DataBindingWizard;
using GrapeCity.Viewer.Common;

namespace GrapeCity.QuaveRen.Design.Win.Internal
{
    ///<exclude/>
    internal class AdvancedPropertiesPanel : Panel
    {
        /// <summary>
        /// Both fields must be set before InitializeComponent, which reads ParentVM for the binding
        /// source and _ui to build the controls.
        /// </summary>
        public AdvancedPropertiesPanel(ccy parentData, cal ui)
        {
            ParentVM = parentData;
            _ui = ui;

            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScroll = true;

            _name = new DataGridViewTextBoxColumn();
            _value = new DataGridViewTextBoxColumn();
            _variable = new DataGridViewLinkColumn();

            _name.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this._name.DataPropertyName = GridPropertyName;
            this._name.HeaderText = GrapeCity.QuaveRen.Design.DataBindingWizard.DataBindingWizardResources.AdvancedPropertyNameCaption;
            this._name.Name = GridPropertyName;

            _value.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this._value.DataPropertyName = GridPropertyValue;
            this._value.HeaderText = GrapeCity.QuaveRen.Design.DataBindingWizard.DataBindingWizardResources.AdvancedPropertyValueCaption;
            this._value.Name = GridPropertyValue;

            _variable.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this._variable.HeaderText = "";
            this._variable.Name = "Variable";
            this._variable.ReadOnly = true;
            this._variable.Resizable = DataGridViewTriState.True;
            this._variable.Text = GrapeCity.QuaveRen.Design.DataBindingWizard.DataBindingWizardResources.SelectParameterCaption;
            this._variable.UseColumnTextForLinkValue = true;

            //_gridAdvancedOptions
            _gridAdvancedOptions = _ui.DataGridView(new BindingSource(ParentVM.Keys, null), ConfigureGrid);

            Button removeButton = _ui.WideButton(GrapeCity.QuaveRen.Design.DataBindingWizard.DataBindingWizardResources.RemoveCaption);
            removeButton.Click += this.RemoveSelectedRows;
            TableLayoutPanel TblMain = _ui.VStack(_gridAdvancedOptions, removeButton);
            this.Controls.Add(TblMain);
            this.ResumeLayout(false);
            AddNewKey();
        }

        public ccy ParentVM { get; }

        /// <summary>
        /// Adds the key to the view model first, then resets the bindings so the grid shows the new
        /// row.
        /// </summary>
        private void AddNewKey()
        {
            ParentVM.AddNewKey();
            UpdateDataPanels();
        }

        private void UpdateDataPanels()
        {
            // ResetBindings(false) tells the grid the list changed but its schema did not, so rows
            // are re-read; nothing is reset when the data source is not a BindingSource.
            if (_gridAdvancedOptions.DataSource is BindingSource source) source.ResetBindings(false);
            _gridAdvancedOptions.Refresh();
        }

        /// <summary>
        /// Copies the view model's keys into a new collection for use as a TextBox autocomplete
        /// source.
        /// </summary>
        private System.Windows.Forms.AutoCompleteStringCollection GetAllAvailableKeys()
        {
            var keys = new System.Windows.Forms.AutoCompleteStringCollection();
            keys.AddRange(ParentVM.AllAvailableKeys);

            return keys;
        }

        private readonly cal _ui;

        private System.Windows.Forms.DataGridView _gridAdvancedOptions;
        private System.Windows.Forms.DataGridViewTextBoxColumn _name;
        private System.Windows.Forms.DataGridViewTextBoxColumn _value;
        private System.Windows.Forms.DataGridViewLinkColumn _variable;

        private const string GridPropertyName = "Name";
        private const string GridPropertyValue = "Value";
        /// <summary>
        /// Set after the first editing TextBox gets its custom autocomplete source, so that source
        /// is assigned only once.
        /// </summary>
        private bool advancedKeysInit = false;

        private void ConfigureGrid(DataGridView d)
        {
            // Turned off so only the three columns below appear; _name and _value map to the bound
            // items' Name and Value properties.
            d.AutoGenerateColumns = false;
            d.Columns.AddRange(new DataGridViewColumn[]
            {
                this._name,
                this._value,
                this._variable
            });
            d.Name = "gridAdvancedOptions";
            d.TabIndex = 0;

            d.CellContentClick += this.OnCellContentClick;
            // For example, with RowCount 3, a change in row 2 adds a key and the grid grows to 4
            // rows; changes in earlier rows add nothing.
            d.CellValueChanged += (s, e) => { if (e.RowIndex == _gridAdvancedOptions.RowCount - 1) AddNewKey(); };
            d.EditingControlShowing += (s, e) =>
            {
                var currentColumn = _gridAdvancedOptions.CurrentCell.ColumnIndex;
                if (currentColumn > -1)
                {
                    TextBox textBox = e.Control as TextBox;
                    if (textBox != null)
                    {
                        // Only the Name column suggests and appends; the value column's textbox
                        // has autocomplete switched off.
                        if (_gridAdvancedOptions.Columns[currentColumn].Name == GridPropertyName) textBox.AutoCompleteMode = AutoCompleteMode.SuggestAppend;
                        else textBox.AutoCompleteMode = AutoCompleteMode.None;

                        if (!advancedKeysInit)
                        {
                            textBox.AutoCompleteCustomSource = GetAllAvailableKeys();
                            textBox.AutoCompleteSource = AutoCompleteSource.CustomSource;
                            advancedKeysInit = true;
                        }
                    }
                }
            };
        }

        private void OnCellContentClick(object s, DataGridViewCellEventArgs e)
        {
            // Header clicks arrive with RowIndex -1 and are ignored.
            if (e.RowIndex < 0) return;

            if (((DataGridView)s).Columns[e.ColumnIndex] is DataGridViewLinkColumn)
            {
                // If the bound item is not a cdc, variable is null and Execute receives null.
                cdc variable = _gridAdvancedOptions.Rows[e.RowIndex].DataBoundItem as cdc;
                ParentVM?.SelectParameterCommand?.Execute(variable?.Name);
            }
        }

        private void RemoveSelectedRows(object s, EventArgs e)
        {
            foreach (DataGridViewRow row in _gridAdvancedOptions.SelectedRows)
            {
                // Rows whose first two cells are both null are skipped, which leaves the blank
                // trailing row in place.
                if (row.Cells[0].Value != null || row.Cells[1].Value != null)
                {
                    _gridAdvancedOptions.Rows.RemoveAt(row.Index);
                }
            }
        }
    }
}

/*
 * Shows the imported reports in a grid, with controls above it that apply one setting to all of
 * them: a report type combo and two three-state check boxes. A text box is bound to OutputFolder.
 * UpdateReportList(IEnumerable<Report>) refills the binding list with the imported reports and
 * hooks each report's PropertyChanged, so any change to a report re-runs UpdateAllStateControls.
 * That method works out each summary control's state from the imported reports while
 * _disableAllItemControlsEvents is set, so the controls' change handlers don't write the summary
 * back. When the user changes a summary control, its handler writes the chosen value to every
 * imported report.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Imports.Win
{
  [System.Reflection.Obfuscation(Feature = "renaming", Exclude = true)]
  public class RpxOptionsUserControl : UserControl, INotifyPropertyChanged
  {
    public event PropertyChangedEventHandler PropertyChanged;

    protected virtual void OnPropertyChanged(PropertyChangedEventArgs e)
    {
      PropertyChanged?.Invoke(this, e);
    }

    /// <summary>
    /// Reads the property name from a lambda such as () =&gt; OutputFolder; the body must be a
    /// plain member access, otherwise the cast throws InvalidCastException.
    /// </summary>
    protected void RaisePropertyChanged<T>(Expression<Func<T>> changedProperty)
    {
      var propertyName = ((MemberExpression)changedProperty.Body).Member.Name;
      OnPropertyChanged(new PropertyChangedEventArgs(propertyName));
    }

    #region ReportModel
    /// <summary>
    /// The grid's format column and the report type combo share _outputFormatNames; giving the
    /// combo its own BindingContext keeps its selection apart from the grid's position in that
    /// list.
    /// </summary>
    public RpxOptionsUserControl()
    {
      InitializeComponent();
      _outReportFormatColumn.DataPropertyName = "OutputFormat";
      _outReportFormatColumn.ValueMember = "Format";
      _outReportFormatColumn.DisplayMember = "Name";
      _outReportFormatColumn.DataSource = _outputFormatNames;
      this.cbReportType.ValueMember = "Format";
      this.cbReportType.DisplayMember = "Name";
      this.cbReportType.BindingContext = new BindingContext();
      this.cbReportType.DataSource = _outputFormatNames;
      _outputReports.AutoGenerateColumns = false;
      _outputReports.DataSource = _outputReportsBindingList;
      _outputReportsBindingList.ResetBindings();
      // With OnPropertyChanged, each keystroke is written to OutputFolder; setting OutputFolder in
      // code updates the text box through PropertyChanged.
      _tbSelectedFolder.DataBindings.Add("Text", this, "OutputFolder", false, DataSourceUpdateMode.OnPropertyChanged);
    }

    /// <summary>
    /// Rows of the grid; filled only by UpdateReportList.
    /// </summary>
    private readonly BindingList<Report> _outputReportsBindingList = new BindingList<Report>();

    private sealed class OutputFormatName
    {
      public OutputFormats Format { get; set; }
      public string Name { get; set; }
    }

    /// <summary>
    /// Lists only Rdl, Page and BothRdlPage, so a report whose format is missing from this list has
    /// no item to show in its format cell.
    /// </summary>
    private readonly BindingList<OutputFormatName> _outputFormatNames = new BindingList<OutputFormatName>
      {
        new OutputFormatName
          {
            Format = OutputFormats.Rdl,
            Name = Resources.RdlReportType
          },
        new OutputFormatName
          {
            Format = OutputFormats.Page,
            Name = Resources.PageReportType
          },
        new OutputFormatName
          {
            Format = OutputFormats.BothRdlPage,
            Name = Resources.OutFormatOption_Both
          }
      };


    /// <summary>
    /// Output folder
    /// </summary>
    public string OutputFolder
    {
      get { return _outputFolder; }
      set
      {
        // Raising only on a real change stops the two-way text box binding from echoing the same
        // value back and forth.
        if (_outputFolder != value)
        {
          _outputFolder = value;
          RaisePropertyChanged(() => OutputFolder);
        }
      }
    }

    private string _outputFolder;

    /// <summary>
    /// Set while UpdateAllStateControls assigns the summary controls so their change handlers
    /// return early.
    /// </summary>
    private bool _disableAllItemControlsEvents;

    internal void UpdateReportList(IEnumerable<Report> list)
    {
      _outputReportsBindingList.Clear();

      // Reports not marked Import are left out; other methods still filter on Import because it
      // can change after this call.
      foreach (var r in list.Where(r => r.Import))
      {
        // Any other format is replaced, e.g. Section (0x02) or Both (0x03) becomes Rdl, so every
        // row has a value the format column offers.
        if (r.OutputFormat != OutputFormats.BothRdlPage &&
            r.OutputFormat != OutputFormats.Page &&
            r.OutputFormat != OutputFormats.Rdl)
        {
          r.OutputFormat = OutputFormats.Rdl;
        }
        _outputReportsBindingList.Add(r);
        r.PropertyChanged += (sender, args) => UpdateAllStateControls();
      }
      UpdateAllStateControls();
    }
    #endregion

    private void _btnOpenFile_Click(object sender, EventArgs e)
    {
      var dialog = new FolderBrowserDialog
      {
        SelectedPath = OutputFolder
      };
      if (dialog.ShowDialog() == DialogResult.OK)
      {
        OutputFolder = dialog.SelectedPath;
      }
    }

    private void OutputReportsMouseClick(object sender, MouseEventArgs e)
    {
      // A click on the row header ends editing; any other click edits on enter
      if (_outputReports.HitTest(e.X, e.Y).Type == DataGridViewHitTestType.RowHeader)
      {
        _outputReports.EditMode = DataGridViewEditMode.EditOnKeystrokeOrF2;//set to disable editing
        _outputReports.EndEdit();//commit changes
        return;
      }
      _outputReports.EditMode = DataGridViewEditMode.EditOnEnter;
    }

    private void _outputReports_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
    {
      // The banded list mode cell is enabled and made editable only when the report allows it
      if (_outputReports.Columns[e.ColumnIndex] != _outReportUseBandedListModeColumn)
        return;
      var report = _outputReports.Rows[e.RowIndex].DataBoundItem as Report;
      var cell = (_outputReports.Rows[e.RowIndex].Cells[e.ColumnIndex] as DataGridViewDisabledCheckBoxCell);
      if (report != null && cell != null)
      {
        e.FormattingApplied = true;
        cell.Enabled = report.UseBandedListModeEnabled;
        cell.ReadOnly = !cell.Enabled;
      }
    }

    private CheckState ChangeCheckBoxAllState(IEnumerable<bool> list)
    {
      // Collapses to distinct values: [true, true] gives Checked, [true, false] gives
      // Indeterminate, and an empty list gives no values and so Indeterminate.
      var values = list.Distinct().ToArray();
      if (values.Length != 1)
        return CheckState.Indeterminate;
      if (values[0] == false)
        return CheckState.Unchecked;
      return CheckState.Checked;
    }

    private OutputFormats ReportTypeAllState(IEnumerable<Report> list)
    {
      // Mixed formats or no imported reports yield Select, which matches no combo item.
      var values = list.Select(x => x.OutputFormat).Distinct().ToArray();
      if (values.Length != 1)
      {
        return OutputFormats.Select;
      }
      return values[0];
    }

    private void UpdateAllStateControls()
    {
      _disableAllItemControlsEvents = true;
      cbReportType.SelectedValue = ReportTypeAllState(_outputReportsBindingList.Where(r => r.Import));
      // The banded list box is enabled only if some imported report allows banded list mode. Its
      // state counts only those reports and is Unchecked when disabled. The chart box counts all
      // imported reports.
      chbUseBandedListModeAll.Enabled = _outputReportsBindingList.Where(r => r.Import).Any(x => x.UseBandedListModeEnabled);
      chbUseBandedListModeAll.CheckState = (chbUseBandedListModeAll.Enabled
        ? ChangeCheckBoxAllState(
          _outputReportsBindingList.Where(r => r.Import && r.UseBandedListModeEnabled).Select(x => x.UseBandedListMode))
        : CheckState.Unchecked);
      chbUseNewChartModeAll.CheckState = ChangeCheckBoxAllState(_outputReportsBindingList.Where(r => r.Import).Select(x => x.UseDvChart));
      _disableAllItemControlsEvents = false;
    }

    private void chbUseBandedListModeAll_CheckStateChanged(object sender, EventArgs e)
    {
      if (_disableAllItemControlsEvents)
        return;
      // A click on a three-state box can move it into Indeterminate. Turning that into Unchecked
      // re-enters this handler, which applies false; the outer call then reads Unchecked and
      // applies the same false.
      UpdateCheckBoxState(chbUseBandedListModeAll);
      var val = chbUseBandedListModeAll.CheckState == CheckState.Checked;
      // Reports that don't allow banded list mode keep their value.
      UpdateReportList(_outputReportsBindingList.Where(r => r.Import && r.UseBandedListModeEnabled), r => r.UseBandedListMode = val);
    }

    private void cbReportType_SelectedValueChanged(object sender, EventArgs e)
    {
      if (_disableAllItemControlsEvents)
        return;
      // Null when the combo shows no item, for example after the mixed-format Select state.
      if (cbReportType.SelectedItem == null)
        return;
      var outputFormatName = cbReportType.SelectedItem as OutputFormatName;
      if (outputFormatName != null)
      {
        foreach (var report in _outputReportsBindingList.Where(r => r.Import))
        {
          report.OutputFormat = outputFormatName.Format;
        }
      }
    }

    private void _outputReports_CurrentCellDirtyStateChanged(object sender, EventArgs e)
    {
      if (_outputReports.IsCurrentCellDirty)
      {
        // Commits a check box or combo cell as soon as it changes, so the bound Report property is
        // written on the click rather than when the cell loses focus.
        _outputReports.CommitEdit(DataGridViewDataErrorContexts.Commit);
      }
    }

    private void chbUseNewChartModeAll_CheckStateChanged(object sender, EventArgs e)
    {
      if (_disableAllItemControlsEvents)
        return;
      UpdateCheckBoxState(chbUseNewChartModeAll);
      var val = chbUseNewChartModeAll.CheckState == CheckState.Checked;
      UpdateReportList(_outputReportsBindingList.Where(r => r.Import), r => r.UseDvChart = val);
    }

    /// <summary>
    /// Runs updateAction on each report in order; an empty sequence does nothing.
    /// </summary>
    private void UpdateReportList(IEnumerable<Report> reports, Action<Report> updateAction)
    {
      foreach (var report in reports)
      {
        updateAction(report);
      }
    }

    private void UpdateCheckBoxState(CheckBox checkBox)
    {
      // Only Indeterminate is changed; Checked and Unchecked are left as the user set them.
      if (checkBox.CheckState == CheckState.Indeterminate)
      {
        checkBox.CheckState = CheckState.Unchecked;
      }
    }

    #region Component Designer generated code

    private IContainer components;
    private TableLayoutPanel tableLayoutPanel4;
    private TextBox _tbSelectedFolder;
    private Button _btnOpenFile;
    private DataGridView _outputReports;
    private DataGridViewCheckBoxColumn dataGridViewCheckBoxColumn1;
    private DataGridViewDisabledCheckBoxColumn dataGridViewDisabledCheckBoxColumn1;
    private Panel panel1;
    private CheckBox chbUseBandedListModeAll;
    private ComboBox cbReportType;
    private Label label1;
    private CheckBox chbUseNewChartModeAll;
    private DataGridViewTextBoxColumn _outReportNameColumn;
    private DataGridViewCheckBoxColumn _outputReportImportColumn;
    private DataGridViewComboBoxColumn _outReportFormatColumn;
    private DataGridViewDisabledCheckBoxColumn _outReportUseBandedListModeColumn;
    private DataGridViewCheckBoxColumn _outReportUseDVChartColumn;

    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      var resources = new ComponentResourceManager(typeof(RpxOptionsUserControl));
      var columnHeadersCellStyle = new DataGridViewCellStyle();
      var defaultCellStyle = new DataGridViewCellStyle();
      var rowHeadersCellStyle = new DataGridViewCellStyle();
      this.tableLayoutPanel4 = new TableLayoutPanel();
      this.panel1 = new Panel();
      this.chbUseNewChartModeAll = new CheckBox();
      this.label1 = new Label();
      this.chbUseBandedListModeAll = new CheckBox();
      this.cbReportType = new ComboBox();
      this._tbSelectedFolder = new TextBox();
      this._btnOpenFile = new Button();
      this._outputReports = new DataGridView();
      this.dataGridViewCheckBoxColumn1 = new DataGridViewCheckBoxColumn();
      this.dataGridViewDisabledCheckBoxColumn1 = new DataGridViewDisabledCheckBoxColumn();
      this._outReportNameColumn = new DataGridViewTextBoxColumn();
      this._outputReportImportColumn = new DataGridViewCheckBoxColumn();
      this._outReportFormatColumn = new DataGridViewComboBoxColumn();
      this._outReportUseBandedListModeColumn = new DataGridViewDisabledCheckBoxColumn();
      this._outReportUseDVChartColumn = new DataGridViewCheckBoxColumn();
      this.tableLayoutPanel4.SuspendLayout();
      this.panel1.SuspendLayout();
      ((ISupportInitialize)(this._outputReports)).BeginInit();
      this.SuspendLayout();
      // 
      // tableLayoutPanel4
      // 
      resources.ApplyResources(this.tableLayoutPanel4, "tableLayoutPanel4");
      this.tableLayoutPanel4.Controls.Add(this.panel1, 0, 1);
      this.tableLayoutPanel4.Controls.Add(this._tbSelectedFolder, 0, 0);
      this.tableLayoutPanel4.Controls.Add(this._btnOpenFile, 1, 0);
      this.tableLayoutPanel4.Controls.Add(this._outputReports, 0, 2);
      this.tableLayoutPanel4.Name = "tableLayoutPanel4";
      // 
      // panel1
      // 
      this.tableLayoutPanel4.SetColumnSpan(this.panel1, 2);
      this.panel1.Controls.Add(this.chbUseNewChartModeAll);
      this.panel1.Controls.Add(this.label1);
      this.panel1.Controls.Add(this.chbUseBandedListModeAll);
      this.panel1.Controls.Add(this.cbReportType);
      resources.ApplyResources(this.panel1, "panel1");
      this.panel1.Name = "panel1";
      // 
      // chbUseNewChartModeAll
      // 
      resources.ApplyResources(this.chbUseNewChartModeAll, "chbUseNewChartModeAll");
      this.chbUseNewChartModeAll.Checked = true;
      this.chbUseNewChartModeAll.CheckState = CheckState.Checked;
      this.chbUseNewChartModeAll.Name = "chbUseNewChartModeAll";
      this.chbUseNewChartModeAll.ThreeState = true;
      this.chbUseNewChartModeAll.UseVisualStyleBackColor = true;
      this.chbUseNewChartModeAll.CheckStateChanged += new EventHandler(this.chbUseNewChartModeAll_CheckStateChanged);
      // 
      // label1
      // 
      resources.ApplyResources(this.label1, "label1");
      this.label1.Name = "label1";
      // 
      // chbUseBandedListModeAll
      // 
      resources.ApplyResources(this.chbUseBandedListModeAll, "chbUseBandedListModeAll");
      this.chbUseBandedListModeAll.Name = "chbUseBandedListModeAll";
      this.chbUseBandedListModeAll.ThreeState = true;
      this.chbUseBandedListModeAll.UseVisualStyleBackColor = true;
      this.chbUseBandedListModeAll.CheckStateChanged += new EventHandler(this.chbUseBandedListModeAll_CheckStateChanged);
      // 
      // cbReportType
      // 
      resources.ApplyResources(this.cbReportType, "cbReportType");
      this.cbReportType.DropDownStyle = ComboBoxStyle.DropDownList;
      this.cbReportType.FormattingEnabled = true;
      this.cbReportType.Name = "cbReportType";
      this.cbReportType.SelectedValueChanged += new EventHandler(this.cbReportType_SelectedValueChanged);
      // 
      // _tbSelectedFolder
      // 
      resources.ApplyResources(this._tbSelectedFolder, "_tbSelectedFolder");
      this._tbSelectedFolder.Name = "_tbSelectedFolder";
      // 
      // _btnOpenFile
      // 
      resources.ApplyResources(this._btnOpenFile, "_btnOpenFile");
      this._btnOpenFile.Name = "_btnOpenFile";
      this._btnOpenFile.UseVisualStyleBackColor = true;
      this._btnOpenFile.Click += new EventHandler(this._btnOpenFile_Click);
      // 
      // _outputReports
      // 
      this._outputReports.AllowUserToAddRows = false;
      this._outputReports.AllowUserToDeleteRows = false;
      this._outputReports.AllowUserToResizeRows = false;
      resources.ApplyResources(this._outputReports, "_outputReports");
      this._outputReports.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
      this._outputReports.BackgroundColor = SystemColors.Control;
      this._outputReports.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.None;
      columnHeadersCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
      columnHeadersCellStyle.BackColor = SystemColors.Control;
      columnHeadersCellStyle.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
      columnHeadersCellStyle.ForeColor = SystemColors.WindowText;
      columnHeadersCellStyle.SelectionBackColor = SystemColors.Highlight;
      columnHeadersCellStyle.SelectionForeColor = SystemColors.HighlightText;
      columnHeadersCellStyle.WrapMode = DataGridViewTriState.True;
      this._outputReports.ColumnHeadersDefaultCellStyle = columnHeadersCellStyle;
      this._outputReports.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
      this._outputReports.Columns.AddRange(new DataGridViewColumn[] {
        this._outReportNameColumn,
        this._outputReportImportColumn,
        this._outReportFormatColumn,
        this._outReportUseBandedListModeColumn,
        this._outReportUseDVChartColumn});
      this.tableLayoutPanel4.SetColumnSpan(this._outputReports, 2);
      defaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
      defaultCellStyle.BackColor = SystemColors.Window;
      defaultCellStyle.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
      defaultCellStyle.ForeColor = SystemColors.ControlText;
      defaultCellStyle.SelectionBackColor = SystemColors.Highlight;
      defaultCellStyle.SelectionForeColor = SystemColors.HighlightText;
      defaultCellStyle.WrapMode = DataGridViewTriState.False;
      this._outputReports.DefaultCellStyle = defaultCellStyle;
      this._outputReports.Name = "_outputReports";
      rowHeadersCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
      rowHeadersCellStyle.BackColor = SystemColors.Control;
      rowHeadersCellStyle.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
      rowHeadersCellStyle.ForeColor = SystemColors.WindowText;
      rowHeadersCellStyle.SelectionBackColor = SystemColors.Highlight;
      rowHeadersCellStyle.SelectionForeColor = SystemColors.HighlightText;
      rowHeadersCellStyle.WrapMode = DataGridViewTriState.True;
      this._outputReports.RowHeadersDefaultCellStyle = rowHeadersCellStyle;
      this._outputReports.RowHeadersVisible = false;
      this._outputReports.CellFormatting += new DataGridViewCellFormattingEventHandler(this._outputReports_CellFormatting);
      this._outputReports.CurrentCellDirtyStateChanged += new EventHandler(this._outputReports_CurrentCellDirtyStateChanged);
      this._outputReports.MouseClick += new MouseEventHandler(this.OutputReportsMouseClick);
      // 
      // dataGridViewCheckBoxColumn1
      // 
      this.dataGridViewCheckBoxColumn1.DataPropertyName = "Import";
      resources.ApplyResources(this.dataGridViewCheckBoxColumn1, "dataGridViewCheckBoxColumn1");
      this.dataGridViewCheckBoxColumn1.Name = "dataGridViewCheckBoxColumn1";
      this.dataGridViewCheckBoxColumn1.ReadOnly = true;
      // 
      // dataGridViewDisabledCheckBoxColumn1
      // 
      this.dataGridViewDisabledCheckBoxColumn1.DataPropertyName = "UseBandedListMode";
      resources.ApplyResources(this.dataGridViewDisabledCheckBoxColumn1, "dataGridViewDisabledCheckBoxColumn1");
      this.dataGridViewDisabledCheckBoxColumn1.Name = "dataGridViewDisabledCheckBoxColumn1";
      this.dataGridViewDisabledCheckBoxColumn1.Resizable = DataGridViewTriState.True;
      this.dataGridViewDisabledCheckBoxColumn1.SortMode = DataGridViewColumnSortMode.Automatic;
      // 
      // _outReportNameColumn
      // 
      this._outReportNameColumn.DataPropertyName = "Name";
      resources.ApplyResources(this._outReportNameColumn, "_outReportNameColumn");
      this._outReportNameColumn.Name = "_outReportNameColumn";
      this._outReportNameColumn.ReadOnly = true;
      // 
      // _outputReportImportColumn
      // 
      this._outputReportImportColumn.DataPropertyName = "Import";
      resources.ApplyResources(this._outputReportImportColumn, "_outputReportImportColumn");
      this._outputReportImportColumn.Name = "_outputReportImportColumn";
      this._outputReportImportColumn.ReadOnly = true;
      // 
      // _outReportFormatColumn
      // 
      this._outReportFormatColumn.DataPropertyName = "OutputFormat";
      resources.ApplyResources(this._outReportFormatColumn, "_outReportFormatColumn");
      this._outReportFormatColumn.Name = "_outReportFormatColumn";
      // 
      // _outReportUseBandedListModeColumn
      // 
      this._outReportUseBandedListModeColumn.DataPropertyName = "UseBandedListMode";
      resources.ApplyResources(this._outReportUseBandedListModeColumn, "_outReportUseBandedListModeColumn");
      this._outReportUseBandedListModeColumn.Name = "_outReportUseBandedListModeColumn";
      this._outReportUseBandedListModeColumn.Resizable = DataGridViewTriState.True;
      this._outReportUseBandedListModeColumn.SortMode = DataGridViewColumnSortMode.Automatic;
      // 
      // _outReportUseDVChartColumn
      // 
      this._outReportUseDVChartColumn.DataPropertyName = "UseDvChart";
      resources.ApplyResources(this._outReportUseDVChartColumn, "_outReportUseDVChartColumn");
      this._outReportUseDVChartColumn.Name = "_outReportUseDVChartColumn";
      this._outReportUseDVChartColumn.Resizable = DataGridViewTriState.True;
      this._outReportUseDVChartColumn.SortMode = DataGridViewColumnSortMode.Automatic;
      // 
      // RpxOptionsUserControl
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = AutoScaleMode.Font;
      this.Controls.Add(this.tableLayoutPanel4);
      this.Name = "RpxOptionsUserControl";
      this.tableLayoutPanel4.ResumeLayout(false);
      this.tableLayoutPanel4.PerformLayout();
      this.panel1.ResumeLayout(false);
      this.panel1.PerformLayout();
      ((ISupportInitialize)(this._outputReports)).EndInit();
      this.ResumeLayout(false);
    }

    #endregion
  }
}

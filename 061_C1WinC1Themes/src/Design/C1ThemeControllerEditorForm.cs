/*
 * Edits which theme, and which theme settings, each themeable object of a theme controller uses,
 * together with an application theme and the controller's own default theme. Edit takes the object
 * list from the designer and wraps each object in an ObjInfo. A virtual-mode grid reads and writes
 * those wrappers through CellValueNeeded and CellValuePushed, and ThemeComboBoxCell supplies a
 * ThemeComboBox as the cell editor. ObjInfo reloads its settings whenever its theme name changes
 * and raises PropertyChanged, which resizes that row's settings button. Nothing reaches the
 * designer until OK, which writes every value inside one designer transaction with
 * component-change notifications.
 */
using System;
using C1.Design;
using C1.Win.C1Themes;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using System.ComponentModel.Design;
using C1.Win.Localization;
using System.Drawing;

namespace C1.Win.C1Themes.Design
{
  [EndUserLocalizeOptions()]
  internal partial class C1ThemeControllerEditorForm : System.Windows.Forms.Form
  {
    /// <summary>
    /// Pending theme name and settings for one object. Because changing ThemeName calls Update, any
    /// settings edited for the previous theme are discarded.
    /// </summary>
    private class ObjInfo : INotifyPropertyChanged {
      private string _name;
      private object _obj;
      private C1ThemeSettings _settings;

      public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
      protected virtual void OnPropertyChanged(string propertyName) {
        if (PropertyChanged != null)
          PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
      }

      public object Obj { 
        get { return _obj; }
        set { if (_obj != value) { _obj = value; OnPropertyChanged("Obj"); } }
      }
      public string ThemeName {
        get { return _name; }
        set { if (_name != value) { _name = value; Update(); OnPropertyChanged("ThemeName"); } }
      }
      public C1ThemeSettings Settings {
        get { return _settings; }
        set { if (!object.ReferenceEquals(_settings, value)) { _settings = value; OnPropertyChanged("Settings"); } }
      }

      /// <summary>
      /// The placeholder names "(none)" and "(default)" give null settings. Any other name loads
      /// fresh settings from the named theme, so switching a row from "(none)" to a concrete theme
      /// fills Settings and raises "Settings" before "ThemeName".
      /// </summary>
      private void Update() {
        if (ThemeName != "(none)" && ThemeName != "(default)") {
          Settings = C1ThemeExtension.GetSettings(C1ThemeController.GetThemeByName(ThemeName, true));
        } else
          Settings = null;
      }
    }

    private C1ThemeControllerDesigner _designer;
    private List<ObjInfo> _objects = new List<ObjInfo>();
    /// <summary>
    /// These two hold the name and settings behind the two combos at the top of the form. They are
    /// not in _objects and get no PropertyChanged handler, so no grid row reacts to them.
    /// </summary>
    ObjInfo _appThemeInfo = new ObjInfo(), _defaultThemeInfo = new ObjInfo();

    private ThemeComboHost _tstcbSelectedControlsTheme;
    /// <summary>
    /// Set only while dgvControls_SelectionChanged moves the toolbar combo to match the selection.
    /// Without it, merely selecting rows would rewrite their themes through
    /// OnSelectedControlsThemeChanged.
    /// </summary>
    private bool _disableControlsTheme;
    Image _settingsIcon;

    public C1ThemeControllerEditorForm() {
      InitializeComponent();

      StringsManager.LocalizeControl(typeof(DesignStrings), this, typeof(C1ThemeControllerEditorForm));      

      // The theme column lands at index 2 and the button column at index 3, after the two designer
      // columns. The grid handlers hard-code these indices.
      var col = new ThemeComboBoxColumn();
      col.HeaderText = DesignStrings.C1ThemeControllerEditorForm.ThemeColumnCaption;
      col.ReadOnly = false;
      this.dgvControls.Columns.Add(col);

      var btnCol = new DataGridViewButtonColumn();
      btnCol.ToolTipText = DesignStrings.C1ThemeControllerEditorForm.SettingsText;
      btnCol.ReadOnly = false;
      this.dgvControls.Columns.Add(btnCol);
      btnCol.Width = 24;

      // define additional controls
      _tstcbSelectedControlsTheme = new ThemeComboHost();
      _tstcbSelectedControlsTheme.GetComboBox().SetShowDefaultTheme(true);
      _tstcbSelectedControlsTheme.AutoSize = false;
      _tstcbSelectedControlsTheme.Width = 190;
      _tstcbSelectedControlsTheme.AddSelectionChanged(new EventHandler(OnSelectedControlsThemeChanged));
      _tstcbSelectedControlsTheme.ToolTipText = m_tslSelectedObjects.ToolTipText;

      tsControls.Items.Add(_tstcbSelectedControlsTheme);

      var resources = new System.ComponentModel.ComponentResourceManager(typeof(C1ThemeControllerEditorForm));
      _settingsIcon = (Image)resources.GetObject("SettingsIcon");
    }
    /// <summary>
    /// Row lookup uses IndexOf, so rows must exist and follow _objects order. With no settings, a
    /// top padding of 40 pushes the button down and out of view in a normal-height row.
    /// </summary>
    private void UpdateGridButton(ObjInfo oi) {
      dgvControls.Rows[_objects.IndexOf(oi)].Cells[3].Style.Padding = new Padding(0, oi.Settings == null ? 40 : 0, 0, 0);
    }
    /// <summary>
    /// Only concrete theme names have settings to edit. Settings are replaced only when the dialog
    /// returns OK.
    /// </summary>
    private void OpenSettingsDialog(ObjInfo oi) {
      string s = oi.ThemeName;
      if (s != "(none)" && s != "(default)") {
        using (var dlg = new ThemeSettingsForm()) {
          dlg.SetSettings(oi.Settings);
          if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK) {
            oi.Settings = dlg.GetSettings();
          }
        }
      }
    }
    /// <summary>
    /// Applies the toolbar combo's theme to every selected row. If an editor is open on one of
    /// those rows, it is given the same name so it shows the change. A null or empty name, as set
    /// for a mixed selection, changes nothing.
    /// </summary>
    private void OnSelectedControlsThemeChanged(object sender, EventArgs e) {
      if (_disableControlsTheme)
        return;
      string name = _tstcbSelectedControlsTheme.GetSelectedTheme();
      if (!string.IsNullOrEmpty(name)) {
        foreach (DataGridViewRow selRow in this.dgvControls.SelectedRows) {
          _objects[selRow.Index].ThemeName = name;
          if (dgvControls.EditingControl != null) {
            var dgvec = dgvControls.EditingControl as IDataGridViewEditingControl;
            if (dgvec != null && dgvec.EditingControlRowIndex == selRow.Index)
              dgvec.EditingControlFormattedValue = name; // sync
          }
        }
        dgvControls.Invalidate();
      }
    }

    /// <summary>
    /// Returns false without showing anything when there are no themeable objects. Stored settings
    /// are read only for concrete theme names. Rows are added after _objects is complete because
    /// the virtual grid takes its row count from it, and buttons are updated only once those rows
    /// exist.
    /// </summary>
    public bool Edit(C1ThemeControllerDesigner designer) {
      var list = designer.GetListOfThemeableObjects();
      if (list == null || list.Count == 0)
        return false;

      _designer = designer;

      m_lblTheme.Text = string.Format(DesignStrings.C1ThemeControllerEditorForm.ThemeLabelText, _designer.ThemeController.Site.Name);

      _objects.Clear();
      foreach (var obj in list) {
        var oi = new ObjInfo();
        oi.Obj = obj;
        oi.ThemeName = designer.ThemeController.GetTheme(obj);
        if (!C1ThemeController.IsDefaultThemeName(oi.ThemeName) && !C1ThemeController.IsNoThemeName(oi.ThemeName)) {
          oi.Settings = designer.ThemeController.GetThemeSettings(obj);
        }
        oi.PropertyChanged += Oi_PropertyChanged;
        _objects.Add(oi);
      }
      dgvControls.Rows.Add(_objects.Count);
      foreach (var oi in _objects) // now set the buttons
        UpdateGridButton(oi);

      // setup App theme
      tcbApplicationTheme.SetSelectedTheme(_designer.ApplicationTheme);
      // Assigned after the combo is set, so the stored settings win over anything the combo's
      // selection handler loads for the theme name.
      _appThemeInfo.Settings = _designer.ApplicationThemeSettings;

      // setup default ThemeController theme
      tcbTheme.SetSelectedTheme(_designer.ThemeController.Theme);
      _defaultThemeInfo.Settings = _designer.ThemeController.ThemeSettings;

      return ShowDialog() == System.Windows.Forms.DialogResult.OK;
    }
    /// <summary>
    /// Calls RegisterDesignTimeThemes for the active project, but only when DTE initializes and the
    /// project is valid. It then shows the editor and returns whether the user confirmed.
    /// </summary>
    public static bool DoEdit(C1ThemeControllerDesigner designer) {
      // ensure all dependencies are in place
      DTE dte = default(DTE);
      if (DTE.Initialize(designer, ref dte)) {
        var prj = dte.ActiveProject;
        if (prj.IsValid)
          C1ThemeControllerDesigner.RegisterDesignTimeThemes(prj);
      }

      // edit and save
      using (var dlg = new C1ThemeControllerEditorForm()) {
        return dlg.Edit(designer);
      }
    }

    void Oi_PropertyChanged(object sender, PropertyChangedEventArgs e) {
      if (e.PropertyName == "Settings") {
        UpdateGridButton((ObjInfo)sender);
      }
    }

    /// <summary>
    /// Column 0 is the site name, or null for an object that is not an IComponent. Column 1 is the
    /// full type name and column 2 is the theme name. The button column gets no value.
    /// </summary>
    private void dgvControls_CellValueNeeded(object sender, DataGridViewCellValueEventArgs e) {
      var oi = _objects[e.RowIndex];
      switch (e.ColumnIndex) {
        case 0:
          var comp = oi.Obj as IComponent;
          e.Value = (comp != null ? comp.Site.Name : null);
          break;
        case 1:
          e.Value = oi.Obj.GetType().FullName;
          break;
        case 2:
          e.Value = oi.ThemeName;
          break;
      }
    }

    /// <summary>
    /// Only the theme column is writable. Re-running the selection sync keeps the toolbar combo in
    /// step with a theme edited in the grid.
    /// </summary>
    private void dgvControls_CellValuePushed(object sender, DataGridViewCellValueEventArgs e) {
      var oi = _objects[e.RowIndex];
      if (e.ColumnIndex == 2) {
        oi.ThemeName = (string)e.Value;
        dgvControls_SelectionChanged(null, EventArgs.Empty);
      }
    }

    /// <summary>
    /// A header click has RowIndex -1 and is ignored. The dialog itself also ignores rows whose
    /// theme is a placeholder.
    /// </summary>
    private void dgvControls_CellContentClick(object sender, DataGridViewCellEventArgs e) {
      if (e.RowIndex < 0)
        return;
      var oi = _objects[e.RowIndex];
      if (e.ColumnIndex == 3) {
        OpenSettingsDialog(oi);
      }
    }

    // always accept values
    private void dgvControls_CellValidating(object sender, DataGridViewCellValidatingEventArgs e) {
      e.Cancel = false;
    }

    // called by a toolstrip button
    private void tsbAllDefault_Click(object sender, EventArgs e) {
      // Each assignment also clears that object's settings.
      foreach (var oi in _objects)
        oi.ThemeName = "(default)";
      if (dgvControls.EditingControl != null) {
        var tcbe = (ThemeComboBox)dgvControls.EditingControl;
        tcbe.SetSelectedTheme("(default)"); // no event-handling, explictly set
      }
      dgvControls.Invalidate();
    }
    // called by a toolstrip button
    private void tsbAllNone_Click(object sender, EventArgs e) {
      // Each assignment also clears that object's settings.
      foreach (var oi in _objects)
        oi.ThemeName = "(none)";
      if (dgvControls.EditingControl != null) {
        var tcbe = (ThemeComboBox)dgvControls.EditingControl;
        tcbe.SetSelectedTheme("(none)"); // no event-handling, explictly set
      }
      dgvControls.Invalidate();
    }

    /// <summary>
    /// Order of work: open the transaction, announce that the controller is changing, save the
    /// application and default themes, update each object between its own changing and changed
    /// calls, announce the controller change, then commit.
    /// </summary>
    private void btnOK_Click(object sender, EventArgs e) {
      DesignerTransaction transaction = null;
      if (_designer.DesignerHost != null) {
        transaction = _designer.DesignerHost.CreateTransaction(string.Format(DesignStrings.C1ThemeControllerEditorForm.UndoActionCaption, _designer.ThemeController.Site.Name));
      }

      if (_designer.ChangeService != null) {
        _designer.ChangeService.OnComponentChanging(_designer.ThemeController, null);
      }

      // save app theme
      _designer.ApplicationTheme = tcbApplicationTheme.GetSelectedTheme();
      _designer.ApplicationThemeSettings = _appThemeInfo.Settings;

      // save default theme
      _designer.ThemeController.Theme = tcbTheme.GetSelectedTheme();
      _designer.ThemeController.ThemeSettings = _defaultThemeInfo.Settings;

      foreach (var oi in _objects) {
        if (_designer.ChangeService != null)
          _designer.ChangeService.OnComponentChanging(oi.Obj, null);
        _designer.ThemeController.SetTheme(oi.Obj, oi.ThemeName);
        var se = oi.Settings;
        if (se == null && C1ThemeController.IsDefaultThemeName(oi.ThemeName)) {
          // A "(default)" object with no settings of its own inherits them. If the controller's
          // default theme is itself "(default)", the object takes the application theme's
          // settings, otherwise the default theme's.
          se = (C1ThemeController.IsDefaultThemeName(_defaultThemeInfo.ThemeName) ? _appThemeInfo.Settings : _defaultThemeInfo.Settings);
        }
        _designer.ThemeController.SetThemeSettings(oi.Obj, se);
        if (_designer.ChangeService != null)
          _designer.ChangeService.OnComponentChanged(oi.Obj, null, null, null);
      }

      if (_designer.ChangeService != null) {
        _designer.ChangeService.OnComponentChanged(_designer.ThemeController, null, null, null);
      }

      if (transaction != null) {
        transaction.Commit();
      }

      // Setting DialogResult closes the form, so Edit returns true.
      this.DialogResult = DialogResult.OK;
    }

    /// <summary>
    /// Finds a theme shared by every selected row. The loop stops at the first mismatch: for rows
    /// "(none)", "(none)", "X", i stops at 2 below the count of 3, so val becomes null and the
    /// combo shows no theme.
    /// </summary>
    private void dgvControls_SelectionChanged(object sender, EventArgs e) {
      string val = null;
      if (dgvControls.SelectedRows.Count > 0) {
        val = _objects[dgvControls.SelectedRows[0].Index].ThemeName;
        int i = 1;
        while (i < dgvControls.SelectedRows.Count && _objects[dgvControls.SelectedRows[i].Index].ThemeName == val) i++;
        if (i < dgvControls.SelectedRows.Count) // breaked
          val = null;
      }
      _disableControlsTheme = true;
      _tstcbSelectedControlsTheme.SetSelectedTheme(val);
      _disableControlsTheme = false;
    }

    private void m_btnCancel_Click(object sender, EventArgs e) {

    }

    /// <summary>
    /// Only button cells whose row has settings are custom-drawn: the cell is painted normally and
    /// the icon is centred over it. A 16-pixel icon in a 24-pixel cell starts 4 pixels in. Handled
    /// stops the grid from drawing over the icon.
    /// </summary>
    private void dgvControls_CellPainting(object sender, DataGridViewCellPaintingEventArgs e) {
      if (_objects != null && e.RowIndex >= 0 && e.RowIndex < _objects.Count) {
        var oi = _objects[e.RowIndex];
        if (e.ColumnIndex == 3 && oi.Settings != null) {
          e.Paint(e.CellBounds, DataGridViewPaintParts.All);

          var i = _settingsIcon;
          if (i != null) {
            int w = i.Width, h = i.Height;
            int x = e.CellBounds.Left + ((e.CellBounds.Width - w) / 2);
            int y = e.CellBounds.Top + ((e.CellBounds.Height - h) / 2);
            e.Graphics.DrawImage(i, new Rectangle(x, y, w, h));
          }

          e.Handled = true;
        }
      }
    }

    private void btnSettingsApp_Click(object sender, EventArgs e) {
      OpenSettingsDialog(_appThemeInfo);
    }

    private void btnSettingsDefault_Click(object sender, EventArgs e) {
      OpenSettingsDialog(_defaultThemeInfo);
    }

    /// <summary>
    /// Updating the name reloads the settings, so the settings button is enabled only for a
    /// concrete theme.
    /// </summary>
    private void tcbApplicationTheme_SelectedIndexChanged(object sender, EventArgs e) {
      _appThemeInfo.ThemeName = tcbApplicationTheme.GetSelectedTheme();
      btnSettingsApp.Enabled = _appThemeInfo.Settings != null;
    }

    /// <summary>
    /// Updating the name reloads the settings, so the settings button is enabled only for a
    /// concrete theme.
    /// </summary>
    private void tcbTheme_SelectedIndexChanged(object sender, EventArgs e) {
      _defaultThemeInfo.ThemeName = tcbTheme.GetSelectedTheme();
      btnSettingsDefault.Enabled = _defaultThemeInfo.Settings != null;
    }

    /// <summary>
    /// Detaches the row handlers before disposing the components.
    /// </summary>
    protected override void Dispose(bool disposing) {
      if (disposing && (components != null)) {
        foreach (var oi in _objects)
          oi.PropertyChanged -= Oi_PropertyChanged;
        components.Dispose();
      }
      base.Dispose(disposing);
    }
  }

  /// <summary>
  /// Text column whose cells edit through ThemeComboBoxCell.
  /// </summary>
  internal class ThemeComboBoxColumn : DataGridViewTextBoxColumn {

    public ThemeComboBoxColumn() {
      this.CellTemplate = new ThemeComboBoxCell();
    }

  }

  /// <summary>
  /// Holds the theme name as a string, starts new rows at "(default)", and opens a ThemeComboBox
  /// that offers the default entry and preselects the current value.
  /// </summary>
  internal class ThemeComboBoxCell : DataGridViewTextBoxCell {
    public override Type EditType {
      get {
        return typeof(ThemeComboBox);
      }
    }
    public override Type ValueType {
      get { return typeof(string); }
    }
    public override object DefaultNewRowValue {
      get { return "(default)"; }
    }
    public override void InitializeEditingControl(int rowIndex, object initialFormattedValue, DataGridViewCellStyle dataGridViewCellStyle) {
      base.InitializeEditingControl(rowIndex, initialFormattedValue, dataGridViewCellStyle);
      var p = this.DataGridView.EditingControl as ThemeComboBox;
      if (p != null) {
        p.SetShowDefaultTheme(true);
        p.SetSelectedTheme(initialFormattedValue as string);
      }
    }
  }

}

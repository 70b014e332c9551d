using System;
using System.Linq;
using GrapeCity.QuaveRen.Design.Win.Internal;
using System.Windows.Forms;
using System.Linq.Expressions;
using GrapeCity.Viewer.Common.Model;
using GrapeCity.QuaveRen.Viewer.Common.Internal;
using GrapeCity.QuaveRen.Design.DataBindingWizard;

namespace GrapeCity.QuaveRen.Design.Win.Internal
{
  /// <summary>
  /// Allows to select the connection string to work with.
  /// </summary>
  internal class ConnectionStringSelectionPage<T0>: caj where T0: cib
  {
    #region UI
    /// <summary>
    /// The two radio buttons are mutually exclusive through the view model bindings, and both share
    /// a single CheckedChanged handler.
    /// </summary>
    private RadioButton _configBtn;
    private RadioButton _manualBtn;
    private ComboBox _connectionStringNames;
    /// <summary>
    /// Supplied by the caller and shown only when the connection string is not taken from config.
    /// Docking and margins are overridden in InitializeComponent.
    /// </summary>
    private readonly Control _dataSourceEditor; // editor to be hosted for manual connection string
    private GroupBox _choiceGroup; // panel containing the radio buttons and combo box
    #endregion

    /// <summary>
    /// The single source of truth for the mode. The control state is rebuilt from it in
    /// BindToModel.
    /// </summary>
    private readonly cic<T0> _viewModel; // the model defining the presentaion
    private readonly string _title; // the title of the tab
    /// <summary>
    /// Page allowing to select a connection string to work with
    /// </summary>
    /// <param name="model">presentation model</param>
    /// <param name="ui">UI factory for building</param>
    /// <param name="title">title of the tab this page will be displayed in</param>
    /// <param name="dataSourceControl">the control containing the controls for manual connection string choice</param>
    public ConnectionStringSelectionPage(cic<T0> model, cal ui, string title, Control dataSourceControl): base( ui )
    {
      // These fields must be assigned before InitializeComponent, which reads the title, the
      // editor and the model's config flag.
      _viewModel = model;
      _title = title;
      _dataSourceEditor = dataSourceControl;
      InitializeComponent();
      // Binding happens after the controls exist, because BindToModel touches the combo box, the
      // group and the editor.
      BindToModel();
    }

    private void InitializeComponent()
    {
      SuspendLayout();
      AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
      AutoScaleDimensions = new System.Drawing.SizeF( (float)96, (float)96 );

      // the choice of mode panel: two radio buttons and connection strings got from config file
      var tableLayout2 = Ui.TableLayoutEditors(
        new System.Windows.Forms.ColumnStyle[] { 
          Ui.Column(156),
          Ui.ColumnPercent(100) },
        new Control[][]{
          new Control[]{ _configBtn = Ui.RadioButton( GrapeCity.QuaveRen.Design.DataBindingWizard.DataBindingWizardResources.FromConfigText ), },
          new Control[]{ Ui.Label( GrapeCity.QuaveRen.Design.DataBindingWizard.DataBindingWizardResources.SelectConnectionString ), _connectionStringNames = Ui.ComboBox( false ) },
          new Control[]{ _manualBtn = Ui.RadioButton( GrapeCity.QuaveRen.Design.DataBindingWizard.DataBindingWizardResources.FromManualText ), } }
      );
      tableLayout2.SetColumnSpan( _configBtn, 2 );
      tableLayout2.SetColumnSpan( _manualBtn, 2 );

      _configBtn.CheckedChanged += new System.EventHandler( this._configBtn_CheckedChanged );
      _manualBtn.CheckedChanged += new System.EventHandler( this._configBtn_CheckedChanged );

      _dataSourceEditor.Dock = DockStyle.Fill;

      this._dataSourceEditor.Margin = System.Windows.Forms.Padding.Empty;
      this._dataSourceEditor.Padding = System.Windows.Forms.Padding.Empty;

      var mainPanel = Ui.VStack(
        Ui.Header( _title ),
        _choiceGroup = Ui.Group( "", tableLayout2 ),
       _dataSourceEditor
      );

      Controls.Add( mainPanel );
      if( _viewModel.IsConnectionStringFromConfig )
        SetControlNameToFocused( _configBtn );
      ResumeLayout( false );
    }

    /// <summary>
    /// Checking one radio button clears TabStop on the other in its group. Turning it back on keeps
    /// both reachable with the Tab key.
    /// </summary>
    private void _configBtn_CheckedChanged( object sender, EventArgs e )
    {
      _configBtn.TabStop = true;
      _manualBtn.TabStop = true;
    }

    /// <summary>
    /// The page marks its default focus target by control name, and a null control is ignored. The
    /// name "DefaultFocus" is also looked up inside the editor when the mode changes.
    /// </summary>
    private void SetControlNameToFocused( Control control )
    {
      if( control == null )
        return;
      control.Name = "DefaultFocus";
    }

    /// <summary>
    ///  Pages are supposed to be self-retuning. 
    ///  This will update the display to match the model state.
    /// </summary>
    public void BindToModel()
    {
      // Existing bindings are cleared so that calling this again does not stack duplicate
      // handlers.
      ClearBindings();

      // display config connection strings if any
      _choiceGroup.Visible = _viewModel.SettingsAllowsStringsFromConfig;
      // The editor is visible exactly when the mode is not from config, matching the Listen
      // handler below.
      _dataSourceEditor.Visible = !_viewModel.IsConnectionStringFromConfig;

      // A null ConnectionStrings list gives an empty combo box rather than an exception. Names are
      // sorted ordinally by Array.Sort, so "B" comes before "a".
      string[] connectionNamesFromConfig = _viewModel.ConnectionStrings?.Select( cs => cs.Name ).ToArray() ?? new string[] { };
      Array.Sort( connectionNamesFromConfig );
      // Items are appended without clearing, so each call to BindToModel adds the names again.
      _connectionStringNames.Items.AddRange( connectionNamesFromConfig );

      AddBindings(
        // radio buttons
        _configBtn.Bind( _viewModel.SelectExist ),
        _configBtn.Bind( _viewModel, m => m.IsConnectionStringFromConfig, ( rbtn, st ) =>
        {
          // The focus marker moves only while config strings are allowed. Otherwise the choice
          // group is hidden, and marking one of its buttons would target an invisible control.
          if( _viewModel.IsConnectionStringFromConfig && _viewModel.SettingsAllowsStringsFromConfig )
          {
            SetControlNameToFocused( _configBtn );
            ( (Control)_manualBtn ).Name = string.Empty;
          }
          rbtn.Checked = _viewModel.IsConnectionStringFromConfig;
        } ),
        _manualBtn.Bind( _viewModel.SelectManually ),
        _manualBtn.Bind( _viewModel, m => m.IsConnectionStringFromConfig, ( rbtn, st ) =>
        {
          // This mirrors the config branch, and clearing the other button's name keeps a single
          // default focus target.
          if( !_viewModel.IsConnectionStringFromConfig && _viewModel.SettingsAllowsStringsFromConfig )
          {
            SetControlNameToFocused( _manualBtn );
            ( (Control)_configBtn ).Name = string.Empty;
          }
          rbtn.Checked = !_viewModel.IsConnectionStringFromConfig;
        } ),
        // connection strings
        _connectionStringNames.Bind( _viewModel, model => model.IsConnectionStringFromConfig, ( combo, st ) => { combo.Enabled = _viewModel.IsConnectionStringFromConfig; } ),
        _connectionStringNames.TwoWayBind( _viewModel, m => m.ConnectionName, ( m, s ) => m.ConnectionName = s, new ComboBoxTextAdapter( _connectionStringNames ) ),
        // show each controle selecting exclusively
        _viewModel
          .Listen( x => x.IsConnectionStringFromConfig, ( b ) =>
          {
            // The editor is hidden before the focus lookup. If the editor stays hidden, Select has
            // no visible target.
            _dataSourceEditor.Visible = !b.IsConnectionStringFromConfig;
            _dataSourceEditor.Controls.Find( "DefaultFocus", true ).FirstOrDefault()?.Select();
          } )
      );
    }
  }
}

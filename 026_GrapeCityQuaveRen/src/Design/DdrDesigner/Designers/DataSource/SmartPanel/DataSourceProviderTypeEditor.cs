/*
 * Shows the available data providers in a drop-down list and reports which one is chosen.
 * PopulateProviderList fills the list from SmartPanelDataProviderManager. Each provider is wrapped
 * so the list shows its readable name, while SelectedDataProvider and GetProviderType use its
 * invariant name. The initial selection is made before the SelectedIndexChanged handler is
 * attached, so only later selection changes raise DataProviderTypeChanged. Dispose detaches that
 * handler.
 */
namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSource.SmartPanel
{
  using System;
  using System.ComponentModel.Design;
  using System.Diagnostics.CodeAnalysis;
  using System.Windows.Forms;
  using DdrDesigner.ReportViewerWinForms.UI.Controls;
  using Extensions;
  using GrapeCity.QuaveRen.PageReportModel;
  using Resources;
  using Services.UI.DesignerActionUI.Controls;
  using BI.Data.DataProviders;

  internal sealed class DataSourceProviderTypeEditor : DesignerActionContainer
  {
    private ComboBoxEx _comboProviderTypes;
    private DataSource _dataSource;
    private LabelEx _labelProviderType;
    private Design.Controls.AssociatedControlGroup _typeControlGroup;
    private const string TestingDataProviderName = "TESTING";
    /// <summary>
    /// Filled by PopulateProviderList; while it is still null, SelectedDataProvider returns an
    /// empty string.
    /// </summary>
    private DataProviderInfo[] _dataProviders;

    public DataSourceProviderTypeEditor(IServiceProvider serviceProvider, DataSource dataSource)
      : base(serviceProvider)
    {
      if (dataSource == null)
        throw new ArgumentNullException("dataSource");

      this._dataSource = dataSource;
      InitializeComponents();
    }

    private void InitializeComponents()
    {
      this._comboProviderTypes = new ComboBoxEx(this.ServiceProvider, null);
      this._labelProviderType = new LabelEx(this.ServiceProvider, null);

      using (new Design.Controls.SuspendLayoutTransaction(this, true))
      {
        _labelProviderType.Text = DataSourceSmartPanel.Type;

        PopulateProviderList();
        // This runs before the handler is attached below, so selecting the data source's current
        // provider raises no DataProviderTypeChanged.
        this._comboProviderTypes.Text = this._dataSource.ConnectionProperties.DataProvider;

        _comboProviderTypes.DropDownStyle = ComboBoxStyle.DropDownList;
        _comboProviderTypes.SelectedIndexChanged += OnSelectedIndexChanged;

        _typeControlGroup = new Design.Controls.AssociatedControlGroup(_labelProviderType, _comboProviderTypes, ServiceProvider);
        this.Controls.Add(_typeControlGroup);
        // The control is exactly as tall as the combo's bottom edge.
        this.Height = _comboProviderTypes.Bottom;
      }
    }

    protected override void Dispose(bool isDisposing)
    {
      if (isDisposing)
      {
        if (_comboProviderTypes != null)
          _comboProviderTypes.SelectedIndexChanged -= OnSelectedIndexChanged;
      }
      base.Dispose(isDisposing);
    }




    /// <summary>
    /// A list entry that displays the provider's readable name through ToString and carries the
    /// invariant name in Id.
    /// </summary>
    private sealed class ProviderComboItemInfo
    {
      private readonly string _providerName;

      public ProviderComboItemInfo(string providerName, string id)
      {
        this._providerName = providerName;
        this.Id = id;
      }

      public string Id { get; private set; }

      public override string ToString()
      {
        return _providerName;
      }
    }

    public string SelectedDataProvider
    {
      get
      {
        if (_dataProviders == null) return string.Empty;
        // When nothing is selected, the getter selects the first entry. That raises
        // SelectedIndexChanged, and so DataProviderTypeChanged, as a side effect of reading the
        // property.
        if (this._comboProviderTypes.SelectedItem == null)
          this._comboProviderTypes.SelectedIndex = 0;

        return ((ProviderComboItemInfo) (this._comboProviderTypes.SelectedItem)).Id;
      }
    }

    private void OnSelectedIndexChanged(object sender, System.EventArgs e)
    {
      OnDataProviderTypeChanged();
    }

    public event System.EventHandler DataProviderTypeChanged;

    private void OnDataProviderTypeChanged()
    {
      if (DataProviderTypeChanged != null)
        DataProviderTypeChanged(this, System.EventArgs.Empty);
    }

    private void PopulateProviderList()
    {
      var dataProviderManager = SmartPanelDataProviderManager.Create(this.ServiceProvider);
      _dataProviders = dataProviderManager.AvailableDataProviders;
      var hasTestingProvider = false;
      foreach (DataProviderInfo dataProvider in _dataProviders)
      {
        // Only the first provider matching the testing provider is left out. Once
        // hasTestingProvider is set, later matches fall to the else branch and are added.
        if (!hasTestingProvider && IsTestingProvider(dataProvider))
          hasTestingProvider = true;
        else
        {
          this._comboProviderTypes.Items.Add(new ProviderComboItemInfo(dataProvider.HumanReadableName, dataProvider.InvariantName));
          // The data source's stored provider name is matched case-insensitively, so a stored
          // "sql" selects the entry whose invariant name is "SQL".
          if (string.Compare(_dataSource.ConnectionProperties.DataProvider, dataProvider.InvariantName, true) != 0) continue;
          this._comboProviderTypes.Text = dataProvider.HumanReadableName;
        }
      }
      // Sizes the drop-down to show every item without scrolling; for example, 5 items of 15
      // pixels give 5*15+2 = 77.
      _comboProviderTypes.DropDownHeight = _comboProviderTypes.Items.Count*_comboProviderTypes.ItemHeight + 2;
    }

    /// <summary>
    /// Looks up the "TESTING" entry among the loaded providers and compares assembly-qualified
    /// names case-insensitively. Returns false when that entry has no invariant name.
    /// </summary>
    private bool IsTestingProvider(DataProviderInfo provider)
    {
      var testingProviderInfo = DataProviderFactories.Get(_dataProviders, TestingDataProviderName);
      if (string.IsNullOrEmpty(testingProviderInfo.InvariantName))
        return false;
      if (string.Compare(provider.AssemblyQualifiedName, testingProviderInfo.AssemblyQualifiedName, true) == 0)
        return true;
      return false;
    }

    /// <summary>
    /// Maps the selected entry's invariant name to a smart panel type through a newly created
    /// manager. The cast expects a ProviderComboItemInfo to be selected.
    /// </summary>
    public SmartPanelProviderType GetProviderType()
    {
      var dataProviderManager = SmartPanelDataProviderManager.Create(ServiceProvider);
      string dataProviderId = ((ProviderComboItemInfo)this._comboProviderTypes.SelectedItem).Id;
      return dataProviderManager.GetSmartPanelProviderType(dataProviderId);
    }

    /// <summary>
    /// Reads and writes the combo's text directly.
    /// </summary>
    public override string Text
    {
      get
      {
        return this._comboProviderTypes.Text;
      }
      set
      {
        this._comboProviderTypes.Text = value;
      }
    }
  }
}

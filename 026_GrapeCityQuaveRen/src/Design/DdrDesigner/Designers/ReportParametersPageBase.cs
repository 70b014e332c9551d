/*
 * Base class for the report parameter pages. It exposes the designer, services and properties
 * publicly and relays the selection of a report parameter. GetReportParametersListControl returns
 * the instance only when it is itself a ReportParametersListPage, otherwise null. In that case the
 * uniqueness check returns true, SelectedReportParameter returns null and the rebind does nothing.
 * Activation subscribes to the list page's selection event and raises
 * SelectedReportParameterChanged once; deactivation unsubscribes. It also offers data source
 * lookup and dataset name listing from the report.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.PageReportModel;
using Control = System.Windows.Forms.Control;
using DataSet = GrapeCity.QuaveRen.PageReportModel.DataSet;
using DataSource = GrapeCity.QuaveRen.PageReportModel.DataSource;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls;
using Container = System.ComponentModel.Container;
using NotNullAttribute = JetBrains.Annotations.NotNullAttribute;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
  abstract class ReportParametersPageBase : ReportPageBase
  {
    // fileds
    public event EventHandler SelectedReportParameterChanged;

    // constructors
    protected ReportParametersPageBase(ReportDesigner reportDesigner)
      : base(reportDesigner)
    {
    }

    // properties
    [SuppressMessage("Microsoft.Usage", "CA2213:DisposableFieldsShouldBeDisposed", MessageId = "os")]
    public new PropertyItemProvider Properties
    {
      // new hides the base members so callers outside the class hierarchy can read them.
      get { return base.Properties; }
    }

    public new ReportDesigner ReportDesigner
    {
      get { return base.ReportDesigner; }
    }

    public new IServiceProvider ServiceProvider
    {
      get { return base.ServiceProvider; }
    }

    // methods
    public Container GetComponentsToDispose()
    {
      return ComponentsToDispose;
    }

    /// <summary>
    /// With no list page every name counts as unique.
    /// </summary>
    public bool IsUniqueName(string name)
    {
      if (GetReportParametersListControl() == null)
        return true;

      return GetReportParametersListControl().IsUniqueName(name);
    }

    void OnSelectedReportParameterChanged()
    {
      if (SelectedReportParameterChanged != null)
        SelectedReportParameterChanged(this, EventArgs.Empty);
    }

    public DesignReportParameter SelectedReportParameter
    {
      get
      {
        if (GetReportParametersListControl() != null)
          return GetReportParametersListControl().SelectedReportParameter;
        return null;
      }
    }

    /// <summary>
    /// Relays the list page's selection change by raising this page's own
    /// SelectedReportParameterChanged.
    /// </summary>
    void seriesList_SelectedChartSeriesChanged(object sender, EventArgs e)
    {
      OnSelectedReportParameterChanged();
    }

    public void RebindReportParameterList()
    {
      if (GetReportParametersListControl() != null)
        GetReportParametersListControl().RebindListbox();
    }

    protected override void OnIsActiveChanged()
    {
      base.OnIsActiveChanged();

      // Raising the event on activation lets listeners refresh right away for a selection made
      // while the page was inactive.
      if (IsActive)
      {
        AttachEvents();
        OnSelectedReportParameterChanged();
      }
      else
        DetachEvents();
    }

    void AttachEvents()
    {
      ReportParametersListPage listPage = GetReportParametersListControl();
      if (listPage == null)
        return;

      listPage.SelectedReportParameterChanged += new EventHandler(seriesList_SelectedChartSeriesChanged);
    }

    void DetachEvents()
    {
      ReportParametersListPage listPage = GetReportParametersListControl();
      if (listPage == null)
        return;

      // Delegates built over the same target and method compare equal, so this removes the handler
      // added in AttachEvents.
      listPage.SelectedReportParameterChanged -= new EventHandler(seriesList_SelectedChartSeriesChanged);
    }

    [SuppressMessage("Microsoft.Usage", "CA2213:DisposableFieldsShouldBeDisposed", MessageId = "ControlOwner")]
    public ReportParametersListPage GetReportParametersListControl()
    {
      ReportParametersListPage listPage = null;
      if (this is ReportParametersListPage)
        listPage = (ReportParametersListPage)this;

      return listPage;
    }

    /// <summary>
    /// Linear search with ordinal, case-sensitive string equality; returns the first match, or null
    /// when no data source has that name.
    /// </summary>
    public PageReportModel.DataSource GetDataSource(string dataSourceName)
    {
      foreach (PageReportModel.DataSource ds in Report.DataSources)
      {
        if (ds.Name == dataSourceName)
          return ds;
      }
      return null;
    }

    public void PopulateDatasetLists([NotNull] ComboBoxEx target)
    {
      // The list is cleared first, so repeated calls do not duplicate entries; names are added in
      // Report.DataSets order.
      target.Items.Clear();
      foreach (PageReportModel.DataSet set in Report.DataSets)
      {
        target.Items.Add(set.Name);
      }
    }

    /// <summary>
    /// Help context identifier reported for the report parameters smart panel.
    /// </summary>
    public override Guid UserContext { get { return SmartPanelHelpConstants.ReportParametersSPContext; } }

  }
}

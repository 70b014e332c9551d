/*
 * A static factory for the data source wizard groups. BuildMainSmartPanel resets the shared
 * ConnectionBuilderManager state and pairs a general page with a credentials page.
 * BuildConnectionInformationSmartPanel chooses steps by the runtime type of the connection
 * builder. JSON builders get an editor, a schema page and a connection string step. Other builders
 * get an optional type-specific editor, the connection string step and, for
 * IAdvancedConnectionBuilder, an advanced page. The nested Builder appends steps in call order, so
 * its calls set the order of the wizard steps.
 */
namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSource.SmartPanel
{
  using System;
  using System.Windows.Forms;
  using Resources;
  using Services.UI.DesignerActionUI;
  using XmlAndJsonDataProvider;

  internal sealed class DataSourceSmartPanelBuilder
  {
    /// <summary>
    /// The constructor is private, so the class is used only through its static members.
    /// </summary>
    private DataSourceSmartPanelBuilder()
    {
    }

    public static WizardGroup BuildMainSmartPanel(IServiceProvider serviceProvider, GrapeCity.QuaveRen.PageReportModel.DataSource dataSource, DataSourceSmartPanelMode smartPanelMode)
    {
      // Clears ConnectionBuilderManager before any page is created.
      ConnectionBuilderManager.Reset();

      DataSourceGeneralPage generalPage = new DataSourceGeneralPage(serviceProvider, dataSource, smartPanelMode);
      DataSourceCredentialsPage credentialsPage = new DataSourceCredentialsPage(serviceProvider, dataSource, smartPanelMode);
      // The credentials page is passed before the general page.
      return new DataSourceWizardGroup(serviceProvider, credentialsPage, generalPage);
    }

    /// <summary>
    /// Tries the casts in order and returns the editor for the first match. For an unrecognized
    /// builder it returns null, and no editor step is added. The XML editor receives null as its
    /// third argument, unlike the JSON editor.
    /// </summary>
    private static Control GetConnectionPropertiesEditor(ConnectionBuilder connectionBuilder, IServiceProvider serviceProvider, GrapeCity.QuaveRen.PageReportModel.DataSource dataSource)
    {
      var sqlConnectionBuilder = connectionBuilder as SqlConnectionBuilder;
      if (sqlConnectionBuilder != null)
        return new SqlConnectionEditor(serviceProvider, sqlConnectionBuilder, dataSource);

      var oleDbConnectionBuilder = connectionBuilder as OleDbConnectionBuilder;
      if (oleDbConnectionBuilder != null)
        return new OleDbConnectionEditor(serviceProvider, oleDbConnectionBuilder, dataSource);

      var analysisConnectionBuilder = connectionBuilder as AnalysisServicesConnectionBuilder;
      if (analysisConnectionBuilder != null)
        return new AnalysisServicesConnectionEditor(serviceProvider, analysisConnectionBuilder);

      var xmlConnectionBuilder = connectionBuilder as XmlAndJsonDataProvider.XmlConnectionBuilder;
      if (xmlConnectionBuilder != null)
        return new XmlAndJsonDataProvider.ConnectionEditor(serviceProvider, xmlConnectionBuilder, null);

      return null;
    }

    public static WizardGroup BuildConnectionInformationSmartPanel(IServiceProvider serviceProvider, GrapeCity.QuaveRen.PageReportModel.DataSource dataSource, ConnectionBuilder connectionBuilder)
    {
      var builder = new Builder(serviceProvider, dataSource);

      // JSON is checked first and returns early, so JSON builders never reach
      // GetConnectionPropertiesEditor or the advanced page.
      var jsonConnectionBuilder = connectionBuilder as JsonConnectionBuilder;
      if (jsonConnectionBuilder != null)
      {
        var jsonSchemaEditorPage = new JsonSchemaEditorPage(serviceProvider, jsonConnectionBuilder);
        // The schema page is wrapped in a properties page. That same page is passed to the
        // connection editor as its third argument and then added as the second step.
        var connectionPropertiesPage = new DataSourcePropertiesPage(serviceProvider, dataSource, jsonSchemaEditorPage);
        builder.AddStepControl(new XmlAndJsonDataProvider.ConnectionEditor(serviceProvider, jsonConnectionBuilder, connectionPropertiesPage), DataSourceSmartPanel.JsonConnectionPropertiesPageTitle);
        builder.AddStepPage(connectionPropertiesPage, DataSourceSmartPanel.DataSourceSchemaPageTitle, DataSourceSmartPanel.ConnectionProperties_16);
        builder.AddStepConnectionString(connectionBuilder);
        return builder.Group;
      }

      var editor = GetConnectionPropertiesEditor(connectionBuilder, serviceProvider, dataSource);

      if (editor != null)
        builder.AddStepControl(editor, DataSourceSmartPanel.DataSourceConnectionPropertiesPageTitle);

      // The connection string step is always added, even when no editor step was.
      builder.AddStepConnectionString(connectionBuilder);

      var advanceBuilder = connectionBuilder as IAdvancedConnectionBuilder;
      if (advanceBuilder != null)
        builder.AddStepPage(new DataSourceAdvancedPropertiesPage(serviceProvider, dataSource, connectionBuilder), DataSourceSmartPanel.DataSourceAdvancedPropertiesPageTitle, DataSourceSmartPanel.AdvancedConnection_16);
      return builder.Group;
    }

    /// <summary>
    /// Resolves the type from the data provider name stored in the data source's connection
    /// properties.
    /// </summary>
    public static SmartPanelProviderType GetTypeProvider(IServiceProvider serviceProvider, GrapeCity.QuaveRen.PageReportModel.DataSource dataSource)
    {
      return SmartPanelDataProviderManager.Create(serviceProvider)
                                          .GetSmartPanelProviderType(dataSource.ConnectionProperties.DataProvider);
    }

    /// <summary>
    /// Collects WizardSteps on a group created with null for its first two arguments. Every step
    /// shares the group's service provider and the one data source.
    /// </summary>
    private class Builder
    {
      private readonly GrapeCity.QuaveRen.PageReportModel.DataSource _dataSource;
      public readonly WizardGroup Group;

      public Builder(IServiceProvider serviceProvider, GrapeCity.QuaveRen.PageReportModel.DataSource dataSource)
      {
        _dataSource = dataSource;
        Group = new WizardGroup(null, null, serviceProvider);
      }

      public void AddStepPage(DataSourcePageBase page, string title, System.Drawing.Bitmap icon)
      {
        Group.Steps.Add(new WizardStep(Group, page, title, icon));
      }

      /// <summary>
      /// Wraps a plain control in a properties page with the connection properties icon, adds it as
      /// a step and returns the page.
      /// </summary>
      public DataSourcePropertiesPage AddStepControl(Control control, string title)
      {
        var page = new DataSourcePropertiesPage(Group.ServiceProvider, _dataSource, control);
        AddStepPage(page, title, DataSourceSmartPanel.ConnectionProperties_16);
        return page;
      }

      public void AddStepConnectionString(ConnectionBuilder cb)
      {
        AddStepPage(new DataSourceConnectionStringPage(Group.ServiceProvider, _dataSource, cb), DataSourceSmartPanel.DataSourceConnectionStringPageTitle, DataSourceSmartPanel.Connection_16);
      }
    }
  }
}

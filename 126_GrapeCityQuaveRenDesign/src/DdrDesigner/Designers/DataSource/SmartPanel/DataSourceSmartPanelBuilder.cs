/*
 * Builds the wizard groups that make up the data source smart panel. BuildMainSmartPanel resets
 * ConnectionBuilderManager and then creates the top-level DataSourceWizardGroup.
 * BuildConnectionInformationSmartPanel picks step pages for a given connection builder and adds
 * them through the nested Builder, which wraps each control in a DataSourcePropertiesPage and
 * appends it to one shared WizardGroup. Steps appear in the order they are added. GetTypeProvider
 * maps the data source's DataProvider name to a smart panel provider type.
 */
using System;
using System.Drawing;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSource.SmartPanel.ConnectionBuilders;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSource.SmartPanel.ConnectionBuilders.Base;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSource.SmartPanel.XmlAndJsonDataProvider;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Design.Tools.SmartPanel;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSource.SmartPanel
{
	static class DataSourceSmartPanelBuilder
	{
		public static WizardGroup BuildMainSmartPanel(IServiceProvider serviceProvider, PageReportModel.DataSource dataSource, DataSourceSmartPanelMode smartPanelMode)
		{
			// The reset runs before the group is constructed, so the new group sees the manager in
			// its reset state.
			ConnectionBuilderManager.Reset();
			return new DataSourceWizardGroup(serviceProvider, dataSource, smartPanelMode);
		}

		/// <summary>
		/// Chooses the editor by the builder's runtime type. Builders not listed here, including
		/// the JSON builder that the caller handles itself, get null, and the caller then adds no
		/// properties step. The XML editor gets null as its third argument, whereas the JSON path
		/// passes its schema page.
		/// </summary>
		static System.Windows.Forms.Control GetConnectionPropertiesEditor(IConnectionBuilder connectionBuilder, IServiceProvider serviceProvider, PageReportModel.DataSource dataSource)
		{
			switch (connectionBuilder)
			{
				case SqlConnectionBuilder sqlConnectionBuilder:
					return new SqlConnectionEditor(serviceProvider, sqlConnectionBuilder, dataSource);
				case OleDbConnectionBuilder oleDbConnectionBuilder:
					return new OleDbConnectionEditor(serviceProvider, oleDbConnectionBuilder, dataSource);
				case AnalysisServicesConnectionBuilder analysisServicesConnectionBuilder:
					return new AnalysisServicesConnectionEditor(serviceProvider, analysisServicesConnectionBuilder);
				case XmlConnectionBuilder xmlConnectionBuilder:
					return new ConnectionEditor(serviceProvider, xmlConnectionBuilder, null);
				default:
					return null;
			}
		}

		/// <summary>
		/// The JSON path adds a connection editor, a schema page and a connection string step, then
		/// returns. Every other builder gets an optional properties step, a connection string step,
		/// and an advanced step when it has advanced properties.
		/// </summary>
		public static WizardGroup BuildConnectionInformationSmartPanel(IServiceProvider serviceProvider, PageReportModel.DataSource dataSource,
			IConnectionBuilder connectionBuilder)
		{
			var builder = new Builder(serviceProvider, dataSource);

			switch (connectionBuilder)
			{
				case JsonConnectionBuilder jsonConnectionBuilder:
					// The same page object is handed to the connection editor and is then added as
					// the step that follows it.
					var page = new DataSourcePropertiesPage(serviceProvider, dataSource, new JsonSchemaEditorPage(serviceProvider, jsonConnectionBuilder));
					var step = builder.AddStepControl(new ConnectionEditor(serviceProvider, jsonConnectionBuilder, page), DataSourceSmartPanel.JsonConnectionPropertiesPageTitle);
					builder.AddStepPage(page, DataSourceSmartPanel.DataSourceSchemaPageTitle, DataSourceSmartPanel.ConnectionProperties_16);
					builder.AddStepConnectionString(connectionBuilder);
					// Returning here keeps the connection string step from being added a second
					// time, and the JSON path never gets an advanced step.
					return builder.Group;
				default:
					var connectionPropertiesEditor = GetConnectionPropertiesEditor(connectionBuilder, serviceProvider, dataSource);
					if (connectionPropertiesEditor != null)
					{
						builder.AddStepControl(connectionPropertiesEditor, DataSourceSmartPanel.DataSourceConnectionPropertiesPageTitle);
					}

					break;
			}

			builder.AddStepConnectionString(connectionBuilder);

			// The advanced page needs both the IAdvancedConnectionBuilder interface and at least
			// one advanced property. The cast assumes the builder also derives from
			// BaseCustomTypeDescriptor, and it throws if it does not.
			if (connectionBuilder is IAdvancedConnectionBuilder advancedCnnBuilder && ((BaseCustomTypeDescriptor)connectionBuilder).GetAdvancedProperties().Length != 0)
			{
				builder.AddStepPage(new DataSourceAdvancedPropertiesPage(serviceProvider, dataSource, advancedCnnBuilder), DataSourceSmartPanel.DataSourceAdvancedPropertiesPageTitle, DataSourceSmartPanel.AdvancedConnection_16);
			}

			return builder.Group;
		}

		/// <summary>
		/// A new SmartPanelDataProviderManager is created on every call.
		/// </summary>
		public static SmartPanelProviderType GetTypeProvider(IServiceProvider serviceProvider, PageReportModel.DataSource dataSource)
		{
			return SmartPanelDataProviderManager.Create(serviceProvider)
				.GetSmartPanelProviderType(dataSource.ConnectionProperties.DataProvider);
		}

		/// <summary>
		/// Collects steps into Group in call order, and gives every page the data source passed in
		/// at construction.
		/// </summary>
		private class Builder
		{
			private readonly PageReportModel.DataSource _dataSource;

			public readonly WizardGroup Group;

			public Builder(IServiceProvider serviceProvider, PageReportModel.DataSource dataSource)
			{
				_dataSource = dataSource;
				Group = new WizardGroup(null, null, serviceProvider);
			}

			public void AddStepPage(DataSourcePageBase page, string title, Bitmap icon)
			{
				Group.Steps.Add(new WizardStep(Group, page, title, icon));
			}

			/// <summary>
			/// Wraps any control in a properties page with the connection-properties icon, and
			/// returns the page so the caller can keep a reference to it.
			/// </summary>
			public DataSourcePropertiesPage AddStepControl(System.Windows.Forms.Control control, string title)
			{
				var page = new DataSourcePropertiesPage(Group.ServiceProvider, _dataSource, control);
				AddStepPage(page, title, DataSourceSmartPanel.ConnectionProperties_16);
				return page;
			}

			public void AddStepConnectionString(IConnectionBuilder cb)
			{
				AddStepPage(new DataSourceConnectionStringPage(Group.ServiceProvider, _dataSource, cb), DataSourceSmartPanel.DataSourceConnectionStringPageTitle, DataSourceSmartPanel.Connection_16);
			}
		}
	}
}

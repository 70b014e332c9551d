/*
 * Settings page that shows the builder's extra connection settings in a property grid. Because the
 * builder implements ICustomTypeDescriptor, the grid lists only its advanced descriptors, and each
 * edit there goes through a descriptor and raises the builder's ConnectionPropertyChanged event.
 * The page reports a fixed help context for the advanced settings.
 */
using System;
using System.Windows.Forms;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSource.SmartPanel
{
	internal sealed class DataSourceAdvancedPropertiesPage : DataSourcePageBase
	{
		private PropertyGrid _propertyGridAdvancedProperties;

		private ConnectionBuilder _connectionBuilder;

		public DataSourceAdvancedPropertiesPage(IServiceProvider serviceProvider, GrapeCity.QuaveRen.PageReportModel.DataSource dataSource, ConnectionBuilder connectionBuilder)
			: base(serviceProvider, dataSource, "AdvancedSettings")
		{
			if (connectionBuilder == null)
			{
				throw new ArgumentNullException("connectionBuilder");
			}
			_connectionBuilder = connectionBuilder;
			InitializeComponents();
		}

		private void InitializeComponents()
		{
			//
			// propertyGridAdvancedProperties
			//
			_propertyGridAdvancedProperties = new PropertyGrid();
			_propertyGridAdvancedProperties.Font = Font;
			_propertyGridAdvancedProperties.Dock = DockStyle.Fill;
			_propertyGridAdvancedProperties.ToolbarVisible = false;
			// The help pane shows the Description text of the selected descriptor.
			_propertyGridAdvancedProperties.HelpVisible = true;
			_propertyGridAdvancedProperties.SelectedObject = _connectionBuilder;

			Controls.Add(_propertyGridAdvancedProperties);
		}

		public override Guid UserContext
		{
			get { return SmartPanelHelpConstants.ReportDataSourceSPGeneralAdvancedSettingsContext; }
		}
	}
}

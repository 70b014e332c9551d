/*
 * Shows a caller-supplied control, docked to fill, as the connection-properties page of a data
 * source smart panel, and gives a fixed help context.
 */
using System;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.Controls;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSource.SmartPanel
{
	internal sealed class DataSourcePropertiesPage : DataSourcePageBase
	{
		private readonly Control _control;

		public DataSourcePropertiesPage(IServiceProvider serviceProvider, GrapeCity.QuaveRen.PageReportModel.DataSource dataSource, Control control)
			:base(serviceProvider, dataSource, "ConnectionProperties_Panel")
		{
			// A null control is rejected before any components are built.
			if(control == null)
			{
				throw new ArgumentNullException("control");
			}
			_control = control;
			InitializeComponents();
		}

		private void InitializeComponents()
		{
			using(new SuspendLayoutTransaction(this))
			{
				Controls.Clear();
				if(_control != null)
				{
					_control.Dock = DockStyle.Fill;
					Controls.Add(_control);
				}
				ComponentsToDispose.Add(new StackLayoutManager(this, ServiceProvider));
			}
		}

		#region DesignerActionPage Members

		/// <summary>
		/// The same help context is returned whatever control the page hosts.
		/// </summary>
		public override Guid UserContext
		{
			get { return SmartPanelHelpConstants.ReportDataSourceSPGeneralConnectionPropertiesContext; }
		}

		#endregion
	}
}

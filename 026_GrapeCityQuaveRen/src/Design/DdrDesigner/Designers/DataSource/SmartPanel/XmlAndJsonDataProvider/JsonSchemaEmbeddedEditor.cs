/*
 * Embedded schema editor that uses a tooltip to explain why its data text box is disabled.
 * Disabled WinForms controls raise no mouse events, so the editor watches mouse movement over
 * itself and checks which child lies under the pointer. _tooltipIsShown stops the tooltip from
 * being shown again on every move until the mouse leaves.
 */
using System;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.Resources;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSource.SmartPanel.XmlAndJsonDataProvider
{
	internal class JsonSchemaEmbeddedEditor : EmbeddedEditor
	{
		private readonly ToolTip _tooltip;
		private bool _tooltipIsShown;
		public JsonSchemaEmbeddedEditor(IServiceProvider serviceProvider, XmlAndJsonConnectionBuilder connectionBuilder, string dataPropertyName, string filePropertyName)
			: base(serviceProvider, connectionBuilder, dataPropertyName, filePropertyName)
		{
			_tooltip = new ToolTip();
			MouseMove += OnEmbeddedEditorMouseMove;
			MouseLeave += OnEmbeddedEditorMouseLeave;
		}

		private void OnEmbeddedEditorMouseMove(object sender, MouseEventArgs e)
		{
			if (GetChildAtPoint(e.Location) == _tbData && !_tbData.Enabled && !_tooltipIsShown)
			{
				_tooltip.Show(DataSourceSmartPanel.ConnectionString_EditDisabledMessage, _tbData, 50, 100);
				_tooltipIsShown = true;
			}
		}

		private void OnEmbeddedEditorMouseLeave(object sender, EventArgs e)
		{
			_tooltip.Hide(_tbData);
			_tooltipIsShown = false;
		}

		protected override void Dispose(bool disposing)
		{
			MouseMove -= OnEmbeddedEditorMouseMove;
			MouseLeave -= OnEmbeddedEditorMouseLeave;
			base.Dispose(disposing);
		}
	}
}

/*
 * Embedded data editor that shows a tooltip explaining why the data text box cannot be edited
 * whenever the pointer is over it while it is disabled. The handlers are attached to the editor
 * itself because a disabled child control does not raise mouse events in WinForms.
 */
using System;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSource.SmartPanel.XmlAndJsonDataProvider
{
	internal class JsonSchemaEmbeddedEditor : EmbeddedEditor
	{
		public JsonSchemaEmbeddedEditor(IServiceProvider serviceProvider, XmlAndJsonConnectionBuilder connectionBuilder, string dataPropertyName, string filePropertyName)
			: base(serviceProvider, connectionBuilder, dataPropertyName, filePropertyName)
		{
			_tooltip = new ToolTip();

			MouseMove += OnEmbeddedEditorMouseMove;
			MouseLeave += OnEmbeddedEditorMouseLeave;
		}

		private void OnEmbeddedEditorMouseMove(object sender, MouseEventArgs e)
		{
			// _tooltipIsShown stops the tooltip from being re-shown on every mouse move. It is
			// reset only when the mouse leaves the editor.
			if (GetChildAtPoint(e.Location) == _tbData && !_tbData.Enabled && !_tooltipIsShown) {
				// The tooltip is positioned at offset 50, 100 relative to _tbData.
				_tooltip.Show(Resources.DataSourceSmartPanel.ConnectionString_EditDisabledMessage, _tbData, 50, 100);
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

		/// <summary>
		/// Created in the constructor and reused for every hover.
		/// </summary>
		private readonly ToolTip _tooltip;
		private bool _tooltipIsShown;
	}
}

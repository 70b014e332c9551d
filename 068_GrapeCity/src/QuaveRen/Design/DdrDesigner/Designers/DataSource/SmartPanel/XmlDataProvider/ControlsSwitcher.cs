/*
 * Page that replaces all of its child controls with the set that a factory returns for a key.
 * Until Select is first called, it shows an empty label as a placeholder.
 */
using System;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSource.SmartPanel.XmlDataProvider
{
	internal class ControlsSwitcher<TKey> : DesignerActionPage
	{
		private readonly Func<TKey, Control[]> _factory;
		private LabelEx _stub;

		public ControlsSwitcher(IServiceProvider serviceProvider, Func<TKey, Control[]> factory)
			: base(serviceProvider, "")
		{
			_factory = factory;
			using (new SuspendLayoutTransaction(this))
			{
				_stub = new LabelEx(ServiceProvider, null);
				Controls.Add(_stub);
				this.Dock = DockStyle.Fill;
				ComponentsToDispose.Add(new StackLayoutManager(this, ServiceProvider));
			}
		}

		/// <summary>
		/// The factory is called on every Select, so it supplies the controls to show each time.
		/// The placeholder label is also removed by the first call.
		/// </summary>
		public void Select(TKey key)
		{
			Controls.Clear();
			foreach (var c in _factory(key))
				Controls.Add(c);
		}
	}
}

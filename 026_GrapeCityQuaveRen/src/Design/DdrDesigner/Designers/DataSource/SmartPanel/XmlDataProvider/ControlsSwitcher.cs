/*
 * Page whose contents are swapped by key. A placeholder label shows until Select is first called,
 * and each Select replaces all children with the controls the factory returns for that key.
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
		private LabelEx _stub;
		private readonly Func<TKey, Control[]> _factory;
		public ControlsSwitcher(IServiceProvider serviceProvider, Func<TKey, Control[]> factory) : base(serviceProvider, "")
		{
			_factory = factory;
			using (new SuspendLayoutTransaction(this))
			{
				_stub = new LabelEx(ServiceProvider);
				Controls.Add(_stub);

				Dock = DockStyle.Fill;

				ComponentsToDispose.Add(new StackLayoutManager(this, ServiceProvider));
			}
		}

		public void Select(TKey key)
		{
			// Clear removes the previous controls, including the placeholder, without disposing
			// them. The factory runs on every call, so the factory decides whether controls are
			// reused.
			Controls.Clear();
			foreach (var control in _factory(key))
			{
				Controls.Add(control);
			}
		}
	}
}

/*
 * A tab control that can hide its tab strip. When TabAppearance is None and the control is not in
 * design mode, it answers the adjust-rect message itself instead of letting the base control
 * reserve room for tabs. Each page made by AddTabPage holds one filling DesignerActionContainer.
 * GetDesiredSize reads those containers to report the tallest page's height.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Common.SmartPanel.Base
{
	internal class TabControlEx : TabControl, ILayoutElement
	{
		private readonly IServiceProvider _serviceProvider;
		private TabAppearanceEx _tabAppearance;

		public TabControlEx(IServiceProvider serviceProvider)
		{
			this._serviceProvider = serviceProvider;
		}

		public TabAppearanceEx TabAppearance
		{
			get => _tabAppearance;
			set
			{
				_tabAppearance = value;
				// WinForms has no hidden appearance, so None maps to Normal and the hiding is done
				// in WndProc.
				base.Appearance = value switch
				{
					TabAppearanceEx.Buttons => System.Windows.Forms.TabAppearance.Buttons,
					TabAppearanceEx.FlatButtons => System.Windows.Forms.TabAppearance.FlatButtons,
					TabAppearanceEx.Normal => System.Windows.Forms.TabAppearance.Normal,
					TabAppearanceEx.None => System.Windows.Forms.TabAppearance.Normal,
				};
			}
		}

		protected override void WndProc(ref Message m)
		{
			switch (m.Msg)
			{
				case 4904: // TCM_ADJUSTRECT
					if (!DesignMode && _tabAppearance == TabAppearanceEx.None)
					{
						m.Result = new IntPtr(1);
						return;
					}

					break;
			}
			base.WndProc(ref m);
		}

		public virtual Size GetDesiredSize(Size availableSize)
		{
			// The width passes through unchanged. First() expects every page to hold a
			// DesignerActionContainer, as AddTabPage creates, and Max needs at least one page.
			availableSize.Height = TabPages.OfType<TabPage>().Max(x => x.Controls.OfType<DesignerActionContainer>().First().GetDesiredSize(availableSize).Height);
			return availableSize;
		}

		public TabPage AddTabPage(string title, params Control[] controls)
		{
			var page = new TabPage(title);
			// Controls go into this container rather than straight onto the page, so
			// GetDesiredSize can find and measure them.
			var host = new DesignerActionContainer(_serviceProvider);
			host.Dock = DockStyle.Fill;
			foreach (var c in controls)
				host.Controls.Add(c);
			page.Controls.Add(host);
			TabPages.Add(page);
			return page;
		}
	}
}

/*
 * Builds the smart-panel page for editing the action of the banded list's currently selected band.
 * The page holds one ActionEditor docked to fill it, bound to that band and its Action.
 */
using System;
using System.Windows.Forms;

using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Design.Win.Internal;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.BandedList.SmartPanel
{
	[ResourcesId(typeof(BandedListSmartPanel), "BandedListSmartPanel")]
	[ResourcesId(typeof(Design.Resources.TableSmartPanel), "TableSmartPanel")]
	[SizeSettings(SizeFlags.SizingWidth | SizeFlags.SizingHeight, 700, 600)]
	internal sealed class BandActionPage : BandedListPageBase
	{
		public BandActionPage(BandedListDesigner bandedListDesigner) : base(bandedListDesigner, "Navigation_Panel")
		{
			InitializeComponent();
		}

		private ActionEditor _actionEditor;

		public override Guid UserContext => UserContexts.BandedListSPNavigationContext;

		/// <summary>
		/// Throws when GetSelectedBand returns null, so this page can only be built while a band is
		/// selected. The editor is created before the layout block, which then clears any existing
		/// controls and adds the editor.
		/// </summary>
		private void InitializeComponent()
		{
			var band = BandedListDesigner.GetSelectedBand() ?? throw new Exception("There are no bands selected.");

			_actionEditor = new ActionEditor(ServiceProvider, new DesignAction(BandedListDesigner.BandedListComponent.Site, band, band.Action), false);

			using (new SuspendLayoutTransaction(this))
			{
				Controls.Clear();

				_actionEditor.Dock = DockStyle.Fill;
				Controls.Add(_actionEditor);

				ComponentsToDispose.Add(new StackLayoutManager(this, ServiceProvider));
			}
		}
	}
}

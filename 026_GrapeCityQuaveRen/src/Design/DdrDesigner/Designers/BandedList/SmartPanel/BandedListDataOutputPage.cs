/*
 * Smart panel page for banded list data output that holds one element name and output editor,
 * built from the page's service provider and report item.
 */
using System;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.BandedList.SmartPanel
{
	internal sealed class BandedListDataOutputPage : BandedListPageBase
	{
		private ElementNameAndOutputEditor _elementNameEditor;

		public BandedListDataOutputPage(BandedListDesigner bandedListDesigner)
			: base(bandedListDesigner, "DataOutput_Panel")
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			_elementNameEditor = new ElementNameAndOutputEditor(ServiceProvider, ReportItem, true, true);
			using (new SuspendLayoutTransaction(this))
			{
				Controls.Add(_elementNameEditor);
			}
		}

		/// <summary>
		/// Help context identifier for this page.
		/// </summary>
		public override Guid UserContext
		{
			get
			{
				return SmartPanelHelpConstants.BandedListSPDataOutputContext;
			}
		}
	}
}

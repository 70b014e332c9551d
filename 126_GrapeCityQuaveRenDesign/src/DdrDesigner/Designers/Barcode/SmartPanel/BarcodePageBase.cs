/*
 * Base for barcode smart-panel pages that exposes the designer typed as BarcodeDesigner.
 */
namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Barcode.SmartPanel
{
	internal class BarcodePageBase : ReportItemPageBase
	{
		protected BarcodePageBase(BarcodeDesigner designer, string panelName) : this(designer, true, panelName)
		{}

		protected BarcodePageBase(BarcodeDesigner designer, bool useStackLayoutManager, string panelName)
			: base(designer, useStackLayoutManager, panelName)
		{}

		/// <summary>
		/// The as cast yields null when the base designer is not a BarcodeDesigner.
		/// </summary>
		protected new BarcodeDesigner Designer => base.Designer as BarcodeDesigner;
	}
}

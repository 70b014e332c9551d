/*
 * Base for the barcode smart panel pages. It passes true for useStackLayoutManager unless told
 * otherwise and exposes Designer typed as BarcodeDesigner.
 */
using GrapeCity.QuaveRen.Design.Controls;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Barcode.SmartPanel
{
	internal class BarcodePageBase : ReportItemPageBase
	{
		protected BarcodePageBase(BarcodeDesigner designer, string panelName)
			: this(designer, true, panelName)
		{
		}

		protected BarcodePageBase(BarcodeDesigner designer, bool useStackLayoutManager, string panelName)
			: base(designer, useStackLayoutManager, panelName)
		{
		}

		/// <summary>
		/// The as cast yields null instead of throwing if the base designer is not a
		/// BarcodeDesigner.
		/// </summary>
		protected new BarcodeDesigner Designer => base.Designer as BarcodeDesigner;
	}
}

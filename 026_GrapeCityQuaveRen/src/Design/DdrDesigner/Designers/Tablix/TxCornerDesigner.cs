/*
 * Wraps a tablix corner and exposes its corner rows as a TxCornerRowCollection sited on the corner
 * under the name CornerRows. The collection is registered as a hidden property. A null corner
 * throws ArgumentException.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Tablix
{
	internal sealed class TxCornerDesigner : ItemDesignerBase, IItemDesigner<TablixCorner>
	{
		public TxCornerDesigner(TablixCorner corner)
		{
			if (corner == null)
			{
				throw new ArgumentException("corner");
			}
			Component = corner;

			IList<TablixCornerRow> cornerRows;
			if (Component == null)
				cornerRows = new TablixCornerRow[0];
			else
				cornerRows = Component.TablixCornerRows;

			// The lambda reads this designer's Site each time it is called, so the row collection
			// sees a site assigned after construction.
			CornerRows = new TxCornerRowCollection(cornerRows, new ItemSite(() => Site, corner, "CornerRows"));
			this.AddProperty(this, x => x.CornerRows, BrowsableAttribute.No);
		}

		public override bool SkipComponentChanged
		{
			get { return true; }
		}

		[Browsable(false)]
		public TablixCorner Component { get; private set; }

		public TxCornerRowCollection CornerRows { get; private set; }
	}
}

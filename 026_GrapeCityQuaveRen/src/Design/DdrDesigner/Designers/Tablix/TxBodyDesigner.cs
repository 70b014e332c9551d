/*
 * Builds the designer view of a tablix body. The model's column and row lists become
 * TxBodyColumnCollection and TxBodyRowCollection. Each collection gets an ItemSite tied to the
 * body and named BodyColumns or BodyRows, and both are registered as hidden properties.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;

using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Tablix;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Tablix
{
	internal sealed class TxBodyDesigner : ItemDesignerBase, IItemDesigner<TablixBody>
	{
		public TxBodyDesigner(TablixBody tablixBody)
		{
			if (tablixBody == null)
			{
				throw new ArgumentException("tablixBody");
			}
			Component = tablixBody;

			// The lambda reads this designer's Site each time it is called, so a site assigned
			// after construction is still seen by the collections.
			BodyColumns = new TxBodyColumnCollection(tablixBody.TablixColumns, new ItemSite(() => Site, tablixBody, "BodyColumns"));
			BodyRows = new TxBodyRowCollection(tablixBody.TablixRows, new ItemSite(() => Site, tablixBody, "BodyRows"));
			this.AddProperty(this, x => x.BodyColumns, BrowsableAttribute.No);
			this.AddProperty(this, x => x.BodyRows, BrowsableAttribute.No);
		}

		public override bool SkipComponentChanged
		{
			get { return true; }
		}

		[Browsable(false)]
		public TablixBody Component { get; private set; }

		public TxBodyColumnCollection BodyColumns { get; private set; }

		public TxBodyRowCollection BodyRows { get; private set; }
	}
}

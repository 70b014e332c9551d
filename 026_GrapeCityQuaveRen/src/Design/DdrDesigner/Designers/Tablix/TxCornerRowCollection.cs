/*
 * Wraps a corner's list of TablixCornerRow model items as a design collection of
 * TxCornerRowDesigner entries bound to the given site; a null list throws ArgumentNullException.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Tablix
{
	internal sealed class TxCornerRowCollection : DesignCollection<TablixCornerRow, TxCornerRowDesigner>
	{
		public TxCornerRowCollection(IList<TablixCornerRow> members, ISite site)
		{
			if (members == null)
			{
				throw new ArgumentNullException("members");
			}
			Site = site;
			Initialize(members);
		}

		public override bool SkipComponentChanged
		{
			get { return true; }
		}
	}
}

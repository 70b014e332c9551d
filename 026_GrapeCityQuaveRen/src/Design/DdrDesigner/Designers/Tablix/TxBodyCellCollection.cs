/*
 * Wraps a row's list of TablixCell model items as a design collection of TxBodyCellDesigner
 * entries bound to the given site; a null list throws ArgumentNullException.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Tablix
{
	internal sealed class TxBodyCellCollection : DesignCollection<TablixCell, TxBodyCellDesigner>
	{
		public TxBodyCellCollection(IList<TablixCell> members, ISite site)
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

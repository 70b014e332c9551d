/*
 * Wraps a body's list of TablixRow model items as a design collection of TxBodyRowDesigner entries
 * bound to the given site; a null list throws ArgumentNullException.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Tablix
{
	internal sealed class TxBodyRowCollection : DesignCollection<TablixRow, TxBodyRowDesigner>
	{
		public TxBodyRowCollection(IList<TablixRow> members, ISite site)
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

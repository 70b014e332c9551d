/*
 * Keeps one member designer per tablix member in the supplied list. Every designer is built
 * through CreateDesigner with the row flag fixed at construction.
 */
using System.Collections.Generic;
using System.ComponentModel;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Tablix
{
	internal sealed class TxMemberCollection : DesignCollection<TablixMember, TxMemberDesigner>
	{
		private readonly bool _isRow;

		public TxMemberCollection(IList<TablixMember> members, ISite site, bool isRow)
		{
			// Assigned before Initialize so the flag is already set if Initialize creates
			// designers.
			_isRow = isRow;
			if (members == null)
				throw new System.ArgumentNullException("members");

			Site = site;
			Initialize(members);
		}

		public override bool SkipComponentChanged { get { return true; } }

		public override TxMemberDesigner CreateDesigner(TablixMember item)
		{
			// All designers in this collection receive the same row flag.
			return new TxMemberDesigner(item, _isRow);
		}
	}
}

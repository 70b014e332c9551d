/*
 * Wraps one tablix hierarchy, row or column, and exposes its members as a hidden
 * TxMemberCollection that knows which axis it serves.
 */
using System;
using System.Linq.Expressions;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Tablix
{
	// ReSharper disable once InconsistentNaming
	internal sealed class TxHierarchyDesigner : ItemDesignerBase, IItemDesigner<TablixHierarchy>
	{
		public TxHierarchyDesigner(TablixHierarchy tablixHierarchy, bool isRow)
		{
			if (tablixHierarchy == null)
				throw new ArgumentNullException("tablixHierarchy");
			Component = tablixHierarchy;
			// The site is passed as a lambda, so it is read when used. A Site assigned after
			// construction is still seen.
			Members = new TxMemberCollection(tablixHierarchy.TablixMembers, new ItemSite(() => Site, tablixHierarchy, "Members"), isRow);
			AddProperty(this, x => x.Members, System.ComponentModel.BrowsableAttribute.No);
		}

		public override bool SkipComponentChanged => true;

		public TablixHierarchy Component { get; private set; }

		public TxMemberCollection Members { get; private set; }
	}
}

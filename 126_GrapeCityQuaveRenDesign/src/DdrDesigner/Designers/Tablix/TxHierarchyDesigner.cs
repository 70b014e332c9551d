/*
 * Wraps a tablix hierarchy in a designer and exposes its member list as a collection of member
 * designers, each given the row flag passed in. That collection reaches this designer's site
 * through a lambda rather than a stored value.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Tablix
{
	internal sealed class TxHierarchyDesigner : ItemDesignerBase, IItemDesigner<TablixHierarchy>
	{
		public TxHierarchyDesigner(TablixHierarchy tablixHierarchy, bool isRow)
		{
			if (tablixHierarchy == null)
				throw new ArgumentNullException("tablixHierarchy");

			Component = tablixHierarchy;
			// The lambda defers reading Site until ItemSite invokes it, instead of capturing its
			// value during construction.
			ItemSite membersSite = new ItemSite(() => Site, tablixHierarchy, "Members");
			Members = new TxMemberCollection(tablixHierarchy.TablixMembers, membersSite, isRow);
			// Members is registered as a property but marked not browsable.
			AddProperty(this, x => x.Members, BrowsableAttribute.No);
		}
		public override bool SkipComponentChanged => true;

		public TablixHierarchy Component { get; private set; }
		public TxMemberCollection Members { get; private set; }
	}
}

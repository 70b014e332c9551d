/*
 * Mirrors a model sort collection as a list of DesignSortBy wrappers, one per entry in the
 * original order, each owned by this collection. The Commit overrides push design-side changes
 * back to the model collection. They either rebuild it entirely or insert, remove or replace a
 * single entry. The explicit conversion returns the wrapped model collection itself.
 */
using System.Collections.Generic;
using Expressions = GrapeCity.Enterprise.Data.Expressions;
using PageReportModel = GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design
{
	internal sealed class DesignSortByCollection : CompositeDesignCollectionBase
	{
		public DesignSortByCollection(PageReportModel.SortByCollection wrappedCollection, string name, object owner)
			: base(wrappedCollection, name, owner)
		{
			this.wrappedCollection = wrappedCollection;
			foreach (PageReportModel.SortBy sortBy in wrappedCollection)
			{
				InnerList.Add(new DesignSortBy(this, sortBy));
			}
		}

		public DesignSortBy this[int index]
		{
			get { return List[index] as DesignSortBy; }
		}

		#region Collection access members
		public int Add(PageReportModel.SortBy sortBy)
		{
			return Add(new DesignSortBy(this, sortBy));
		}
		public int Add(DesignSortBy designSortBy)
		{
			return List.Add(designSortBy);
		}
		#endregion

		#region implementation of CompositeDesignCollection base class

		/// <summary>
		/// Clears the model list and refills it from the wrappers so both lists end up in the same
		/// order.
		/// </summary>
		protected override void CommitAll()
		{
			this.wrappedCollection.Clear();
			foreach (DesignSortBy sortBy in this)
			{
				this.wrappedCollection.Add((PageReportModel.SortBy)sortBy);
			}
		}

		protected override void CommitInsert(int index)
		{
			this.wrappedCollection.Insert(index, (PageReportModel.SortBy)this[index]);
		}

		protected override void CommitRemove(object value)
		{
			this.wrappedCollection.Remove((PageReportModel.SortBy)value);
		}

		/// <summary>
		/// An index past the model list is ignored, for example with Count 3 and index 3 nothing
		/// changes.
		/// </summary>
		protected override void CommitSet(int index)
		{
			if (this.wrappedCollection.Count <= index)
				return;
			this.wrappedCollection[index] = (PageReportModel.SortBy)this[index];
		}
		#endregion

		/// <summary>
		/// Hands back the same model collection passed to the constructor, not a copy.
		/// </summary>
		public static explicit operator PageReportModel.SortByCollection(DesignSortByCollection designSortCollection)
		{
			return designSortCollection.wrappedCollection;
		}
		private PageReportModel.SortByCollection wrappedCollection;
	}
}

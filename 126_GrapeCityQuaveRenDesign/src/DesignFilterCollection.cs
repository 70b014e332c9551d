/*
 * Presents a list of model filters as a list of DesignFilter wrappers and keeps both lists in
 * step. The constructor wraps each existing model filter in order, with this collection as owner,
 * and fills InnerList directly. Later changes go through List. The Commit overrides then copy them
 * back: one rebuilds the whole model list, and the others insert, remove or replace a single entry
 * by index or value.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Expressions = GrapeCity.Enterprise.Data.Expressions;
using PageReportModel = GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design
{
	internal sealed class DesignFilterCollection : CompositeDesignCollectionBase, IDisposable
	{
		public DesignFilterCollection(IList<PageReportModel.Filter> wrappedCollection, string name, object owner)
			: base(wrappedCollection, name, owner)
		{
			this.wrappedCollection = wrappedCollection;
			foreach (PageReportModel.Filter filter in wrappedCollection)
			{
				// Each wrapper gets this collection as owner, so its commits report here.
				InnerList.Add(new DesignFilter(this, filter));
			}
		}

		public DesignFilter this[int index]
		{
			get { return List[index] as DesignFilter; }
		}

		#region Collection Access
		public int Add(PageReportModel.Filter filter)
		{
			return Add(new DesignFilter(this, filter));
		}
		public int Add(DesignFilter designFilter)
		{
			return List.Add(designFilter);
		}
		#endregion

		#region implementation of CompositeDesignCollection base class

		/// <summary>
		/// Clears and re-adds in the wrapper order, so afterwards the model list matches the design
		/// list one for one.
		/// </summary>
		protected override void CommitAll()
		{
			this.wrappedCollection.Clear();
			foreach (DesignFilter item in this)
			{
				this.wrappedCollection.Add((PageReportModel.Filter)item);
			}
		}

		protected override void CommitInsert(int index)
		{
			this.wrappedCollection.Insert(index, (PageReportModel.Filter)this[index]);
		}

		protected override void CommitRemove(object value)
		{
			this.wrappedCollection.Remove((PageReportModel.Filter)value);
		}

		protected override void CommitSet(int index)
		{
			// Skips indexes the model list does not have, for example with Count 2 and index 2
			// nothing is assigned.
			if (this.wrappedCollection.Count <= index)
			{
				return;
			}
			this.wrappedCollection[index] = (PageReportModel.Filter)this[index];
		}
		#endregion

		#region Implementation of IDisposable

		/// <summary>
		/// Disposes every wrapper so each one drops its FilterValues subscriptions; repeated calls
		/// return early.
		/// </summary>
		public void Dispose()
		{
			if (this.isDisposed)
			{
				return;
			}
			foreach (DesignFilter designFilter in this)
			{
				designFilter.Dispose();
			}
			this.isDisposed = true;
		}

		#endregion

		private readonly IList<PageReportModel.Filter> wrappedCollection;
		private bool isDisposed;
	}
}

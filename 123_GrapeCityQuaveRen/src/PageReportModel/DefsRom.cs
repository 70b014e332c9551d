using System;
using System.ComponentModel;
using System.Collections;
using System.Collections.Generic;

namespace GrapeCity.QuaveRen.PageReportModel
{
	#region Component
	/// <summary>
	/// ReportsComponent child classes.
	/// </summary>
	[Serializable]
	public abstract class ReportComponent : Component, IReportComponent
	{
		#region Members
		IReportComponentContainer _parent;
		#endregion

		#region Realational Interface Properties

		/// <summary>
		/// Containing <see cref="IReportComponentContainer"/>.
		/// </summary>
		public virtual IReportComponentContainer Parent 
		{
			get { return _parent; }
			set { _parent = value; }
		}
		#endregion
	}
	#endregion

	#region Collections
	/// <summary>
	/// Strongly typed collection of ReportComponents which directly derive from
	/// ReportComponent
	/// </summary>
	public sealed class ReportComponentCollection:ICollection, IEnumerable<IReportComponent>
	{
	
		/// <summary>
		/// The caller's array is kept without copying, so changes made through it afterwards show
		/// up in this collection.
		/// </summary>
		private readonly IReportComponent[] _components;
		/// <summary>
		/// Define ReportComponentCollection class
		/// </summary>
		/// <param name="components"></param>
		public ReportComponentCollection(IReportComponent[] components)
		{
			if (components == null)
				throw new ArgumentNullException(nameof(components));
			_components = components;
		}
		/// <summary>
		/// Indicates if the Collection is Synchronized
		/// </summary>
		public bool IsSynchronized
		{
			get { return _components.IsSynchronized; }
		}

		/// <summary>
		/// Tells the collection of tandard components count
		/// </summary>
		public int Count
		{
			get { return _components.Length; }
		}

		/// <summary>
		/// Copy the collection to an array to the specified index
		/// </summary>
		/// <param name="array">Target array to which to copy the collection</param>
		/// <param name="index">Where to </param>
		public void CopyTo(Array array, int index)
		{
			if (array == null)
				throw new ArgumentNullException(nameof(array));
			_components.CopyTo(array, index);
		}

		/// <summary>
		/// Collection synchncronization root
		/// </summary>
		public object SyncRoot
		{
			get { return _components.SyncRoot; }
		}

		IEnumerator<IReportComponent> IEnumerable<IReportComponent>.GetEnumerator()
		{
			// The array is cast so the generic enumerator comes from the array itself, with no
			// wrapper.
			return ((IEnumerable<IReportComponent>)_components).GetEnumerator();
		}

		/// <summary>
		/// Enumerator
		/// </summary>
		/// <returns></returns>
		IEnumerator IEnumerable.GetEnumerator()
		{
			return this._components.GetEnumerator();
		}
	}
	#endregion

	/// <summary>
	/// ReportsComponentContainer child classes. 
	/// </summary>
	public abstract class ReportComponentContainer : ReportComponent, IReportComponentContainer, IRdlContainer
	{
		#region RDL Properties
		#endregion


		internal ReportComponentContainer()
		{
			// The handler is attached in the constructor, so every item added later is given this
			// container as its parent.
			reportItems = new ReportItemCollection();
			reportItems.ItemAdded += 
				new ReportItemCollectionEventHandler(reportItems_ItemAdded);
		}

		private bool sorted;
		private void reportItems_ItemAdded(object sender, ReportItemCollectionEventArgs e)
		{
			// Any add marks the items as unsorted, so the next SortReportItems call sorts again.
			sorted = false;
			e.Value.Parent=this;
		}
		ReportItemCollection reportItems;
		/// <summary>
		/// (ReportItemCollection) Collection of report item lists.
		/// </summary>
		public ReportItemCollection ReportItems
		{
			get
			{			
				return reportItems;
			}
		}
		/// <summary>
		/// Sort the ReportItems in the collection
		/// </summary>
		public void SortReportItems()
		{
			// The collection is passed by ref, so the sort may replace it with a new instance. The
			// same handler is passed so that the replacement also keeps parenting items and
			// clearing the flag.
			RomUtils.SortReportItems(new ReportItemCollectionEventHandler(reportItems_ItemAdded), ref reportItems, ref sorted);
		}

		/// <summary>
		/// Returns a list of object components (<see cref="IReportComponent"/>) in a ReportExpression.
		/// </summary>
		public virtual ReportComponentCollection Components
		{
			get
			{
				// A snapshot is taken on each read, so items added afterwards do not appear in a
				// collection that was returned earlier.
				IReportComponent[] _IReportComponent=ReportItems.ToArray();
				return new ReportComponentCollection(_IReportComponent);
			}
		}

		#region Methods
		/// <summary>
		/// This explicit implementation calls the overridden Dispose(bool), which does nothing.
		/// Disposing a container therefore only suppresses finalization.
		/// </summary>
		void IDisposable.Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected override void Dispose(bool disposing)
		{
		}

		#endregion

	}
}

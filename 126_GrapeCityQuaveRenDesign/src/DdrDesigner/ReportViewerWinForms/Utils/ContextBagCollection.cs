using System.Collections;
using System.Collections.Generic;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.Utils;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.Utils
{
	/// <summary>
	/// Class that contains the Collection of the ContextBags available for query columns 
	/// </summary>
	public sealed class ContextBagCollection : ReadOnlyCollectionBase
	{
		/// <summary>
		/// Constructor
		/// </summary>
		public ContextBagCollection()
		{
		}

		/// <summary>
		/// Default indexer for Collection
		/// </summary>
		/// <param name="index"></param>
		/// <returns></returns>
		public ICoreContextBag this[int index]
		{
			get
			{
				// An out-of-range index throws. An element that does not implement ICoreContextBag
				// reads as null.
				return this.InnerList[index] as ICoreContextBag;
			}
		}

		/// <summary>
		/// Indicates whether instance is contained within collection or not
		/// </summary>
		/// <param name="bag"></param>
		/// <returns></returns>
		public bool Contains(ICoreContextBag bag)
		{
			// Equality is decided by the bag's Equals implementation.
			return this.InnerList.Contains(bag);
		}
		/// <summary>
		/// Gets Index of specified contextbag
		/// </summary>
		/// <param name="bag"></param>
		/// <returns></returns>
		public int IndexOf(ICoreContextBag bag)
		{
			return this.InnerList.IndexOf(bag);
		}
		/// <summary>
		/// Adds ContextBag to the collection
		/// </summary>
		/// <param name="bag"></param>
		/// <returns></returns>
		public int Add(ICoreContextBag bag)
		{
			// Duplicates and null are not rejected.
			return this.InnerList.Add(bag);
		}
		/// <summary>
		/// Insert Contextbag into collection at specified position
		/// </summary>
		/// <param name="index"></param>
		/// <param name="bag"></param>
		public void Insert(int index, ICoreContextBag bag)
		{
			this.InnerList.Insert(index, bag);
		}
		/// <summary>
		/// Remove Context Bag from collection
		/// </summary>
		/// <param name="bag"></param>
		public void Remove(ICoreContextBag bag)
		{
			// Removing an absent bag is a no-op.
			this.InnerList.Remove(bag);
		}
	}
}

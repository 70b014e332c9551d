/*
 * Presents a report's embedded images to data binding as a list of DesignEmbeddedImage wrappers,
 * and keeps the report's own EmbeddedImageCollection in step with it. The constructor wraps each
 * existing image. An image is marked read-only when the master content service says a master owns
 * it. The Add, AddNew, Remove, Clear and move methods change both lists so that they stay in the
 * same order. Each change to the report collection runs inside a ComponentUpdate scope built from
 * the report and the property descriptor. Changes are announced through ListChanged. Sorting,
 * searching and indexing throw NotSupportedException.
 */
using System;
using System.Collections;
using System.ComponentModel;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools.ComponentUpdate;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
	internal sealed class DesignEmbeddedImageCollection : CollectionBase, IBindingList
	{
		/// <summary>
		/// The report collection this list mirrors. OnRemove deletes from it by the wrapper's
		/// index, so it must hold the same images in the same order as InnerList.
		/// </summary>
		public EmbeddedImageCollection _realCollection;
		private readonly Report _report;
		/// <summary>
		/// Passed with the report to every ComponentUpdate scope that changes the report
		/// collection.
		/// </summary>
		private readonly PropertyDescriptor _descriptor;

		public static string MappingName => "DesignEmbeddedImageCollection";

		public Report Report => _report;

		internal PropertyDescriptor PropertyDescriptor => _descriptor;

		public DesignEmbeddedImageCollection(Report report, PropertyDescriptor descriptor, EmbeddedImageCollection embeddedImages, IMasterContentService masterContentService)
		{
			if (report == null)
				throw new ArgumentNullException(nameof(report));
			if (descriptor == null)
				throw new ArgumentNullException(nameof(descriptor));
			if (masterContentService == null)
				throw new ArgumentNullException(nameof(masterContentService));

			_descriptor = descriptor;
			_report = report;
			_realCollection = embeddedImages;
			if (embeddedImages != null)
			{
				foreach (EmbeddedImage embeddedImage in embeddedImages)
				{
					// An image is locked only when the master owns it and this report is not
					// itself the master.
					var isReadOnly = masterContentService.GetOwner(embeddedImage) == ItemOwners.Master && !masterContentService.IsMaster;
					// InnerList.Add bypasses the insert hooks, so wrapping existing images neither
					// re-adds them to the report collection nor raises ListChanged.
					InnerList.Add(CreateDesignWrapper(embeddedImage, isReadOnly));
				}
			}
		}

		/// <summary>
		/// Clears the report collection and re-adds every wrapper in list order inside one
		/// ComponentUpdate scope, so after a move the report order matches the wrapper order.
		/// </summary>
		private void UpdateRealCollection()
		{
			using (new ComponentUpdate(_report, _descriptor))
			{
				_realCollection.Clear();
				for (int i = 0; i < List.Count; i++)
				{
					_realCollection.Add((EmbeddedImage)this[i]);
				}
			}
		}

		private DesignEmbeddedImage CreateDesignWrapper(EmbeddedImage realObject, bool isReadonly)
		{
			return new DesignEmbeddedImage(this, realObject, isReadonly);
		}

		/// <summary>
		/// The report collection is appended first. List.Add then appends the wrapper and raises
		/// ItemAdded through OnInsertComplete, and both appends keep the indexes aligned.
		/// </summary>
		public int Add(DesignEmbeddedImage embeddedImage)
		{
			using (new ComponentUpdate(_report, _descriptor))
			{
				_realCollection.Add((EmbeddedImage)embeddedImage);
			}
			return List.Add(embeddedImage);
		}

		public void Remove(DesignEmbeddedImage embeddedImage)
		{
			// List.Remove finds the wrapper's index and passes it to OnRemove, which removes the
			// report image at that same index. OnRemoveComplete then raises ItemDeleted.
			List.Remove(embeddedImage);
		}

		public void MoveUp(int index)
		{
			// Valid values run from 1 to Count - 1. With three items, MoveUp(2) moves the item to
			// index 1 and reports ItemMoved with new index 1 and old index 2.
			if (index <= 0 || index >= Count)
			{
				throw new ArgumentOutOfRangeException(nameof(index));
			}
			var found = InnerList[index];
			if (found == null)
			{
				return;
			}
			// InnerList.RemoveAt and InnerList.Insert skip the remove and insert hooks, so
			// UpdateRealCollection rebuilds the report's list in the new order.
			InnerList.RemoveAt(index);
			InnerList.Insert(index - 1, found);
			UpdateRealCollection();
			if (ListChanged != null)
			{
				ListChanged(this, new ListChangedEventArgs(ListChangedType.ItemMoved, index - 1, index));
			}
		}

		public void MoveDown(int index)
		{
			// The last item cannot move down, so index runs from 0 to Count - 2. With three items,
			// MoveDown(0) moves the item to index 1 and reports new index 1, old index 0.
			if (index < 0 || index >= Count - 1)
			{
				throw new ArgumentOutOfRangeException(nameof(index));
			}
			var found = InnerList[index];
			if (found == null)
			{
				return;
			}
			InnerList.RemoveAt(index);
			InnerList.Insert(index + 1, found);
			UpdateRealCollection();
			if (ListChanged != null)
			{
				ListChanged(this, new ListChangedEventArgs(ListChangedType.ItemMoved, index + 1, index));
			}
		}

		public DesignEmbeddedImage this[int index]
		{
			// The as cast yields null, rather than throwing, for an entry that is not a
			// DesignEmbeddedImage.
			get => List[index] as DesignEmbeddedImage;
		}

		/// <summary>
		/// Runs before CollectionBase empties InnerList, so the report collection is emptied in the
		/// same call.
		/// </summary>
		protected override void OnClear()
		{
			using (new ComponentUpdate(_report, _descriptor))
			{
				_realCollection.Clear();
			}
			base.OnClear();
		}

		protected override void OnRemove(int index, object value)
		{
			using (new ComponentUpdate(_report, _descriptor))
			{
				_realCollection.RemoveAt(index);
			}
			base.OnRemove(index, value);
		}

		/// <summary>
		/// Reports an edit to one wrapper as ItemChanged at its current position. A wrapper not in
		/// this list is ignored.
		/// </summary>
		internal void NotifyListItemChanged(DesignEmbeddedImage embeddedImage)
		{
			var index = InnerList.IndexOf(embeddedImage);
			if (index < 0)
			{
				return;
			}
			OnListChanged(ListChangedType.ItemChanged, index, oldIndex: -1);
		}

		private void OnListChanged(ListChangedType listChangedType, int newIndex, int oldIndex)
		{
			if (ListChanged != null)
			{
				ListChanged(this, new ListChangedEventArgs(listChangedType, newIndex, oldIndex));
			}
		}

		/// <summary>
		/// The sort, search and index members are unsupported: their flags return false and these
		/// methods throw NotSupportedException.
		/// </summary>
		void IBindingList.AddIndex(PropertyDescriptor property)
		{
			throw new NotSupportedException();
		}

		bool IBindingList.AllowNew => true;

		void IBindingList.ApplySort(PropertyDescriptor property, ListSortDirection direction)
		{
			throw new NotSupportedException();
		}

		PropertyDescriptor IBindingList.SortProperty
		{
			get { throw new NotSupportedException(); }
		}

		int IBindingList.Find(PropertyDescriptor property, object key)
		{
			throw new NotSupportedException();
		}

		bool IBindingList.SupportsSorting => false;

		bool IBindingList.IsSorted => false;

		bool IBindingList.AllowRemove => true;

		bool IBindingList.SupportsSearching => false;

		ListSortDirection IBindingList.SortDirection
		{
			get { throw new NotSupportedException(); }
		}

		public event ListChangedEventHandler ListChanged;

		bool IBindingList.SupportsChangeNotification => true;

		void IBindingList.RemoveSort()
		{
			throw new NotSupportedException();
		}

		object IBindingList.AddNew()
		{
			return AddNew();
		}

		/// <summary>
		/// Builds a wrapper from this list alone, adds its image to the report collection, then
		/// appends it, which raises ItemAdded.
		/// </summary>
		public DesignEmbeddedImage AddNew()
		{
			var embeddedImage = new DesignEmbeddedImage(this);
			using (new ComponentUpdate(_report, _descriptor))
			{
				_realCollection.Add((EmbeddedImage)embeddedImage);
			}
			List.Add(embeddedImage);
			return embeddedImage;
		}

		bool IBindingList.AllowEdit => true;

		void IBindingList.RemoveIndex(PropertyDescriptor property)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Replacing an entry through the IList indexer is reported as ItemChanged at that index.
		/// </summary>
		protected override void OnSetComplete(int index, object oldValue, object newValue)
		{
			base.OnSetComplete(index, oldValue, newValue);
			OnListChanged(ListChangedType.ItemChanged, index, oldIndex: -1);
		}

		protected override void OnInsertComplete(int index, object value)
		{
			base.OnInsertComplete(index, value);
			OnListChanged(ListChangedType.ItemAdded, index, oldIndex: -1);
		}

		protected override void OnRemoveComplete(int index, object value)
		{
			base.OnRemoveComplete(index, value);
			OnListChanged(ListChangedType.ItemDeleted, index, oldIndex: -1);
		}
	}
}

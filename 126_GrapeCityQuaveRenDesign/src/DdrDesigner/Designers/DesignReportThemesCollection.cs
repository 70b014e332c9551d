using System;
using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools.ComponentUpdate;
using GrapeCity.QuaveRen.Design.DdrDesigner.ComponentModel;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.Themes;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
	/// <summary>
	/// Represents the report themes collection.
	/// </summary>
	internal sealed class DesignReportThemesCollection : CollectionBase, IBindingList
	{
		#region Fields (3)

		/// <summary>
		/// Represents the real collection.
		/// </summary>
		private readonly StringCollection _realCollection;
		
		/// <summary>
		/// Represents the report.
		/// </summary>
		private readonly Report _report;

		/// <summary>
		/// Represents the reference to the property that uses the collection.
		/// </summary>
		private readonly PropertyDescriptor _descriptor;

		#endregion Fields

		#region Properties (2)

		/// <summary>
		/// Gets the report.
		/// </summary>
		public Report Report
		{
			get { return _report; }
		}

		/// <summary>
		/// Gets the property descriptor.
		/// </summary>
		internal PropertyDescriptor PropertyDescriptor
		{
			get { return _descriptor; }
		}

		#endregion Properties

		#region Constructors (1)

		/// <summary>
		/// Initializes a new instance of the <see cref="DesignReportThemesCollection" /> class.
		/// </summary>
		/// <param name="report">The report.</param>
		/// <param name="descriptor">The descriptor of property that uses the collection.</param>
		/// <param name="reportThemes">Real collection.</param>
		public DesignReportThemesCollection(Report report, PropertyDescriptor descriptor, StringCollection reportThemes)
		{
			if (report == null)
			{
				throw new ArgumentNullException("report");
			}

			if (descriptor == null)
			{
				throw new ArgumentNullException("descriptor");
			}

			_descriptor = descriptor;
			_report = report;
			_realCollection = reportThemes;

			// A null list leaves this collection empty. These adds raise ItemAdded before any
			// handler can subscribe.
			if (reportThemes != null)
			{
				foreach (string theme in reportThemes)
				{
					base.List.Add(theme);
				}
			}
		}
		#endregion Constructors

		#region Methods (19)

		/// <summary>
		/// Updates the values in real collection.
		/// </summary>
		private void UpdateRealCollection()
		{
			// Rebuilds the whole real collection from this list inside one update, so after a move
			// both hold the same order.
			using (new ComponentUpdate(_report, _descriptor))
			{
				_realCollection.Clear();
				for (int index = 0; index < base.List.Count; index++)
				{
					_realCollection.Add(this[index]);
				}
			}
		}

		/// <summary>
		/// Adds the specified theme with the underlying collection.
		/// </summary>
		/// <param name="theme">The theme.</param>
		public new void Add(string theme)
		{
			// Without a site no theme service is found, and only the name is recorded.
			var themeService = _report.Site != null ? 
				(ITheme)_report.Site.GetService(typeof(ITheme)) :
				null;
			// The real collection changes before base.List, so it already holds the theme when
			// OnInsertComplete raises ItemAdded.
			using (new ComponentUpdate(_report, _descriptor)) 
			{
				themeService?.CreateTheme(theme);
				_realCollection.Add(theme);
				base.List.Add(theme);
			}
		}
		
		/// <summary>
		/// Adds the specified themes with the underlying collection.
		/// </summary>
		/// <param name="themes">The themes.</param>
		public void AddRange(System.Collections.Generic.IEnumerable<string> themes)
		{
			var themeService = _report.Site != null ? 
				(ITheme)_report.Site.GetService(typeof(ITheme)) :
				null;
			using (new ComponentUpdate(_report, _descriptor))
			{
				// All themes share one update scope.
				foreach (var theme in themes)
				{
					themeService?.CreateTheme(theme);
					_realCollection.Add(theme);
					base.List.Add(theme);
				}
			}
		}

		/// <summary>
		/// Inserts the specified theme at the specified index in the associated collection.
		/// </summary>
		/// <param name="index">The index.</param>
		/// <param name="value">The theme.</param>
		public void Insert(int index, string value)
		{
			var themeService = _report.Site != null ? 
				(ITheme)_report.Site.GetService(typeof(ITheme)) :
				null;
			using (new ComponentUpdate(_report, _descriptor))
			{
				themeService?.CreateTheme(value);
				_realCollection.Insert(index, value);
				base.List.Insert(index, value);
			}
		}

		/// <summary>
		/// Replaces the specified theme at the specified index in the associated collection.
		/// </summary>
		/// <param name="index">The index.</param>
		/// <param name="value">The theme.</param>
		public void Replace(int index, string value)
		{
			var themeService = _report.Site != null ? 
				(ITheme)_report.Site.GetService(typeof(ITheme)) :
				null;
			using (new ComponentUpdate(_report, _descriptor))
			{
				themeService?.CreateTheme(value);
				// Setting base.List raises ItemChanged through OnSetComplete.
				_realCollection[index] = value;
				base.List[index] = value;
			}
		}

		/// <summary>
		/// Returns whether the specified theme is contained in the underlying collection.
		/// </summary>
		/// <param name="theme">The theme.</param>
		/// <returns>
		/// Whether the specified theme is contained in the underlying collection.
		/// </returns>
		public bool Contains(string theme)
		{
			// Checks the real collection, which this list mirrors.
			return _realCollection.Contains(theme);
		}

		/// <summary>
		/// Removes the specified theme from the underlying collection.
		/// </summary>
		/// <param name="theme">The theme.</param>
		public void Remove(string theme)
		{
			// Removal goes through base.List, so OnRemove drops the same index from the real
			// collection. This relies on both lists holding the themes in the same order.
			base.List.Remove(theme);
		}

		/// <summary>
		/// Moves item in the collection up a level.
		/// </summary>
		/// <param name="index">Item position index.</param>
		public void MoveUp(int index)
		{
			// Index 0 is already at the top, so it cannot move up.
			if (index <= 0)
			{
				throw new System.ArgumentOutOfRangeException("index");
			}
			if (index >= base.Count)
			{
				throw new System.ArgumentOutOfRangeException("index");
			}			
			object listItem = base.InnerList[index];
			// A null entry is left where it is and nothing changes.
			if (listItem == null)
				return;
			// The removal and reinsert below use InnerList, which skips the hooks, so no
			// ItemDeleted or ItemAdded is raised and the real collection has to be rebuilt afterwards.
			base.InnerList.RemoveAt(index);
			base.InnerList.Insert(index - 1, listItem);
			UpdateRealCollection();	
			if (this.ListChanged != null)
			{
				// Reports the item as moved from index to index - 1. For example, index 2 ends at
				// 1.
				this.ListChanged(this, new System.ComponentModel.ListChangedEventArgs(System.ComponentModel.ListChangedType.ItemMoved, index - 1, index));
			}
		}

		/// <summary>
		/// Moves item in the collection down a level.
		/// </summary>
		/// <param name="index">Item position index.</param>
		public void MoveDown(int index)
		{
			if (index < 0)
			{
				throw new System.ArgumentOutOfRangeException("index");
			}
			// The last item has no slot below it. With 3 items, only indexes 0 and 1 are accepted.
			if (index >= base.Count - 1)
			{
				throw new System.ArgumentOutOfRangeException("index");
			}
			object listItem = base.InnerList[index];
			if (listItem == null)
				return;
			base.InnerList.RemoveAt(index);
			// Same order of steps as MoveUp: an unhooked removal and reinsert, then a
			// full rebuild of the real collection.
			base.InnerList.Insert(index + 1, listItem);
			UpdateRealCollection();
			if (this.ListChanged != null)
			{
				this.ListChanged(this, new System.ComponentModel.ListChangedEventArgs(System.ComponentModel.ListChangedType.ItemMoved, index + 1, index));
			}
		}

		/// <summary>
		/// Indexer.
		/// </summary>
		/// <value>Item at specified position.</value>
		public new string this[int index]
		{
			// Returns null for an entry that is not a string.
			get { return base.List[index] as string; }
		}

		/// <summary>
		/// Called when the collection is cleared.
		/// </summary>
		protected override void OnClear()
		{
			using (new ComponentUpdate(_report, _descriptor))
			{
				// The real collection is cleared inside the update before the base clears this
				// list.
				_realCollection.Clear();
			}
			base.OnClear();
		}

		/// <summary>
		/// Called when the item is removed.
		/// </summary>
		/// <param name="index">Item index.</param>
		/// <param name="value">Item value.</param>
		protected override void OnRemove(int index, object value)
		{
			using (new ComponentUpdate(_report, _descriptor))
			{
				// Runs before the base removal, while index still names the same item in both
				// lists.
				_realCollection.RemoveAt(index);
			}
			base.OnRemove(index, value);
		}
		/// <summary>
		/// Called when the list changes.
		/// </summary>
		/// <param name="listChangedType">Type of list change.</param>
		/// <param name="newIndex">New index.</param>
		/// <param name="oldIndex">Old index.</param>
		private void OnListChanged(ListChangedType listChangedType, int newIndex, int oldIndex)
		{
			if (this.ListChanged != null)
			{
				this.ListChanged(this, new ListChangedEventArgs(listChangedType, newIndex, oldIndex));
			}
		}

		void IBindingList.AddIndex(PropertyDescriptor property)
		{
		}

		bool IBindingList.AllowNew
		{
			get { return true; }
		}

		void IBindingList.ApplySort(PropertyDescriptor property, ListSortDirection direction)
		{
		}

		PropertyDescriptor IBindingList.SortProperty
		{
			get { return null; }
		}

		int IBindingList.Find(PropertyDescriptor property, object key)
		{
			return 0;
		}

		bool IBindingList.SupportsSorting
		{
			get { return false; }
		}

		bool IBindingList.IsSorted
		{
			get { return false; }
		}

		bool IBindingList.AllowRemove
		{
			get { return true; }
		}

		bool IBindingList.SupportsSearching
		{
			get { return false; }
		}

		ListSortDirection IBindingList.SortDirection
		{
			get { return ListSortDirection.Ascending; }
		}

		public event ListChangedEventHandler ListChanged;

		bool IBindingList.SupportsChangeNotification
		{
			get { return true; }
		}

		void IBindingList.RemoveSort()
		{
		}

		Object IBindingList.AddNew()
		{
			return AddNew();
		}

		public string AddNew()
		{
			// A new entry starts as an empty name, and no theme is created for it. Only the
			// real-collection change sits inside the update.
			string result = string.Empty;
			using (new ComponentUpdate(this.Report, PropertyDescriptor))
			{
				this._realCollection.Add(result);
			}
			base.List.Add(result);
			return result;
		}

		bool IBindingList.AllowEdit
		{
			get { return true; }
		}

		void IBindingList.RemoveIndex(PropertyDescriptor property)
		{
		}


		/// <summary>
		/// Called when the set operation on the collection has completed.
		/// </summary>
		/// <param name="index">The index.</param>
		/// <param name="oldValue">The old value.</param>
		/// <param name="newValue">The new value.</param>
		protected override void OnSetComplete(int index, object oldValue, object newValue)
		{
			base.OnSetComplete(index, oldValue, newValue);
			// Only moves report an old index, so -1 is passed here.
			OnListChanged(ListChangedType.ItemChanged, index, -1);
		}
		

		/// <summary>
		/// Called when the insert operation on the collection has completed.
		/// </summary>
		/// <param name="index">The index</param>
		/// <param name="value">The value being inserted.</param>
		protected override void OnInsertComplete(int index, object value)
		{
			base.OnInsertComplete(index, value);
			OnListChanged(ListChangedType.ItemAdded, index, -1);
		}


		/// <summary>
		/// Called when the remove operation has completed.
		/// </summary>
		/// <param name="index">The index.</param>
		/// <param name="value">the value removed.</param>
		protected override void OnRemoveComplete(int index, object value)
		{
			base.OnRemoveComplete(index, value);
			OnListChanged(ListChangedType.ItemDeleted, index, -1);
		}

		#endregion Methods
	}
}

using System;
using System.Collections.Generic;
using System.Text;
using System.Collections;
using Infragistics.Documents.Excel.Charts;


namespace Infragistics.Documents.Excel
{

	#region ComboChartGroupCollection Class


	/// <summary>
	/// Represents the strongly-typed collection of <see cref="ComboChartGroup"/> objects associated with an instance of <see cref="ComboChart"/>.
	/// </summary>
	/// <remarks>
	/// <p class="body">The <b>ComboChartGroupCollection</b> may be accessed through the <see cref="ComboChart.Groups"/> property 
	/// and contains <see cref="ComboChartGroup"/> objects uniquely keyed by the containing <see cref="ChartType"/>. Because 
	/// this is a combo chart, there can be multiple <see cref="ComboChartGroup"/> objects where the <see cref="ChartType"/>
	/// is the same between them, but the <see cref="ComboChartGroup.AxisGroup"/> is different. In other words, each <see cref="ComboChartGroup"/>
	/// in the collection will have a unique key comprised of the <see cref="ComboChartGroup.ChartType"/> and the <see cref="ComboChartGroup.AxisGroup"/>.
	/// </p>
	/// <p class="note"><b>Note:</b> When the target file format is xls, only
	/// <see cref="ComboChartGroup"/> objects with AxisGroup of <see cref="AxisGroup.Primary"/>
	/// can be used. </p>
	/// </remarks>
	/// <seealso cref="ComboChartGroup"/>
	/// <seealso cref="Chart.Groups"/>
	public class ComboChartGroupCollection : ChartObject, IEnumerable<ComboChartGroup>
	{
		#region Constants

		private const int AddID = 0;
		private const int RemoveID = 1;
		private const int NextID = 2;

		private static readonly ChangeInfo[] _ChangeInfos = CreateChangeInfos();

		#endregion // Constants

		#region Private Members

		Dictionary<string, ComboChartGroup> _table;

		#endregion // Private Members

		#region Constructor

		internal ComboChartGroupCollection (IChartObject owner)
			: base(owner)
		{
			_table = new Dictionary<string, ComboChartGroup>();
		}

		#endregion // Constructor

		#region Methods

		#region Public

		/// <summary>
		/// Removes all items in the collection.
		/// </summary>
		public void Clear ()
		{
			this.VerifyIsMutable();

			// Several removals are wrapped in one transaction only when more than one group
			// exists, so they undo as a single step. With zero or one group, undoState is null and
			// each Remove records its own undo entry.
			object undoState = 1 < this.Count ? this.OnTransactionalChangeBegin(ExcelChangeAction.ChartModify) : null;

			var keys = new List<ComboChartGroup>(_table.Values.Count);

			foreach (var key in _table.Values)
				keys.Add(key);

			// Removal goes through a snapshot of the values, because Remove changes _table and
			// enumerating the dictionary while it changes would throw. Entries are removed from
			// last to first.
			for (int i = keys.Count - 1; 0 <= i; i--)
			{
				var key = keys[i];
				if ( key != null)
					this.Remove(key);
			}

			this.OnTransactionalChangeEnd(undoState);
		} // Clear

		/// <summary>
		/// Returns an enumerator that iterates through a collection.
		/// </summary>
		public IEnumerator<ComboChartGroup> GetEnumerator ()
		{
			return _table.Values.GetEnumerator();
		}

		#region Remove

		/// <summary>
		/// Removes the specified <see cref="ComboChartGroup"/>.
		/// </summary>
		/// <param name="comboChartGroup">The <see cref="ComboChartGroup"/> to remove from the collection.</param>
		/// <exception cref="ArgumentNullException"><paramref name="comboChartGroup"/> is null.</exception>
		/// <exception cref="Exception"><paramref name="comboChartGroup"/> does not belong to this collection.</exception>
		public bool Remove (ComboChartGroup comboChartGroup)
		{
			if (null == comboChartGroup)
				throw new ArgumentNullException("comboChartGroup");

			string key = ComboChartGroup.BuildKey(comboChartGroup.ChartType, comboChartGroup.AxisGroup);
			ComboChartGroup test = null;
			// The key alone is not enough: a different instance with the same chart type and axis
			// group must not remove the stored group. So the stored value is also compared by
			// reference.
			if ( !_table.TryGetValue(key, out test) || !object.ReferenceEquals(comboChartGroup, test))
				throw new Exception(Utilities.GetString("LE_ComboChartGroupCollection_DoesNotExist"));

			this.RemoveInternal(comboChartGroup);
			return true;
		}

		#endregion // Remove

		#endregion // Public

		#region Internal

		/// <summary>
		/// Returns null for an unknown key instead of throwing.
		/// </summary>
		internal ComboChartGroup this[string key]
		{
			get
			{
				ComboChartGroup value = null;
				_table.TryGetValue(key, out value);
				return value;
			}
		}

		private void InternalInsert(ComboChartGroup group, string key, bool notify = true)
		{
			ComboChartGroup existing = null;
			// The first group stored under a key is kept. A second insert with the same key is
			// silently ignored, with no notification and no undo entry.
			if (_table.TryGetValue(key, out existing))
				return;

			var workbook = ((IWorkbookProvider)this).Workbook;
			var sheet = ((ISheetProvider)this).Sheet;

			var context = new CollectionChangeContext(this, group);

			ChangeInfo info = null;
			object undoState = null;
			// While the workbook loads or this object is initializing, or when there is no
			// workbook, no undo entry or change processing is recorded. Only the property-changed
			// notification still fires.
			if (workbook != null && !workbook.IsLoading && !this.IsInitializing)
			{
				info = _ChangeInfos[AddID];
				// OnBeforeChange must run before the dictionary is changed so that it sees the
				// state before the change. It may return null, in which case OnAfterChange is
				// skipped.
				undoState = info.OnBeforeChange(
					workbook, 
					sheet,
					info.Name
					);
			}

			_table.Add(key, group);

			if (info != null)
			{
				info.OnChangeProcessed<CollectionChangeContext, ComboChartGroup>(context, null, group);
				
				if (undoState != null)
					info.OnAfterChange(workbook, undoState);
			}

			((IChartObject)this).OnPropertyChanged();
		}

		#endregion // Internal

		#endregion // Methods

		#region Properties

		#region Public

		/// <summary>
		/// Returns the number of elements contained in the collection.
		/// </summary>
		public int Count
		{
			get { return _table.Count; }
		}


		/// <summary>
		/// Returns the <see cref="ComboChartGroup"/> for the specified <see cref="ChartType"/> and 
		/// <see cref="AxisGroup"/>
		/// </summary>
		/// <param name="chartType">The <see cref="ChartType"/> of the <see cref="ComboChartGroup"/> to retrieve.</param>
		/// <param name="axisGroup">The <see cref="AxisGroup"/> of the <see cref="ComboChartGroup"/> to retrieve.</param>
		public ComboChartGroup this[ChartType chartType, AxisGroup axisGroup]
		{
			get
			{
				ComboChartGroup.VerifyChartType(chartType);

				string key = ComboChartGroup.BuildKey(chartType, axisGroup);

				return this[key];
			}
		} // this[]

		/// <summary>
		/// Gets a value indicating whether this collection is read-only, or false if items can be added
		/// to or removed from that collection.
		/// </summary>
		/// <value>Returns a boolean value indicating whether the collection is read-only or not.</value>
		public bool IsReadOnly
		{
			get
			{
				Workbook workbook = this.Workbook;
				// Without a workbook the collection is never read-only.
				return workbook != null && !workbook.AreChartsSupported;
			}
		}

		#endregion // Public

		#endregion // Properties

		#region Methods

		#region Public

		#region Add

		/// <summary>
		/// Returns a <see cref="ComboChartGroup"/> using the specified <see cref="ChartType"/>. The 
		/// ComboChartGroup is added to this collection if it does not already exist. 
		/// </summary>
		/// <param name="chartType">The <see cref="ChartType"/> of the group to add.</param>
		/// <param name="axisGroup">The <see cref="AxisGroup"/> for the group to add.</param>
		public ComboChartGroup Add(ChartType chartType, AxisGroup axisGroup)
		{
			// The chart type is validated before the mutability check, so an invalid type throws
			// even on a read-only collection. Remove performs the same two checks in the opposite
			// order.
			ComboChartGroup.VerifyChartType(chartType);
			this.VerifyIsMutable();

			string key = ComboChartGroup.BuildKey(chartType, axisGroup);

			ComboChartGroup comboChartGroup = null;
			// Add returns the existing group when the key is already present, so calling it twice
			// with the same arguments yields the same instance and records only one change.
			if (!_table.TryGetValue(key, out comboChartGroup))
			{
				comboChartGroup = new ComboChartGroup(this, chartType, axisGroup, false);
				this.InternalInsert(comboChartGroup, key);
			}
			return comboChartGroup;
		} // Add

		#endregion // Add

		#region Remove

		/// <summary>
		/// Removes the specified <see cref="ComboChartGroup"/> with the specified
		/// <see cref="ChartType"/> and <see cref="AxisGroup"/>.
		/// </summary>
		/// <param name="chartType">The <see cref="ChartType"/> of the group to remove</param>
		/// <param name="axisGroup">The <see cref="AxisGroup"/> for the group to remove.</param>
		public bool Remove (ChartType chartType, AxisGroup axisGroup)
		{
			this.VerifyIsMutable();
			ComboChartGroup.VerifyChartType(chartType);

			ComboChartGroup chartOb = this[chartType, axisGroup];
			if (null == chartOb)
				return false;

			this.RemoveInternal(chartOb);
			return true;
		} // Remove

		internal void RemoveInternal(ComboChartGroup group)
		{
			var workbook = ((IWorkbookProvider)this).Workbook;
			var sheet = ((ISheetProvider)this).Sheet;

			ChangeInfo info = _ChangeInfos[RemoveID];
			var context = new CollectionChangeContext(this, group);
			// This uses the same loading and initializing test as InternalInsert, so removals made
			// while loading leave no undo history.
			object undoState = null == workbook || workbook.IsLoading || this.IsInitializing
				? null
				: info.OnBeforeChange(workbook, sheet, info.Name);

			// The key is rebuilt from the group's current ChartType and AxisGroup. If either value
			// differs from the one used when the group was inserted, this removes nothing, yet
			// change processing and notification still run.
			ChartType chartType = group.ChartType;
			AxisGroup axisGroup = group.AxisGroup;
			string key = ComboChartGroup.BuildKey(chartType, axisGroup);
			_table.Remove(key);

			if (null != workbook && !workbook.IsLoading && !this.IsInitializing)
			{
				info.OnChangeProcessed<CollectionChangeContext, ComboChartGroup>(context, null, group);

				if (undoState != null)
					info.OnAfterChange(workbook, undoState);
			}

			((IChartObject)this).OnPropertyChanged();

		}

		#endregion // Remove

		#endregion // Public

		#region Private

		private static ChangeInfo CreateChangeInfo<TValue>(
			string name,
			ExcelChangeAction changeType,
			Func<CollectionChangeContext, TValue> getter,
			Action<CollectionChangeContext, TValue> setter,
			Action<CollectionChangeContext, TValue> setterCore = null,
			bool isUndoable = true,
			bool isTransactional = true,
			WorksheetPermissions permissionsRequired = WorksheetPermissions.FormatCells)
		{ 
			// The ChangeInfo constructor takes isTransactional last, after permissionsRequired,
			// which is not the order used by this helper's parameters.
			return new ChangeInfo<ComboChartGroupCollection.CollectionChangeContext, TValue>(
				name,
				changeType,
				getter,
				setter,
				setterCore, 
				isUndoable,
				permissionsRequired,
				isTransactional);
		}

		/// <summary>
		/// The array holds two entries, one for each of AddID and RemoveID. NextID equals that
		/// count, so adding another change kind means raising this size as well.
		/// </summary>
		private static ChangeInfo[] CreateChangeInfos()
		{
			ChangeInfo[] infos = new ChangeInfo[2];

			ChangeInfo.PopulateArray(infos, AddID,
				CreateChangeInfo<ComboChartGroup>("Add", ExcelChangeAction.ChartModify,
					delegate(CollectionChangeContext d) { return d._group; },
					delegate(CollectionChangeContext d, ComboChartGroup v) 
					{
						// Undoing an add removes the group again. This goes through the public
						// Remove, so a group that is no longer the stored instance for its key
						// throws.
						ComboChartGroupCollection.UndoAdd(d, v);
					}));

			ChangeInfo.PopulateArray(infos, RemoveID,
				CreateChangeInfo<ComboChartGroup>("Remove", ExcelChangeAction.ChartModify,
					delegate(CollectionChangeContext d) { return d._group; },
					delegate(CollectionChangeContext d, ComboChartGroup v) 
					{
						// Undoing a remove puts the same instance back under its rebuilt key. If
						// another group already holds that key by then, InternalInsert ignores the
						// request.
						UndoRemove(d, v);
					}));

			return infos;
		}

		private static void UndoAdd(CollectionChangeContext context, ComboChartGroup oldComboChartGroup)
		{
			// The context group is null-checked here because Remove throws ArgumentNullException
			// on null.
			if (null != context._group)
				context._collection.Remove(context._group);
		}

		private static void UndoRemove(CollectionChangeContext context, ComboChartGroup oldComboChartGroup)
		{
			ComboChartGroup group = context._group;
			string key = ComboChartGroup.BuildKey(group.ChartType, group.AxisGroup);
			context._collection.InternalInsert(group, key);
		}

		#endregion // Private

		#endregion // Methods

		#region IEnumerable<ComboChartGroup> and IEnumerable Members

		/// <summary>
		/// (Inherited from System.Collections.IEnumerable.)
		/// Returns an enumerator that iterates through a collection.
		/// </summary>
		/// <returns>An enumerator that can be used to iterate through the collection.</returns>
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return _table.Values.GetEnumerator();
		}

		#endregion // IEnumerable<ComboChartGroup> and IEnumerable Members

		#region CollectionChangeContext struct



		/// <summary>
		/// The change context captures the collection and the affected group when the change is
		/// made. Undo and redo later act on those captured references and not on the current
		/// dictionary contents.
		/// </summary>
		private struct CollectionChangeContext : IChangeInfoContext, IWorkbookProvider, ISheetProvider
		{
			internal readonly ComboChartGroupCollection _collection;
			internal readonly ComboChartGroup _group;

			internal CollectionChangeContext(ComboChartGroupCollection collection, ComboChartGroup group)
			{
				_collection = collection;
				_group = group;
			}

			#region IChangeInfoContext Members

			/// <summary>
			/// Returns the associated <see cref="Workbook"/> instance.
			/// </summary>
			public Workbook Workbook
			{
				get { return _collection.Workbook; }
			}

			/// <summary>
			/// Returns the associated <see cref="Sheet"/> instance 
			/// for which the change is made.
			/// </summary>
			public Sheet Sheet
			{
				get { return _collection.Sheet; }
			}

			/// <summary>
			/// Returns the object for which the change is made.
			/// </summary>
			public object Source
			{
				// The change source reported is the owning chart, not this collection, so change
				// listeners see chart-level modifications.
				get { return _collection.Chart; }
			}

			#endregion // IChangeInfoContext Members
		}

		#endregion //CollectionChangeContext struct
	}

	#endregion // ComboChartGroupCollection Class
}

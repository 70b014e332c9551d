/*
 * Wraps report-model Filter and SortBy objects so the designer can edit them. Each wrapper copies
 * the model's expression and operator or direction into its own fields. Edits to those fields mark
 * a change as pending. A commit writes the fields back into the wrapped model object and then
 * passes the wrapper to its owner's ICompositeDesignProperty.SetValue. BeginUpdate and EndUpdate
 * nest a counter, so a batch of edits commits once, when the outermost EndUpdate brings the
 * counter back to zero. The two collection classes create one wrapper per model item when
 * constructed, and their Commit overrides copy later list changes into the wrapped model list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design
{
	internal sealed class DesignFilter : ICompositeDesignProperty, IDisposable
	{
        #region Fields

		/// <summary>
		/// Edited copies of the model's FilterExpression and Operator; the wrapped Filter sees them
		/// only when SynchronizeValues runs during a commit.
		/// </summary>
		private ExpressionInfo filterExpression;
		private FilterOperator filterOperator;
        private Filter wrappedInstance;
		private readonly DesignFilterCollection ownerInstance;
		/// <summary>
		/// Depth of open BeginUpdate calls; while it is above zero, edits are only marked pending.
		/// </summary>
		private int transactionLevel;
		/// <summary>
		/// Set by every edit and cleared by SynchronizeValues, so one batch yields at most one
		/// owner notification.
		/// </summary>
		private bool pendingChanges;
        private bool isDisposed;

        #endregion Fields

        #region Constructors

        private DesignFilter()
		{
			transactionLevel = 0;
			pendingChanges = false;
		}

		public DesignFilter(DesignFilterCollection ownerInstance, Filter wrappedInstance)
			: this()
		{
			this.ownerInstance = ownerInstance;
			// Must run before the handlers are attached, because it assigns wrappedInstance; it
			// assigns the fields directly, so loading commits nothing.
			SynchronizeWithFilter(wrappedInstance);
            // Filter values are not copied into this wrapper, so the ItemAdded and ItemRemoved
            // events are the only way changes to them go through UpdateProperty and reach the
            // owner.
            this.wrappedInstance.FilterValues.ItemAdded += FilterValuesItemsChangedHandler;
            this.wrappedInstance.FilterValues.ItemRemoved += FilterValuesItemsChangedHandler;
        }

        #endregion Constructors

        #region Operators

        /// <summary>
        /// Yields the wrapped model object, which is how the collection's commit methods put the
        /// model item into the wrapped list; a null argument throws.
        /// </summary>
        public static explicit operator Filter(DesignFilter fromDesignFilter)
        {
            return fromDesignFilter.wrappedInstance;
        }

        #endregion Operators

        #region Properties

        public ExpressionInfo FilterExpression
		{
			get { return filterExpression; }
			set
			{
				filterExpression = value;
				UpdateProperty();
			}
		}

		public FilterOperator Operator
		{
			get { return filterOperator; }
			set
			{
				filterOperator = value;
				UpdateProperty();
			}
		}

        /// <summary>
        /// Read straight from the wrapped Filter each time, unlike FilterExpression and Operator,
        /// which are held here until commit.
        /// </summary>
        public ExpressionInfoCollection FilterValues
        {
            get { return wrappedInstance.FilterValues; }
        }

		#endregion Properties

		#region Explicit Interface Implementation

		object ICompositeDesignProperty.WrappedInstance
		{
			get { return wrappedInstance; }
		}

		string ICompositeDesignProperty.Name
		{
			get { return "Filter"; }
		}

		public object Owner
		{
			get { return ownerInstance; }
		}

		#endregion Explicit Interface Implementation

		#region Public Methods

		/// <summary>
		/// Looks the property up by exact name with reflection; a name that is not a public
		/// property of this class yields a null PropertyInfo and throws NullReferenceException.
		/// </summary>
		public object GetValue(string propertyName)
		{
			return typeof(DesignFilter).GetProperty(propertyName).GetValue(this, null);
		}

		public void SetValue(string propertyName, object value)
		{
			// Runs the real property setter, so a value set by name is marked pending and may
			// commit just like a direct assignment.
			typeof(DesignFilter).GetProperty(propertyName).SetValue(this, value, null);
		}

		public void BeginUpdate()
		{
			transactionLevel++;
		}

		/// <summary>
		/// Example: Begin, Begin, set FilterExpression, End leaves the level at 1 and does not
		/// commit; the second End reaches 0 and commits. An unmatched End is logged, the level is
		/// clamped to 0, and Commit still runs but does nothing if no edit is pending.
		/// </summary>
		public void EndUpdate()
		{
			transactionLevel--;
			if (transactionLevel < 0)
			{
				Trace.TraceError("Unmatched call to EndUpdate");
				transactionLevel = 0;
			}

			if (transactionLevel == 0)
				Commit();
		}

		#endregion Public Methods

		#region Utility Methods

        private bool AutoCommitChanges
		{
			get { return transactionLevel == 0; }
		}

		/// <summary>
		/// Does nothing unless an edit set pendingChanges; the owner is then notified with this
		/// instance under the name "Filter".
		/// </summary>
		private void Commit()
		{
            if (!pendingChanges)
                return;

            // The model is updated before the owner is told, so the owner already sees the new
            // values in the wrapped Filter.
            SynchronizeValues();
            (ownerInstance as ICompositeDesignProperty).SetValue((this as ICompositeDesignProperty).Name, this);
		}

        /// <summary>
        /// Marks a change pending; outside a batch it is committed at once, inside a batch the
        /// commit waits until the batch closes.
        /// </summary>
        private void UpdateProperty()
        {
            pendingChanges = true;
            if (AutoCommitChanges)
                Commit();
        }

        private void FilterValuesItemsChangedHandler(object sender, ExpressionInfoCollectionEventArgs e)
        {
            UpdateProperty();
        }

		private void SynchronizeWithFilter(Filter newFilter)
		{
			wrappedInstance = newFilter;

			filterExpression = wrappedInstance.FilterExpression;
			filterOperator = wrappedInstance.Operator;
		}

		private void SynchronizeValues()
		{
			wrappedInstance.FilterExpression = FilterExpression;
			wrappedInstance.Operator = Operator;
			
			pendingChanges = false;
		}

        #endregion Utility Methods

        /// <summary>
        /// Unhooks the FilterValues handlers so the model collection no longer calls back into this
        /// wrapper; later calls return at once.
        /// </summary>
        public void Dispose()
        {
            if (isDisposed)
                return;

            if (wrappedInstance != null)
            {
                wrappedInstance.FilterValues.ItemAdded -= FilterValuesItemsChangedHandler;
                wrappedInstance.FilterValues.ItemRemoved -= FilterValuesItemsChangedHandler;
            }

            isDisposed = true;
        }
    }

	/// <summary>
	/// Designer-side list of DesignFilter wrappers kept in step with a model IList&lt;Filter&gt;
	/// through the Commit overrides.
	/// </summary>
	internal sealed class DesignFilterCollection : CompositeDesignCollectionBase, IDisposable
	{
        #region Fields

		private readonly IList<Filter> wrappedCollection;
		private bool isDisposed;

        #endregion Fields

        #region Constructors

		/// <summary>
		/// Existing filters are wrapped and put into InnerList while loading, whereas Add goes
		/// through List.
		/// </summary>
		public DesignFilterCollection(IList<Filter> wrappedCollection, string name, object owner)
			: base(wrappedCollection, name, owner)
		{
			this.wrappedCollection = wrappedCollection;

			foreach (Filter filter in wrappedCollection)
				this.InnerList.Add(new DesignFilter(this, filter));
		}

		#endregion Constructors

		#region Indexers

		/// <summary>
		/// Returns null, not an exception, if the item at index is not a DesignFilter.
		/// </summary>
		public new DesignFilter this[int index]
		{
			get { return this.List[index] as DesignFilter; }
		}
		#endregion Indexers

		public int Add(Filter filter)
		{
			return this.Add(new DesignFilter(this, filter));
		}

		public int Add(DesignFilter designFilter)
		{
			return this.List.Add(designFilter);
		}

		#region Utility Methods

		/// <summary>
		/// Clears and refills the model list from the wrappers, so the model takes on the
		/// designer's order and count exactly.
		/// </summary>
		protected override void CommitAll()
		{
			wrappedCollection.Clear();
			foreach (DesignFilter filter in this)
				wrappedCollection.Add((Filter)filter);
		}

		protected override void CommitInsert(int index)
		{
			// Assumes the designer index and the model list index refer to the same position.
			wrappedCollection.Insert(index, (Filter)this[index]);
		}

		protected override void CommitRemove(object value)
		{
			wrappedCollection.Remove((Filter)value);
		}

		protected override void CommitSet(int index)
		{
            // An index past the end of the model list is ignored; for example, with 2 model items,
            // index 2 changes nothing.
            if (wrappedCollection.Count <= index)
                return;

            wrappedCollection[index] = (Filter)this[index];
		}

        #endregion Utility Methods

        public void Dispose()
        {
            if (isDisposed)
                return;

            // Disposes each wrapper so that all FilterValues event handlers are removed.
            foreach (DesignFilter designFilter in this)
                designFilter.Dispose();

            isDisposed = true;
        }
    }

	/// <summary>
	/// Same buffered-edit and commit pattern as DesignFilter, for SortExpression and Direction; it
	/// has no value list, so it hooks no events and is not disposable.
	/// </summary>
	internal sealed class DesignSortBy : ICompositeDesignProperty
	{
        #region Fields

        private SortBy wrappedInstance;
		private readonly object ownerInstance;

        private ExpressionInfo sortExpression;
        private SortByDirection direction;

        private int transactionLevel;
        private bool pendingChanges;

        #endregion Fields

        #region Constructors

        private DesignSortBy()
        {
            transactionLevel = 0;
            pendingChanges = false;
        }

        /// <summary>
        /// The fields are loaded directly from the model, so building the wrapper commits nothing.
        /// </summary>
        public DesignSortBy(DesignSortByCollection ownerInstance, SortBy wrappedInstance)
			: this()
		{
			this.ownerInstance = ownerInstance;
            SynchronizeWithSortBy(wrappedInstance);
		}

        #endregion Constructors

        #region Operators

        public static explicit operator SortBy(DesignSortBy designSortBy)
        {
            return designSortBy.wrappedInstance;
        }

        #endregion Operators

        #region Private Properties

        object ICompositeDesignProperty.WrappedInstance
		{
			get { return wrappedInstance; }
		}

		string ICompositeDesignProperty.Name
		{
			get { return "SortBy"; }
		}

		#endregion Private Properties

		#region Explicit Interface Implementation

		public object Owner
		{
			get { return ownerInstance; }
		}

		#endregion Explicit Interface Implementation

		#region Public Methods

		public object GetValue(string propertyName)
		{
			return typeof(DesignSortBy).GetProperty(propertyName).GetValue(this, null);
		}

		public void SetValue(string propertyName, object value)
		{
			typeof(DesignSortBy).GetProperty(propertyName).SetValue(this, value, null);
		}

		public void BeginUpdate()
		{
			transactionLevel++;
		}

		/// <summary>
		/// Commits only when the outermost batch closes; an unmatched call is logged and the level
		/// is clamped to zero.
		/// </summary>
		public void EndUpdate()
		{
			transactionLevel--;
			if (transactionLevel < 0)
			{
				Trace.TraceError("Unmatched call to EndUpdate");
				transactionLevel = 0;
			}

			if (transactionLevel == 0)
				Commit();
		}

        /// <summary>
        /// Each setter marks the change pending and commits immediately unless a BeginUpdate batch
        /// is open.
        /// </summary>
        public ExpressionInfo SortExpression
        {
            get { return sortExpression; }
            set
            {
                sortExpression = value;
                UpdateProperty();
            }
        }

        public SortByDirection Direction
        {
            get { return direction; }
            set
            {
                direction = value;
                UpdateProperty();
            }
        }

        #endregion Public Methods

		#region Utility Methods

        private bool AutoCommitChanges
        {
            get { return transactionLevel == 0; }
        }

        private void Commit()
        {
            if (!pendingChanges)
                return;

            SynchronizeValues();
            (ownerInstance as ICompositeDesignProperty).SetValue((this as ICompositeDesignProperty).Name, this);
        }

        /// <summary>
        /// Marks a change pending; outside a BeginUpdate/EndUpdate batch it is committed at once.
        /// </summary>
        private void UpdateProperty()
        {
            pendingChanges = true;
            if (AutoCommitChanges)
                Commit();
        }

        private void SynchronizeWithSortBy(SortBy newSortBy)
        {
            wrappedInstance = newSortBy;

            sortExpression = wrappedInstance.SortExpression;
            direction = wrappedInstance.Direction;
        }

        /// <summary>
        /// Copies both buffered values into the model and clears the pending flag, so a repeated
        /// Commit sends no second notification.
        /// </summary>
        private void SynchronizeValues()
        {
            wrappedInstance.SortExpression = SortExpression;
            wrappedInstance.Direction = Direction;

            pendingChanges = false;
        }

        #endregion Utility Methods
    }

	/// <summary>
	/// Designer-side list of DesignSortBy wrappers over a model SortByCollection, built and written
	/// back the same way as DesignFilterCollection.
	/// </summary>
	internal sealed class DesignSortByCollection : CompositeDesignCollectionBase
	{
		#region Fields

        private SortByCollection wrappedCollection;

        #endregion Fields

        #region Constructors

        public DesignSortByCollection(SortByCollection wrappedCollection, string name, object owner)
			: base(wrappedCollection, name, owner)
		{
			this.wrappedCollection = wrappedCollection;

			foreach (SortBy sortBy in wrappedCollection)
				this.InnerList.Add(new DesignSortBy(this, sortBy));
		}

		#endregion Constructors

		#region Indexers

		public new DesignSortBy this[int index]
		{
			get { return List[index] as DesignSortBy; }
		}

		#endregion Indexers

		public int Add(SortBy sortBy)
		{
			return this.Add(new DesignSortBy(this, sortBy));
		}

		public int Add(DesignSortBy designSortBy)
		{
			return this.List.Add(designSortBy);
		}

		#region Utility Methods

		protected override void CommitAll()
		{
			wrappedCollection.Clear();
			foreach (DesignSortBy sortBy in this)
				wrappedCollection.Add((SortBy)sortBy);
		}

		protected override void CommitInsert(int index)
		{
			wrappedCollection.Insert(index, (SortBy)this[index]);
		}

		protected override void CommitRemove(object value)
		{
			wrappedCollection.Remove((SortBy)value);
		}

		protected override void CommitSet(int index)
		{
            // Indexes beyond the model collection's count are skipped.
            if (wrappedCollection.Count <= index)
                return;

			wrappedCollection[index] = (SortBy)this[index];
		}

		#endregion Utility Methods

		#region Operators

		/// <summary>
		/// Yields the wrapped model collection itself, not the designer list.
		/// </summary>
		public static explicit operator SortByCollection(DesignSortByCollection designSortCollection)
		{
			return designSortCollection.wrappedCollection;
		}

		#endregion Operators
	}
}

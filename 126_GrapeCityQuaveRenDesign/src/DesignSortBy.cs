/*
 * Lets a designer edit one sort entry through a wrapper that keeps local copies of the sort
 * expression and direction. Setting either property marks the wrapper pending. The change commits
 * at once or when the outermost BeginUpdate/EndUpdate batch ends. Committing writes both values
 * into the wrapped model entry, then reports the wrapper to its owner under the name "SortBy".
 * Loading assigns the fields directly, so constructing a wrapper never notifies anyone.
 */
using GrapeCity.Enterprise.Data.Expressions;
using Expressions = GrapeCity.Enterprise.Data.Expressions;
using PageReportModel = GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design
{
	internal sealed class DesignSortBy : ICompositeDesignProperty
	{
		#region constructors

		private DesignSortBy()
		{
			this.transactionLevel = 0;
			this.pendingChanges = false;
		}

		public DesignSortBy(DesignSortByCollection ownerInstance, PageReportModel.SortBy wrappedInstance)
			: this()
		{
			this.ownerInstance = ownerInstance;
			// Loading assigns the fields directly, so the owner is not called.
			SynchronizeWithSortBy(wrappedInstance);
		}

		#endregion

		/// <summary>
		/// Returns the wrapped model entry itself; the owning collection uses it to place entries
		/// in the model list.
		/// </summary>
		public static explicit operator PageReportModel.SortBy(DesignSortBy designSortBy)
		{
			return designSortBy.wrappedInstance;
		}

		#region ICompositeDeignProperty

		private PageReportModel.SortBy wrappedInstance;
		object ICompositeDesignProperty.WrappedInstance
		{
			get { return this.wrappedInstance; }
		}
		string ICompositeDesignProperty.Name
		{
			get { return "SortBy"; }
		}
		public object Owner { get { return ownerInstance; } }
		private readonly object ownerInstance;
		/// <summary>
		/// Reflective lookup by property name; an unknown name makes GetProperty return null and
		/// the call throw.
		/// </summary>
		public object GetValue(string propertyName)
		{
			return this.GetType().GetProperty(propertyName).GetValue(this, null);
		}
		/// <summary>
		/// Uses the public setter, so a reflective set marks pending and commits like a direct
		/// assignment.
		/// </summary>
		public void SetValue(string propertyName, object value)
		{
			this.GetType().GetProperty(propertyName).SetValue(this, value, null);
		}
		public void BeginUpdate()
		{
			this.transactionLevel++;
		}
		/// <summary>
		/// A surplus EndUpdate leaves the level at zero; a commit attempted with nothing pending
		/// returns early.
		/// </summary>
		public void EndUpdate()
		{
			this.transactionLevel--;
			if (this.transactionLevel < 0)
				this.transactionLevel = 0;
			if (this.transactionLevel == 0)
				this.Commit();
		}
		#endregion

		private ExpressionInfo sortExpression;
		public ExpressionInfo SortExpression
		{
			get { return this.sortExpression; }
			set { this.sortExpression = value; UpdateProperty(); }
		}

		private PageReportModel.SortByDirection direction;
		public PageReportModel.SortByDirection Direction
		{
			get { return this.direction; }
			set { this.direction = value; UpdateProperty(); }
		}

		#region Design Experience

		private int transactionLevel;
		private bool pendingChanges;
		private bool AutoCommitChanges
		{
			get { return this.transactionLevel == 0; }
		}

		/// <summary>
		/// When nothing is pending, the method returns without touching the model or the owner.
		/// </summary>
		private void Commit()
		{
			if (!this.pendingChanges)
			{
				return;
			}
			// The model is written before the owner is told, so the owner reads current values.
			SynchronizeValues();
			(this.ownerInstance as ICompositeDesignProperty).SetValue(((ICompositeDesignProperty)this).Name, this);
		}

		/// <summary>
		/// A change is marked pending; outside a BeginUpdate/EndUpdate batch it is committed at once.
		/// </summary>
		private void UpdateProperty()
		{
			this.pendingChanges = true;
			if (!this.AutoCommitChanges)
			{
				return;
			}
			Commit();
		}

		/// <summary>
		/// Uses fields, not setters, so loading neither marks pending nor commits.
		/// </summary>
		private void SynchronizeWithSortBy(PageReportModel.SortBy newSortBy)
		{
			this.wrappedInstance = newSortBy;
			this.sortExpression = this.wrappedInstance.SortExpression;
			this.direction = this.wrappedInstance.Direction;
		}

		/// <summary>
		/// Resetting the flag makes a repeat Commit without edits do nothing.
		/// </summary>
		private void SynchronizeValues()
		{
			this.wrappedInstance.SortExpression = this.SortExpression;
			this.wrappedInstance.Direction = this.Direction;
			this.pendingChanges = false;
		}
		#endregion
	}
}

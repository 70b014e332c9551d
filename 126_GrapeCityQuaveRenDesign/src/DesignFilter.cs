/*
 * Lets a designer edit one report filter through a wrapper that keeps its own copies of the filter
 * expression and operator, then writes them back to the wrapped model filter. Each property change
 * marks the wrapper pending. The change commits at once, or when the outermost
 * BeginUpdate/EndUpdate batch closes. Committing copies the fields into the model filter and then
 * reports the wrapper to its owning collection under the name "Filter". Filter values are not
 * copied: they are read straight from the model, and their add/remove events feed the same
 * pending-and-commit path until Dispose unhooks them.
 */
using System;
using GrapeCity.Enterprise.Data.Expressions;
using Expressions = GrapeCity.Enterprise.Data.Expressions;
using PageReportModel = GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design
{
	internal sealed class DesignFilter : ICompositeDesignProperty, IDisposable
	{
		#region constructors

		/// <summary>
		/// Shared by the public constructor through this(), so every instance starts outside any
		/// batch with nothing pending.
		/// </summary>
		private DesignFilter()
		{
			this.transactionLevel = 0;
			this.pendingChanges = false;
		}

		public DesignFilter(DesignFilterCollection ownerInstance, PageReportModel.Filter wrappedInstance)
			: this()
		{
			this.ownerInstance = ownerInstance;
			// Loading assigns the fields directly, so it neither commits nor notifies the
			// owner.
			SynchronizeWithFilter(wrappedInstance);
			// FilterValues has no local copy, so these subscriptions are the only way edits to
			// that list mark the wrapper pending and reach the owner.
			this.wrappedInstance.FilterValues.ItemAdded += FilterValuesItemsChangedHandler;
			this.wrappedInstance.FilterValues.ItemRemoved += FilterValuesItemsChangedHandler;
		}

		#endregion

		/// <summary>
		/// Returns the very model filter being wrapped, which is how the owning collection writes
		/// wrappers back into the model list.
		/// </summary>
		public static explicit operator PageReportModel.Filter(DesignFilter fromDesignFilter)
		{
			return fromDesignFilter.wrappedInstance;
		}

		private ExpressionInfo filterExpression;
		public ExpressionInfo FilterExpression
		{
			get { return filterExpression; }
			set { filterExpression = value; UpdateProperty(); }
		}

		private PageReportModel.FilterOperator filterOperator;
		public PageReportModel.FilterOperator Operator
		{
			get { return filterOperator; }
			set { filterOperator = value; UpdateProperty(); }
		}
		/// <summary>
		/// Edits to this collection change the model at once; only the owner notification goes
		/// through UpdateProperty, by way of the item events.
		/// </summary>
		public ExpressionInfoCollection FilterValues
		{
			get { return wrappedInstance.FilterValues; }
		}

		#region ICompositeDeignProperty

		private PageReportModel.Filter wrappedInstance;
		object ICompositeDesignProperty.WrappedInstance
		{
			get { return this.wrappedInstance; }
		}
		string ICompositeDesignProperty.Name
		{
			get { return "Filter"; }
		}
		public object Owner { get { return ownerInstance; } }
		private readonly DesignFilterCollection ownerInstance;
		/// <summary>
		/// Looks the property up by name through reflection; for an unknown name GetProperty
		/// returns null and the call throws NullReferenceException.
		/// </summary>
		public object GetValue(string propertyName)
		{
			return this.GetType().GetProperty(propertyName).GetValue(this, null);
		}
		/// <summary>
		/// Goes through the public setter, so a reflective set marks pending and commits exactly
		/// like a direct assignment.
		/// </summary>
		public void SetValue(string propertyName, object value)
		{
			this.GetType().GetProperty(propertyName).SetValue(this, value, null);
		}
		/// <summary>
		/// Calls nest; only the EndUpdate that brings the counter back to zero commits.
		/// </summary>
		public void BeginUpdate()
		{
			this.transactionLevel++;
		}
		public void EndUpdate()
		{
			this.transactionLevel--;
			// Clamps unmatched EndUpdate calls, for example one BeginUpdate and two EndUpdate
			// calls leave the level at 0, and the second Commit returns early because
			// pendingChanges is already false.
			if (this.transactionLevel < 0) {
				this.transactionLevel = 0;
			}
			if (this.transactionLevel == 0) {
				Commit();
			}
		}
		#endregion

		#region Design Experience
		private int transactionLevel;
		private bool pendingChanges;
		private bool isDisposed;
		private bool AutoCommitChanges
		{
			get { return transactionLevel == 0; }
		}

		/// <summary>
		/// Returns early when nothing changed, so closing an empty batch does not notify the owner.
		/// </summary>
		private void Commit()
		{
			if (!this.pendingChanges)
			{
				return;
			}
			// Writes the model first so the owner, when notified, already sees the new expression
			// and operator.
			SynchronizeValues();
			((ICompositeDesignProperty)this.ownerInstance).SetValue(((ICompositeDesignProperty)this).Name, this);
		}

		/// <summary>
		/// Marks a change pending; outside a batch it is committed at once, inside a batch
		/// the commit waits until the batch closes.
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

		private void FilterValuesItemsChangedHandler(object sender, ExpressionInfoCollectionEventArgs e)
		{
			this.UpdateProperty();
		}

		/// <summary>
		/// Assigns fields rather than properties, so loading neither marks a change pending nor
		/// commits.
		/// </summary>
		private void SynchronizeWithFilter(PageReportModel.Filter newFilter)
		{
			this.wrappedInstance = newFilter;
			this.filterExpression = this.wrappedInstance.FilterExpression;
			this.filterOperator = this.wrappedInstance.Operator;
		}

		/// <summary>
		/// Clearing the flag here makes a second Commit without new edits a no-op.
		/// </summary>
		private void SynchronizeValues()
		{
			this.wrappedInstance.FilterExpression = this.FilterExpression;
			this.wrappedInstance.Operator = this.Operator;
			this.pendingChanges = false;
		}
		#endregion

		#region Implementation of IDisposable

		/// <summary>
		/// Repeated calls return early; only the FilterValues event handlers are released.
		/// </summary>
		public void Dispose()
		{
			if (this.isDisposed)
			{
				return;
			}
			if (this.wrappedInstance != null)
			{
				this.wrappedInstance.FilterValues.ItemAdded -= FilterValuesItemsChangedHandler;
				this.wrappedInstance.FilterValues.ItemRemoved -= FilterValuesItemsChangedHandler;
			}
			this.isDisposed = true;
		}

		#endregion
	}
}

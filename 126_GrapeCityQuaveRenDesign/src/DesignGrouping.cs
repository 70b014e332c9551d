/*
 * Lets a designer edit a report grouping through a wrapper that keeps local copies of the
 * grouping's label, page-break flags, name, parent, data element settings and custom data. Its
 * filters are wrapped in a DesignFilterCollection owned by this object, and its group expressions
 * are used live. Any setter marks the wrapper pending. A commit follows at once or when the
 * outermost BeginUpdate/EndUpdate batch ends. Committing rewrites every field and the filter list
 * into the model grouping. The owner is then notified in one of three ways: through the component
 * change service for report items, through SetValue for composite owners, or through the owner's
 * property descriptor otherwise. Loading sets an in-progress flag so its own setter calls do not
 * commit.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Reflection;
using GrapeCity.QuaveRen;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.Expressions;
using Expressions = GrapeCity.Enterprise.Data.Expressions;
using PageReportModel = GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design
{
	internal sealed class DesignGrouping : IDisposable, ICompositeDesignProperty
	{
		#region constructors

		/// <summary>
		/// Shared by the public constructor so each instance starts outside any batch, with nothing
		/// pending and not loading.
		/// </summary>
		private DesignGrouping()
		{
			this.transactionLevel = 0;
			this.pendingChanges = false;
			this.inSelfUpdate = false;
		}

		/// <summary>
		/// Both owner and grouping are required; name is the property on the owner that holds this
		/// grouping and is also the name used when notifying the owner.
		/// </summary>
		public DesignGrouping(object ownerInstance, string name, PageReportModel.Grouping wrappedInstance)
			: this()
		{
			if (ownerInstance == null)
				throw new ArgumentNullException("ownerInstance");
			if (wrappedInstance == null)
				throw new ArgumentNullException("wrappedInstance");
			this.ownerInstance = ownerInstance;
			this.wrappedPropertyName = name;
			// Runs before the descriptor and change service are looked up, and its setter calls
			// are kept from committing by inSelfUpdate.
			SynchronizeWithGrouping(wrappedInstance);

			// Only owners that are not composite properties get a descriptor; Commit uses it on
			// the report-item and plain-owner paths.
			if (!(ownerInstance is ICompositeDesignProperty))
			{
				// The collection indexer yields null when the owner type has no property with the
				// given name.
				PropertyDescriptorCollection pdc = TypeDescriptor.GetProperties(ownerInstance.GetType());
				if (pdc != null && pdc.Count != 0)
					this.propertyDescriptor = pdc[this.wrappedPropertyName];
			}
			IComponent component = ownerInstance as IComponent;

			// The change service is available only for a component placed on a design surface;
			// otherwise the field stays null.
			if (component != null && component.Site != null)
				this.componentChangeService = component.Site.GetService(typeof(IComponentChangeService)) as IComponentChangeService;
		}

		#endregion

		#region ICompositeDeignProperty

		private readonly string wrappedPropertyName;
		private readonly object ownerInstance;

		object ICompositeDesignProperty.WrappedInstance { get { return wrappedInstance; } }
		string ICompositeDesignProperty.Name { get { return wrappedPropertyName; } }
		object ICompositeDesignProperty.Owner { get { return ownerInstance; } }
		object ICompositeDesignProperty.GetValue(string propertyName)
		{
			return typeof(DesignGrouping).GetProperty(propertyName).GetValue(this, null);
		}
		/// <summary>
		/// "Filters" is the name the filter collection is created with, and Filters has no setter.
		/// A change reported under that name therefore only marks pending and commits, and
		/// UpdateWrappedGrouping then rebuilds the model filter list.
		/// </summary>
		void ICompositeDesignProperty.SetValue(string propertyName, object value)
		{
			if (propertyName == FiltersPropertyName)
			{
				UpdateProperty();
			}
			else
			{
				typeof(DesignGrouping).GetProperty(propertyName).SetValue(this, value, null);
			}
		}
		void ICompositeDesignProperty.BeginUpdate()
		{
			this.transactionLevel++;
		}
		/// <summary>
		/// Unmatched EndUpdate calls are clamped at zero; each return to zero attempts a commit,
		/// which does nothing if no change is pending.
		/// </summary>
		void ICompositeDesignProperty.EndUpdate()
		{
			this.transactionLevel--;
			if (this.transactionLevel < 0) {
				this.transactionLevel = 0;
			}
			if (this.transactionLevel == 0) {
				Commit();
			}
		}
		private PageReportModel.Grouping wrappedInstance;
		private ExpressionInfo label;
		public ExpressionInfo Label
		{
			get { return label; }
			set { label = value; UpdateProperty(); }
		}

		/// <summary>
		/// Returns the model collection itself; its add/remove events, hooked in
		/// SynchronizeWithGrouping, mark the wrapper pending.
		/// </summary>
		public ExpressionInfoCollection GroupExpressions
		{
			get { return wrappedInstance.GroupExpressions; }
		}

		private bool pageBreakAtStart;
		/// <summary>
		/// One of two booleans split from the model's BreakLocation flags on load and recombined on
		/// commit.
		/// </summary>
		public bool PageBreakAtStart
		{
			get { return pageBreakAtStart; }
			set { pageBreakAtStart = value; UpdateProperty(); }
		}
		private bool pageBreakAtEnd;
		public bool PageBreakAtEnd
		{
			get { return this.pageBreakAtEnd; }
			set { this.pageBreakAtEnd = value; UpdateProperty(); }
		}

		private PageReportModel.Custom custom;
		public PageReportModel.Custom Custom
		{
			get { return custom; }
			set { custom = value; UpdateProperty(); }
		}

		private DesignFilterCollection filters;
		public DesignFilterCollection Filters
		{
			get { return filters; }
		}

		private string name;
		public string Name
		{
			get { return name; }
			// Null is stored as an empty string, and the same rule applies to the data element and
			// collection names.
			set { if (value == null) value = ""; name = value; UpdateProperty(); }
		}

		private ExpressionInfo parent;
		public ExpressionInfo Parent
		{
			get { return parent; }
			set { parent = value; UpdateProperty(); }
		}

		private string dataElementName;
		public string DataElementName
		{
			get { return dataElementName; }
			set { if (value == null) value = ""; dataElementName = value; UpdateProperty(); }
		}

		private string dataCollectionName;
		public string DataCollectionName
		{
			get { return dataCollectionName; }
			set { if (value == null) value = ""; dataCollectionName = value; UpdateProperty(); }
		}

		private DataElementOutput dataElementOutput;
		public DataElementOutput DataElementOutput
		{
			get { return dataElementOutput; }
			set { dataElementOutput = value; UpdateProperty(); }
		}

		#endregion

		private readonly IComponentChangeService componentChangeService;
		private readonly PropertyDescriptor propertyDescriptor;
		#region Design Experience

		private const string FiltersPropertyName = "Filters";
		private int transactionLevel;
		private bool pendingChanges;
		private bool inSelfUpdate;
		private bool isDisposed;
		private bool AutoCommitChanges
		{
			get { return transactionLevel == 0; }
		}

		/// <summary>
		/// Nothing happens unless a change is pending; otherwise the model is rewritten first so
		/// any notified owner reads the new state.
		/// </summary>
		private void Commit()
		{
			if (!this.pendingChanges)
			{
				return;
			}
			this.UpdateWrappedGrouping();
			if (this.ownerInstance is PageReportModel.ReportItem)
			{
				// Notification goes to the change service only if the descriptor's component type
				// does not derive from ReportItem and a service was found; otherwise the model is
				// updated silently.
				if (!this.propertyDescriptor.ComponentType.IsSubclassOf(typeof(PageReportModel.ReportItem)) &&
					this.componentChangeService != null)
				{
					this.componentChangeService.OnComponentChanged(this.ownerInstance, this.propertyDescriptor, null, null);
				}
			}
			else
			{
				ICompositeDesignProperty compositePropertyOwner = this.ownerInstance as ICompositeDesignProperty;
				if (compositePropertyOwner != null)
				{
					// A CompositeDesignPropertyBase owner is called through its three-argument
					// SetValue with true; other composite owners get the two-argument form.
					CompositeDesignPropertyBase collectionPropertyOwner = compositePropertyOwner as CompositeDesignPropertyBase;
					if (collectionPropertyOwner != null)
						collectionPropertyOwner.SetValue(((ICompositeDesignProperty)this).Name, this, true);
					else
						compositePropertyOwner.SetValue(((ICompositeDesignProperty)this).Name, this);
				}
				else
				{
					// An owner that is neither a report item nor composite has this wrapper
					// assigned back through the property descriptor.
					this.propertyDescriptor.SetValue(this.ownerInstance, this);
				}
			}
		}

		private void UpdateProperty()
		{
			// While loading, each setter would otherwise mark pending and commit half-copied
			// values back into the model.
			if (this.inSelfUpdate)
				return;
			this.pendingChanges = true;
			if (!AutoCommitChanges)
				return;
			Commit();
		}
		private void UpdateWrappedGrouping()
		{
			this.wrappedInstance.Custom = this.Custom;
			this.wrappedInstance.Label = this.Label;
			// Combines PageBreakAtStart and PageBreakAtEnd back into the break-location flags.
			this.wrappedInstance.PageBreak.BreakLocation = (this.PageBreakAtStart ? PageReportModel.BreakLocation.Start : (PageReportModel.BreakLocation)0) | (this.PageBreakAtEnd ? PageReportModel.BreakLocation.End : (PageReportModel.BreakLocation)0);
			this.wrappedInstance.Name = this.Name;
			this.wrappedInstance.Parent = this.Parent;
			this.wrappedInstance.DataCollectionName = this.DataCollectionName;
			this.wrappedInstance.DataElementName = this.DataElementName;
			this.wrappedInstance.DataElementOutput = this.DataElementOutput;
			// The model filter list is cleared and refilled from the wrappers, so it ends up in
			// the same order as Filters.
			if (this.Filters != null)
			{
				this.wrappedInstance.Filters.Clear();
				foreach (DesignFilter dFilter in this.Filters)
				{
					this.wrappedInstance.Filters.Add((PageReportModel.Filter)dFilter);
				}
			}
		}

		/// <summary>
		/// The event subscriptions move from the old grouping to the new one before the new one's
		/// values are copied in.
		/// </summary>
		private void SynchronizeWithGrouping(PageReportModel.Grouping newGrouping)
		{
			this.inSelfUpdate = true;
			try
			{
				if (this.wrappedInstance != null)
				{
					this.wrappedInstance.GroupExpressions.ItemAdded -= GroupExpressionsItemsChangedHandler;
					this.wrappedInstance.GroupExpressions.ItemRemoved -= GroupExpressionsItemsChangedHandler;
				}

				this.wrappedInstance = newGrouping;

				if (this.wrappedInstance != null)
				{
					this.wrappedInstance.GroupExpressions.ItemAdded += GroupExpressionsItemsChangedHandler;
					this.wrappedInstance.GroupExpressions.ItemRemoved += GroupExpressionsItemsChangedHandler;
				}

				this.Custom = this.wrappedInstance.Custom;
				this.Label = this.wrappedInstance.Label;
				// For example, BreakLocation Start|End gives both flags true, and End alone gives
				// PageBreakAtStart false and PageBreakAtEnd true.
				this.PageBreakAtStart = ((this.wrappedInstance.PageBreak.BreakLocation) & (PageReportModel.BreakLocation.Start)) == PageReportModel.BreakLocation.Start;
				this.PageBreakAtEnd = ((this.wrappedInstance.PageBreak.BreakLocation) & (PageReportModel.BreakLocation.End)) == PageReportModel.BreakLocation.End;
				this.Name = this.wrappedInstance.Name;
				this.Parent = this.wrappedInstance.Parent;
				this.DataCollectionName = this.wrappedInstance.DataCollectionName;
				this.DataElementName = this.wrappedInstance.DataElementName;
				this.DataElementOutput = this.wrappedInstance.DataElementOutput;
				// Created with this as owner and the name "Filters", so filter changes come back
				// through the Filters case of SetValue.
				this.filters = new DesignFilterCollection(this.wrappedInstance.Filters, FiltersPropertyName, this);
				// Drops any change left pending from before the load, since the fields now match
				// the model.
				this.pendingChanges = false;
			}
			finally
			{
				this.inSelfUpdate = false;
			}
		}

		public static explicit operator PageReportModel.Grouping(DesignGrouping designGrouping)
		{
			return designGrouping.wrappedInstance;
		}

		private void GroupExpressionsItemsChangedHandler(object sender, ExpressionInfoCollectionEventArgs e)
		{
			this.UpdateProperty();
		}
		#endregion

		#region Implementation of IDisposable

		/// <summary>
		/// Repeated calls return early; group expression handlers are unhooked and the filter
		/// wrappers are disposed.
		/// </summary>
		public void Dispose()
		{
			if (this.isDisposed)
			{
				return;
			}
			if (this.wrappedInstance != null)
			{
				this.wrappedInstance.GroupExpressions.ItemAdded -= GroupExpressionsItemsChangedHandler;
				this.wrappedInstance.GroupExpressions.ItemRemoved -= GroupExpressionsItemsChangedHandler;
			}

			if (this.filters != null)
				this.filters.Dispose();
			this.isDisposed = true;
		}

		#endregion
	}
}

using System;
using System.ComponentModel;
using System.ComponentModel.Design;

using System.Diagnostics;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;
using Custom = GrapeCity.QuaveRen.PageReportModel.Custom;
using DataElementOutput = GrapeCity.QuaveRen.PageReportModel.DataElementOutput;
using Filter = GrapeCity.QuaveRen.PageReportModel.Filter;
using Grouping = GrapeCity.QuaveRen.PageReportModel.Grouping;

namespace GrapeCity.QuaveRen.Design
{
	/// <summary>
	/// Designer class that represents a grouping
	/// </summary>
	internal sealed class DesignGrouping : ICompositeDesignProperty, IDisposable
	{
		private Grouping wrappedInstance;
		private readonly string wrappedPropertyName;
		private readonly object ownerInstance;


		private ExpressionInfo label;
		private bool pageBreakAtStart;
		private bool pageBreakAtEnd;
		private Custom custom;
		private DesignFilterCollection filters;
		private string name;
		private ExpressionInfo parent;
		private string dataElementName;
		private string dataCollectionName;
		private DataElementOutput dataElementOutput;

		private readonly IComponentChangeService componentChangeService;
		private readonly PropertyDescriptor propertyDescriptor;

		private const string FiltersPropertyName = "Filters";

		int transactionLevel;
		bool pendingChanges;
		bool inSelfUpdate;
		bool isDisposed;

		/// <summary>
		/// Start with no open BeginUpdate, nothing pending and self-update off, so the first user
		/// edit commits at once.
		/// </summary>
		private DesignGrouping()
		{
			transactionLevel = 0;
			pendingChanges = false;
			inSelfUpdate = false;
		}

		#region Public Construction
		/// <summary>
		/// Constructor for a grouping
		/// </summary>
		/// <param name="ownerInstance"> Report item that owns this grouping or parent collection of this object</param>
		/// <param name="name">name of either the property to be sync'd to the Report item or
		/// the property of "this" to sync with the wrapped grouping instance</param>
		/// <param name="wrappedInstance">a valid grouping instance which should be sync'd with "this" property</param>
		public DesignGrouping(object ownerInstance, string name, Grouping wrappedInstance)
			: this()
		{
			// Both checks run before SynchronizeWithGrouping, which reads every property of the
			// wrapped grouping.
			if(ownerInstance == null)
				throw new ArgumentNullException("ownerInstance");

			if(wrappedInstance == null)
				throw new ArgumentNullException("wrappedInstance");

			this.ownerInstance = ownerInstance;
			wrappedPropertyName = name;
			// Loading runs through the public setters with inSelfUpdate on, so loading raises no
			// commit or change notice.
			SynchronizeWithGrouping(wrappedInstance);

			// A composite owner is reached through SetValue in Commit, so a descriptor is looked
			// up only for other owners; for composite owners propertyDescriptor stays null.
			if(!(ownerInstance is ICompositeDesignProperty))
			{
				// This is needed especially in case of PageTable to set its property of Grouping.
				PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(ownerInstance.GetType());
				if(properties != null && properties.Count > 0)
					propertyDescriptor = properties[wrappedPropertyName];
			}

			// Without a site there is no change service, and Commit then updates the model without
			// raising OnComponentChanged.
			if(ownerInstance is IComponent && (ownerInstance as IComponent).Site != null)
			{
				componentChangeService = (ownerInstance as IComponent).Site.GetService(typeof(IComponentChangeService)) as IComponentChangeService;
			}
		}
		#endregion

		#region ICompositeDesignProperty members
		object ICompositeDesignProperty.WrappedInstance
		{
			get { return wrappedInstance;}
		}

		string ICompositeDesignProperty.Name
		{
			get { return wrappedPropertyName;}
		}

		object ICompositeDesignProperty.Owner
		{
			get { return ownerInstance;}
		}

		object ICompositeDesignProperty.GetValue(string propertyName)
		{
			// GetProperty returns null for an unknown name, so a wrong name ends in a
			// NullReferenceException, not in a default value.
			return typeof(DesignGrouping).GetProperty(propertyName).GetValue(this, null);
		}
		void ICompositeDesignProperty.SetValue(string propertyName, object value)
		{
			// HACK : Yuck, Notify the collection to sync itself with the wrapped collection
			if(propertyName == FiltersPropertyName)
			{
				UpdateProperty();
				return;
			}
			typeof(DesignGrouping).GetProperty(propertyName).SetValue(this, value, null);
		}

		void ICompositeDesignProperty.BeginUpdate()
		{
			transactionLevel++;
		}
		void ICompositeDesignProperty.EndUpdate()
		{
			transactionLevel--;

			// Extra EndUpdate calls are logged and the count is reset to zero, so the next
			// EndUpdate still commits.
			if(transactionLevel < 0)
			{
				Trace.TraceError("Unmatched call to EndUpdate");
				transactionLevel = 0;
			}

			if(transactionLevel == 0)
			{
				Commit();
			}
		}
		#endregion
		#region DesignGrouping members

		// user update methods.
		public ExpressionInfo Label
		{
			get { return label; }
			set
			{
				label = value;
				UpdateProperty();
			}
		}
		public ExpressionInfoCollection GroupExpressions
		{
			get { return wrappedInstance.GroupExpressions; }
		}
		
		public bool PageBreakAtStart
		{
			get { return pageBreakAtStart; }
			set
			{
				pageBreakAtStart = value;
				UpdateProperty();
			}
		}

		public bool PageBreakAtEnd
		{
			get { return pageBreakAtEnd; }
			set
			{
				pageBreakAtEnd = value;
				UpdateProperty();
			}
		}

		public Custom Custom
		{
			get { return custom; }
			set
			{
				custom = value;
				UpdateProperty();
			}
		}

		public DesignFilterCollection Filters
		{
			get { return filters; }
		}

		public string Name
		{
			get { return name; }
			set
			{
				// Null becomes an empty string, so the model never receives null from this
				// property; the same applies to the two data names below.
				if(value == null)
					value = "";
				name = value;
				UpdateProperty();
			}
		}

		public ExpressionInfo Parent
		{
			get { return parent; }
			set
			{
				parent = value;
				UpdateProperty();
			}
		}

		public string DataElementName
		{
			get { return dataElementName; }
			set
			{
				if(value == null)
					value = "";
				dataElementName = value;
				UpdateProperty();
			}
		}

		public string DataCollectionName
		{
			get { return dataCollectionName; }
			set
			{
				if(value == null)
					value = "";
				dataCollectionName = value;
				UpdateProperty();
			}
		}

		public DataElementOutput DataElementOutput
		{
			get { return dataElementOutput; }
			set
			{
				dataElementOutput = value;
				UpdateProperty();
			}
		}

		/// <summary>
		/// Internal properties
		/// </summary>
		private bool AutoCommitChanges
		{
			get { return transactionLevel == 0; }
		}
		private void Commit()
		{
			// Cancel out if nothing has changed.
			if(!pendingChanges)
				return;

			// Update the internal properties.
			UpdateWrappedGrouping();
			
			if(ownerInstance is ReportItem)
			{
				// Change notices go only when the descriptor's declaring type is not a ReportItem
				// subclass and a change service was found.
				if(!propertyDescriptor.ComponentType.IsSubclassOf(typeof(ReportItem)) && componentChangeService != null)
					componentChangeService.OnComponentChanged(ownerInstance, propertyDescriptor, null, null);
			}
			else
			{
				ICompositeDesignProperty owner = ownerInstance as ICompositeDesignProperty;
				if(owner != null)
				{
                    // A CompositeDesignPropertyBase owner gets the overload with the extra true
                    // flag; any other composite owner gets the plain SetValue.
                    var owner1 = owner as CompositeDesignPropertyBase;
                    if (owner1 != null)
						owner1.SetValue((this as ICompositeDesignProperty).Name, this, true);
					else
						owner.SetValue((this as ICompositeDesignProperty).Name, this);
				}
				else
					propertyDescriptor.SetValue(ownerInstance, this); // Force Wrapper to Commit?
			}
		}
		/// <summary>
		/// Update the changes made to this grouping to the wrapped ReportModel
		/// grouping.
		/// </summary>
		/// Called internally after each prop change
		private void UpdateProperty()
		{
			// While loading from the model, edits must not be treated as user changes, or they
			// would be written back.
			if(inSelfUpdate)
				return;

			// We have changes to commit
			pendingChanges = true;

			// Should we auto commit
			if(!AutoCommitChanges)
				// Nope, wait for user to announce EndUpdate
				return;

			// Yep.. push the changes down to the wrapped ReportModel object
			Commit();
		}
		private void UpdateWrappedGrouping()
		{
			// Scalar values are copied first; filters are rebuilt after them.
			wrappedInstance.Custom = Custom;
			wrappedInstance.Label = Label;
			wrappedInstance.PageBreakAtStart = PageBreakAtStart;
			wrappedInstance.PageBreakAtEnd = PageBreakAtEnd;
			wrappedInstance.Name = Name;
			wrappedInstance.Parent = Parent;
			wrappedInstance.DataCollectionName = DataCollectionName;
			wrappedInstance.DataElementName = DataElementName;
			wrappedInstance.DataElementOutput = DataElementOutput;
			if(Filters != null)
			{
				// Filters are cleared and re-added from the design collection, so the model's
				// filter order always follows the designer's.
				wrappedInstance.Filters.Clear();
				foreach(DesignFilter filter in Filters)
				{
					wrappedInstance.Filters.Add((Filter)filter);
				}
			}
		}

		// Used for initialization 
		private void SynchronizeWithGrouping(Grouping newGrouping)
		{
			inSelfUpdate = true;
			try
			{
				// We no longer care about events raised by the existing grouping
				if(wrappedInstance != null)
				{
					wrappedInstance.GroupExpressions.ItemAdded -= new ExpressionInfoCollectionEventHandler(GroupExpressionsItemsChangedHandler);
					wrappedInstance.GroupExpressions.ItemRemoved -= new ExpressionInfoCollectionEventHandler(GroupExpressionsItemsChangedHandler);
				}

				wrappedInstance = newGrouping;

				// Hookup to events raised by new grouping
				if(wrappedInstance != null)
				{
					wrappedInstance.GroupExpressions.ItemAdded += new ExpressionInfoCollectionEventHandler(GroupExpressionsItemsChangedHandler);
					wrappedInstance.GroupExpressions.ItemRemoved += new ExpressionInfoCollectionEventHandler(GroupExpressionsItemsChangedHandler);
				}


				Custom = wrappedInstance.Custom;
				Label = wrappedInstance.Label;
				PageBreakAtStart = wrappedInstance.PageBreakAtStart;
				PageBreakAtEnd = wrappedInstance.PageBreakAtEnd;
				Name = wrappedInstance.Name;
				Parent = wrappedInstance.Parent;
				DataCollectionName = wrappedInstance.DataCollectionName;
				DataElementName = wrappedInstance.DataElementName;
				DataElementOutput = wrappedInstance.DataElementOutput;
				filters = new DesignFilterCollection(wrappedInstance.Filters, FiltersPropertyName, this);

				// We reats the pendingchanges to False since we have just loaded a fresh copy from wrappedInstance
				// Changes to wrappedInstance could couse the prop of DesignGrouping to change - why should this
				// cause DesignGrouping to orphan the oldGP and create a new GP not?
				// Important for addition of expressions to the GroupExpressions Collection
				pendingChanges = false;
			}
			finally
			{
				inSelfUpdate = false;
			}
		}

		public static explicit operator Grouping(DesignGrouping designGrouping)
		{
			// This returns the wrapped model grouping itself, so edits made through it bypass this
			// wrapper's change notices.
			return designGrouping.wrappedInstance;
		}
		#endregion

		#region event handlers
		private void GroupExpressionsItemsChangedHandler(object sender, ExpressionInfoCollectionEventArgs e)
		{
			// Adding or removing a group expression changes the model directly; this only raises
			// the commit and its change notice.
			UpdateProperty();
		}
		public void Dispose()
		{
			// Repeated calls do nothing; the grouping is unhooked and the filters are disposed
			// only once.
			if(isDisposed)
				return;
			if(wrappedInstance != null)
			{
				wrappedInstance.GroupExpressions.ItemAdded -= new ExpressionInfoCollectionEventHandler(GroupExpressionsItemsChangedHandler);
				wrappedInstance.GroupExpressions.ItemRemoved -= new ExpressionInfoCollectionEventHandler(GroupExpressionsItemsChangedHandler);
			}
			if(filters != null)
				filters.Dispose();
			isDisposed = true;
		}
		#endregion
	}
}

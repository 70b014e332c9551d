namespace GrapeCity.QuaveRen.PageReportModel
{
	using System;
	using System.Collections;
	using System.Collections.Specialized;

	using AssemblyResources = GrapeCity.QuaveRen.Rdl.AssemblyResources;
	using ReportItemExtensions = GrapeCity.QuaveRen.Rdl.Tools.ReportItemExtensions;

	/// <summary>
	/// Defines the scope of items that require a unique name: controls and data
	/// </summary>
	public sealed class NameValidator
	{
		/// <summary>
		/// The list of currently defined control names
		/// </summary>
		private StringCollection _controlNames = new StringCollection();

		/// <summary>
		/// The list of currently defined data names
		/// </summary>
		private StringCollection _dataNames = new StringCollection();

		/// <summary>
		/// Instances are only created inside the validation model. Each ValidationContext owns one.
		/// </summary>
		internal NameValidator()
		{
		}

		/// <summary>
		/// Checks if a name is unique
		/// If unique, it will add it to the cache so that a different object checking a same name will return false
		/// </summary>
		/// <param name="name">The name to be validated</param>
		/// <param name="nameType">The type of the name to be validated</param>
		/// <returns>True is new, False if already exists</returns>
		public bool ValidateName(string name, NameType nameType)
		{
			//  return false if the name is null or empty
			if (name == null || name.Length == 0)
			{
				return false;
			}

			switch (nameType)
			{
				case NameType.Control:

					//  validate the control name
					return this.ValidateControlNames(name);

				// Data regions, data sets and groupings share one namespace, so a data set and a
				// grouping cannot have the same name. Control names are tracked separately.
				case NameType.DataRegion:
				case NameType.DataSet:
				case NameType.Grouping:

					return this.ValidateDataAndGroupingNames(name);

				// Any other name type, such as an unknown enum value, is reported as not unique.
				default:

					return false;
			}
		}

		/// <summary>
		/// Checks if a control is uniquely identified
		/// </summary>
		/// <param name="name">The name to be verified for uniqueness</param>
		private bool ValidateControlNames(string name)
		{
			// StringCollection.Contains is case-sensitive, so names that differ only in case both
			// pass.
			if (this._controlNames.Contains(name))
			{
				//  return false if the name was found
				return false;
			}
			else
			{
				//  add it to cache and return true
				this._controlNames.Add(name);
				return true;
			}
		}

		private bool ValidateDataAndGroupingNames(string name)
		{
			if (this._dataNames.Contains(name))
			{
				//  return false if the name was found
				return false;
			}
			else
			{
				//  add it to cache and return true
				this._dataNames.Add(name);
				return true;
			}
		}
	}

	/// <summary>
	/// Represents the execution environment of validation
	/// </summary>
	public sealed class ValidationContext
	{
		/// <summary>
		/// Validation mode
		/// </summary>
		private ValidationMode _mode;

		/// <summary>
		/// Validates names within the report context
		/// </summary>
		private NameValidator _nameValidator = new NameValidator();

		/// <summary>
		/// Cached information which describes the report.
		/// </summary>
		private HybridDictionary _contextualInformation = new HybridDictionary();

		/// <summary>
		/// Tracks the component whose Validate call is running, so expression checks can find the
		/// owner of an expression.
		/// </summary>
		private ValidationComponentStack _componentStack = new ValidationComponentStack();

		/// <summary>
		/// Creates a new instance of ValidationContext for the provided validation mode.
		/// </summary>
		/// <param name="mode">The validation mode</param>
		public ValidationContext(ValidationMode mode)
		{
			this._mode = mode;
		}

		/// <summary>
		/// Execution mode of validation
		/// </summary>
		public ValidationMode Mode
		{
			get
			{
				return this._mode;
			}
		}

		/// <summary>
		/// Uniqueness name validator
		/// Public manipulation of the NameValidator Object is not supported.
		/// </summary>
		public NameValidator NameValidator
		{
			get
			{
				return this._nameValidator;
			}
		}

		/// <summary>
		/// Cache used to store arbitrary information about the report being verified.
		/// Public manipulation of these objects is not supported.
		/// </summary>
		public HybridDictionary ContextualInformation
		{
			get
			{
				return this._contextualInformation;
			}
		}

		internal ValidationComponentStack ComponentStack
		{
			get
			{
				return this._componentStack;
			}
		}

		/// <summary>
		/// A last-in, first-out stack backed by an ArrayList.
		/// </summary>
		internal sealed class ValidationComponentStack
		{
			private readonly ArrayList _data;

			internal ValidationComponentStack()
			{
				this._data = new ArrayList();
			}

			public void Push(IReportComponent element)
			{
				this._data.Add(element);
			}

			/// <summary>
			/// Popping an empty stack returns null instead of throwing.
			/// </summary>
			public IReportComponent Pop()
			{
				IReportComponent item = null;

				int pos = this._data.Count - 1;
				if (pos >= 0)
				{
					item = (IReportComponent)this._data[pos];
					this._data.RemoveAt(pos);
				}

				return item;
			}

			/// <summary>
			/// Returns the top component without removing it, or null when the stack is empty.
			/// </summary>
			public IReportComponent Current
			{
				get
				{
					IReportComponent item = null;

					int pos = this._data.Count - 1;
					if (pos >= 0)
					{
						item = (IReportComponent)this._data[pos];
					}

					return item;
				}
			}
		}
	}

	/// <summary>
	/// Represents a validation entry during report parsing.
	/// </summary>
	public sealed class ValidationEntry
	{
		/// <summary>
		/// Severity type of the validation entry.
		/// </summary>
		private Severity _severity;

		/// <summary>
		/// Exception, if any.
		/// </summary>
		private Exception _exception;

		/// <summary>
		/// Validation message.
		/// </summary>
		private string _message = string.Empty;

		/// <summary>
		/// Item containing the validation error.
		/// </summary>
		private object _owner;

		/// <summary>
		/// Creates a new ValidationEntry
		/// </summary>
		/// <param name="severity">The severity level</param>
		/// <param name="message">The message associated with the validation failure </param>
		/// <param name="owner">The owner of the validation failure </param>
		public ValidationEntry(Severity severity, string message, object owner)
		{
			this._severity = severity;
			this._message = message;
			this._owner = owner;
		}

		/// <summary>
		/// Creates a new ValidationEntry
		/// </summary>
		/// <param name="severity">The severity level</param>
		/// <param name="message">The message associated with the validation failure</param>
		/// <param name="exception">The exception that caused the validation error</param>
		/// <param name="owner">The owner of the validation failure</param>
		public ValidationEntry(Severity severity, string message, Exception exception, object owner)
		{
			this._severity = severity;
			this._message = message;
			this._exception = exception;
			this._owner = owner;
		}

		/// <summary>
		/// Severity associated with ValidationEntry
		/// </summary>
		public Severity Severity
		{
			get
			{
				return this._severity;
			}
		}

		/// <summary>
		/// Exception associated with ValidationEntry
		/// </summary>
		public Exception Exception
		{
			get
			{
				return this._exception;
			}
		}

		/// <summary>
		/// Message associated with ValidationEntry
		/// </summary>
		public string Message
		{
			get
			{
				return this._message;
			}
		}

		/// <summary>
		/// Component where validation error occured.
		/// </summary>
		public object Owner
		{
			get
			{
				return this._owner;
			}
		}
	}

	/// <summary>
	/// Helps the user validate a report
	/// </summary>
	public sealed class Validator
	{
		/// <summary>
		/// Context contains information about the execution environment
		/// </summary>
		private readonly ValidationContext _context;

		/// <summary>
		/// The validation entries
		/// </summary>
		private ValidationEntry[] _validationEntries = new ValidationEntry[0];

		/// <summary>
		/// The temporary container for the validation entries
		/// </summary>
		private readonly ArrayList _entries = new ArrayList();

		/// <summary>
		/// Constructor.  Hidden from API user.  Use factory methods to create Validator.
		/// </summary>
		/// <param name="context"> execution environment </param>
		internal Validator(ValidationContext context)
		{
			this._context = context;
		}

		/// <summary>
		/// Later constructor of Validator, use Factory methods to create Validator.
		/// </summary>
		/// <returns>Validator set with design time mode</returns>
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		public static Validator Create()
		{
			return new Validator(new ValidationContext(ValidationMode.DesignTime));
		}

		///<summary>
		/// Later constructor of Validator, use Factory methods to create Validator.
		/// </summary>
		/// <returns>Returns the validator in the right mode</returns>
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		public static Validator Create(ValidationMode mode)
		{
			return new Validator(new ValidationContext(mode));
		}

		/// <summary>
		/// Parses a report in ValidationContext.Mode mode
		/// </summary>
		/// <param name="report">Report to parse</param>
		/// <exception cref="ReportProcessingException">When the validator is in strict mode and finds a problem,
		/// then it throws an exception</exception>
		public void Validate(Report report)
		{
			// The report is validated first, then every descendant, then overlaps. Entries are
			// kept in that order.
			if (report == null)
			{
				throw new ArgumentNullException("report");
			}
			//  get the container of all of the report items
			IReportComponentContainer rootContainer = report;

			IValidateable validateableRootContainer = rootContainer as IValidateable;

			//  validate the root report
			this.ValidateItem(validateableRootContainer);

			//  process all of the containers
			this.ProcessComponents(rootContainer);

			//  now perform overlapping verification
			this.ProcessComponentsOverlapping(rootContainer);

			//  copy the entries into the array
			this._validationEntries = new ValidationEntry[this._entries.Count];
			this._entries.CopyTo(this._validationEntries, 0);
		}

		/// <summary>
		/// Validates the overlapping of components from the container.
		/// </summary>
		/// <param name="container">The container for the components to be verified</param>
		private void ProcessComponentsOverlapping(IReportComponentContainer container)
		{
			if (container == null)
			{
				return;
			}

			// Only direct report items of this container are compared with each other. Nested
			// containers are compared separately by the recursive calls.
			var reportItems = new System.Collections.Generic.List<PageReportModel.ReportItem>(container.Components.Count);

			foreach (PageReportModel.IReportComponent comp in container.Components)
			{
				var ri = comp as PageReportModel.ReportItem;
				if (ri != null)
				{
					reportItems.Add(ri);
				}

				if (ri is PageReportModel.Table)
				{
					var t = ri as PageReportModel.Table;
					ProcessTable(t);
				}
				else if (ri is PageReportModel.CustomReportItem)
				{
					//  ignore custom report items
					continue;
				}
				else
				{
					var cont = comp as PageReportModel.IReportComponentContainer;
					//  if not container then just skip to the next item
					if (cont == null)
					{
						continue;
					}
					//  validate children
					this.ProcessComponentsOverlapping(cont);
				}
			}

			// Sorted by ZIndex descending, so removing from the end takes the lowest ZIndex first.
			reportItems.Sort((first, second) => second.ZIndex.CompareTo(first.ZIndex));

			// Every remaining pair is compared once: item against all later items, whatever their
			// ZIndex. n items give n*(n-1)/2 checks, and each overlap adds one Information entry
			// owned by the first item of the pair.
			while (reportItems.Count > 0)
			{
				PageReportModel.ReportItem item = reportItems[reportItems.Count - 1];
				reportItems.RemoveAt(reportItems.Count - 1);

				for (int i = reportItems.Count - 1; i >= 0; i--)
				{
					PageReportModel.ReportItem itemWithSameZIndex = reportItems[i];
					if (ReportItemExtensions.AreItemsOverlapped(item, itemWithSameZIndex))
					{
						var message = string.Format(AssemblyResources.Resources.eqv,
							ReportItemExtensions.GetReportItemTypeName(item), item.Name, 
							ReportItemExtensions.GetReportItemTypeName(itemWithSameZIndex), itemWithSameZIndex.Name);

						this._entries.Add(new ValidationEntry(Severity.Information, message, item));
					}
				}
			}
		}

		/// <summary>
		/// Table sections are visited in layout order: header, each group's header and footer,
		/// details, then footer. Each section's own items are not compared with one another. Only
		/// their nested containers are.
		/// </summary>
		private void ProcessTable(PageReportModel.Table table)
		{
			this.ProcessTableSection(table.Header);

			if (table.TableGroups != null)
			{
				foreach (PageReportModel.TableGroup group in table.TableGroups)
				{
					this.ProcessTableSection(group.Header);
					this.ProcessTableSection(group.Footer);
				}
			}

			this.ProcessTableSection(table.Details);
			this.ProcessTableSection(table.Footer);
		}

		private void ProcessTableSection(PageReportModel.IReportComponentContainer sectionContainer)
		{
			if (sectionContainer == null)
			{
				return;
			}

			// Every component in a table section must be a ReportItem, or the foreach cast throws.
			foreach (PageReportModel.ReportItem comp in sectionContainer.Components)
			{
				{
					var t = comp as PageReportModel.Table;
					if (t != null)
					{
						this.ProcessTable(t);
						//  skip to the next iteration and inspect the next item/s
						continue;
					}
				}
				{
					var cont = comp as PageReportModel.IReportComponentContainer;
					if (cont == null)
					{
						continue;
					}
					//  verify overlapping
					this.ProcessComponentsOverlapping(cont);
				}
			}
		}

		/// <summary>
		/// Validates a report container.
		/// </summary>
		/// <param name="container">Container to validate.</param>
		private void ProcessComponents(PageReportModel.IReportComponentContainer container)
		{
			// Validates depth first in document order: each item before its children.
			foreach (PageReportModel.IReportComponent comp in container.Components)
			{
				PageReportModel.IValidateable validateable = comp as PageReportModel.IValidateable;

				this.ValidateItem(validateable);

				if (comp is PageReportModel.IReportComponentContainer cont)
				{
					this.ProcessComponents(cont);
				}
			}
		}

		/// <summary>
		/// Validates a Rom element.
		/// </summary>
		/// <param name="item">The element to validate</param>
		private void ValidateItem(PageReportModel.IValidateable item)
		{
			//  cache the current Count of entries
			int position = _entries.Count;
			//  if item is null then skip
			if (item != null)
			{
				// Only report components are pushed, but Pop always runs. A validateable object
				// that is not a component would pop its caller's entry from the stack.
				if (item is PageReportModel.IReportComponent)
				{
					this._context.ComponentStack.Push(item as PageReportModel.IReportComponent);
				}

				// The finally block keeps the stack balanced even when Validate throws.
				try
				{
					//  add any entries
					_entries.AddRange(item.Validate(this._context));
				}
				finally
				{
					this._context.ComponentStack.Pop();
				}

				//  look for new errors
				if (this._context.Mode == ValidationMode.DesignTime && _entries.Count > position)
				{
					// throw exception for any new errors
					this.CheckForErrors(position);
				}
			}
		}

		/// <summary>
		/// Validates a segment of entries
		/// </summary>
		/// <param name="position">The position in the entries to consider the first one</param>
		private void CheckForErrors(int position)
		{
			int i = position;
			while (i < _entries.Count)
			{
				this.ValidateEntry(_entries[i] as ValidationEntry);
				i++;
			}
		}

		/// <summary>
		/// Validates an entry.
		/// </summary>
		/// <param name="entry">Entry to validate.</param>
		internal void ValidateEntry(ValidationEntry entry)
		{
			if (entry == null)
			{
				// skip it
				return;
			}
			// Warnings, information entries and errors with no exception are kept but never
			// thrown.
			if (entry.Severity == Severity.Error)
			{
				// throw it if we are in strict mode
				if (entry.Exception != null)
				{
					throw entry.Exception;
				}
			}
		}

		/// <summary>
		/// The validation entries
		/// </summary>
		public ValidationEntry[] ValidationEntries
		{
			get
			{
				return this._validationEntries;
			}
		}
	}

}

/*
 * Validates a report by walking its component tree twice. The first pass asks every IValidateable
 * component for entries, passing one shared ValidationContext. The second pass compares report
 * items that share a container for overlap. Entries gather in _entries and are copied into
 * ValidationEntries only at the end of Validate. In Runtime mode, an Error entry makes validation
 * throw that entry's Exception at once, so later items are not validated.
 */
namespace GrapeCity.QuaveRen.PageReportModel
{
	using GrapeCity.QuaveRen.Rdl;
	using GrapeCity.QuaveRen.Rdl.Tools;
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Diagnostics.CodeAnalysis;

	/// <summary>
	/// Validates the report.
	/// </summary>
	public sealed class Validator
	{
		#region Fields (3)

		private readonly ValidationContext _context;
		/// <summary>
		/// Stays empty until Validate runs, then is replaced by a fresh copy at the end of each
		/// Validate that completes.
		/// </summary>
		private ValidationEntry[] _validationEntries = new ValidationEntry[0];
		private readonly System.Collections.ArrayList _entries = new System.Collections.ArrayList();
		#endregion Fields

		#region Constructors (1)

		internal Validator(ValidationContext context)
		{
			_context = context;
		}
		#endregion Constructors

		#region Properties (3)

		/// <summary>
		/// Creates the validator.
		/// </summary>
		/// <returns></returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static Validator Create()
		{
			// The parameterless overload uses design-time mode, where Error entries are collected
			// rather than thrown.
			return new Validator(new ValidationContext(ValidationMode.DesignTime));
		}

		/// <summary>
		/// Creates the validator.
		/// </summary>
		/// <returns></returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static Validator Create(ValidationMode mode)
		{
			return new Validator(new ValidationContext(mode));
		}

		/// <summary>
		/// Gets the entries collected by the last validation.
		/// </summary>
		/// <value>The validation entries.</value>
		public ValidationEntry[] ValidationEntries
		{
			get
			{
				return _validationEntries;
			}
		}

		#endregion Properties

		#region Methods (6)

		/// <summary>
		/// Validates the report.
		/// </summary>
		public void Validate(Report report)
		{
			if (report != null)
			{
				// The report itself is validated before its descendants, so its entries come first
				// in the list.
				ValidateItem(report as IValidateable);
				ProcessComponents(report);
				ProcessComponentsOverlapping(report);
			}
			else
			{
				throw new ArgumentNullException("report");
			}

			// The copy is made only after all passes; if a Runtime error is thrown, this array
			// keeps its previous contents.
			_validationEntries = new ValidationEntry[_entries.Count];
			_entries.CopyTo(_validationEntries, 0);
		}

		/// <summary>
		/// Determines whether the report item overlapps another report items.
		/// </summary>
		/// <param name="container"></param>
		private void ProcessComponentsOverlapping(IReportComponentContainer container)
		{
			if (container == null) return;
			// Only this container's own report items go into the list; nested containers are
			// checked by recursion, so overlap is compared among siblings only.
			var items = new List<ReportItem>(container.Components.Count);
			foreach (IReportComponent component in container.Components)
			{
				if (component is ReportItem reportItem)
				{
					items.Add(reportItem);

					// A table is still compared with its siblings, but its contents are handled
					// section by section through ProcessTable; custom report items are not
					// descended into.
					if (reportItem is Table)
					{
						ProcessTable(reportItem as Table);
						continue;
					}
					if (reportItem is CustomReportItem)
					{
						continue;
					}
				}
				if (component is IReportComponentContainer subContainer)
				{
					ProcessComponentsOverlapping(subContainer);
				}
			}

			// Order report items by Z-Index
			items.Sort((first, second) => second.ZIndex.CompareTo(first.ZIndex));

			// Take the last item and compare it with the remaining items
			while (items.Count > 0)
			{
				// The descending ZIndex sort puts the lowest item last. Each pass takes that item
				// and compares it with every item still left. For ZIndex 3, 2, 1 this yields the
				// pairs (1,2), (1,3) and (2,3), each pair once.
				ReportItem topItem = items[items.Count - 1];
				items.RemoveAt(items.Count - 1);

				for (int i = items.Count - 1; i >= 0; i--)
				{
					ReportItem otherItem = items[i];

					if (topItem.AreItemsOverlapped(otherItem))
					{
						var informationMessage = string.Format(Rdl.AssemblyResources.Resources.ReportItemOverlapping,
							topItem.GetReportItemTypeName(), topItem.Name, otherItem.GetReportItemTypeName(), otherItem.Name);
						// Overlap is only Information, so it never triggers CheckForErrors.
						_entries.Add(new ValidationEntry(Severity.Information, informationMessage, topItem));
					}
				}
			}
		}

		private void ProcessTable(Table table)
		{
			ProcessTableSection(table.Header);

			if (table.TableGroups != null)
			{
				foreach (TableGroup group in table.TableGroups)
				{
					ProcessTableSection(group.Header);
					ProcessTableSection(group.Footer);
				}
			}

			ProcessTableSection(table.Details);
			ProcessTableSection(table.Footer);
		}

		private void ProcessTableSection(IReportComponentContainer sectionContainer)
		{
			if (sectionContainer == null) return;
			
			// Nested tables recurse through ProcessTable, and other containers in a section get
			// their own overlap pass.
			foreach (ReportItem sectionReportItem in sectionContainer.Components)
			{
				if (sectionReportItem is Table table)
				{
					ProcessTable(table);
					continue;
				}
				if (sectionReportItem is IReportComponentContainer subContainer)
				{
					ProcessComponentsOverlapping(subContainer);
				}
			}
		}

		private void ProcessComponents(IReportComponentContainer container)
		{
			foreach (IReportComponent component in container.Components)
			{
				ValidateItem(component as IValidateable);

				if (component is IReportComponentContainer subContainer)
				{
					ProcessComponents(subContainer);
				}
			}
		}

		private void ValidateItem(IValidateable item)
		{
			// Marks where this item's entries start, so CheckForErrors looks only at the new ones.
			int index = _entries.Count;
			if (item != null)
			{
				if (item is IReportComponent)
				{
					_context.ComponentStack.Push((IReportComponent)item);
				}

				try
				{
					_entries.AddRange(item.Validate(_context));
				}
				finally
				{
					// Sits in finally so the component pushed above is removed even when Validate
					// throws.
					_context.ComponentStack.Pop();
				}

				if (_context.Mode == ValidationMode.Runtime && _entries.Count > index)
				{
					this.CheckForErrors(index);
				}
			}
		}

		private void CheckForErrors(int position)
		{
			// Throws the Exception of the first Error entry found among the new entries.
			for (var i = position; i < _entries.Count; i++)
				if (_entries[i] is ValidationEntry entry && entry.Severity == Severity.Error)
					throw (entry.Exception);
		}

		#endregion Methods
	}
}

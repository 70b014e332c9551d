using System;
using System.Collections.Generic;
using System.ComponentModel;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.QuaveRen.Rdl.Design;
using System.Linq;
using GrapeCity.QuaveRen.Rdl.AssemblyResources;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>
	/// Represents TableGroup element.
	/// </summary>
	[ToolboxItem(false)]
	public sealed class TableGroup : ReportComponent, IReportComponentContainer, IScopeDefinition
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="TableGroup"/> class.
		/// </summary>
		public TableGroup()
		{
			// The default header and footer are parented here because the setters, which do this
			// for later values, are bypassed by the field initializers.
			_header.Parent = this;
			_footer.Parent = this;
		}

		private Grouping _grouping = new Grouping();
		private readonly SortByCollection _sorting = new SortByCollection();
		private Header _header = new Header();
		private Footer _footer = new Footer();
		private Visibility _visibility = new Visibility();
		private bool _preventOrphanedFooter = true;

		/// <summary>
		/// Gets or sets grouping.
		/// </summary>
		/// <value>
		/// The table grouping.
		/// </value>
		public Grouping Grouping
		{
			get => _grouping;
			set => _grouping = value;
		}

		/// <summary>
		/// Gets collection of sorting.
		/// </summary>
		public SortByCollection Sorting => _sorting;

		/// <summary>
		/// Gets or sets header.
		/// </summary>
		/// <value>
		/// The header of TableGroup.
		/// </value>
		public Header Header
		{
			get => _header;
			set
			{
				_header = value;
				if (_header != null) _header.Parent = this;
			}
		}

		/// <summary>
		/// Gets or sets footer.
		/// </summary>
		/// <value>
		/// The footer of TableGroup.
		/// </value>
		public Footer Footer
		{
			get => _footer;
			set
			{
				_footer = value;
				if (_footer != null) _footer.Parent = this;
			}
		}

		/// <summary>
		/// Gets or sets visibility.
		/// </summary>
		public Visibility Visibility
		{
			get => _visibility;
			set => _visibility = value;
		}

		/// <summary>
		/// Gets ReportComponentCollection of TableGroup (this method is only for internal use.
		/// Use Header and Footer properties to work with TableGroup content).
		/// </summary>
		/// <value>
		/// The collection of <see cref="ReportComponent"/>.
		/// </value>
		public ReportComponentCollection Components
		{
			get
			{
				List<IReportComponent> children = new List<IReportComponent>();

				// Only a header or footer that still has a parent is reported as a child, so a
				// detached one is left out of the designer tree.
				if (_header != null)
				{
					if (_header.Parent != null)
					{
						children.Add(_header);
					}
				}

				if (_footer != null)
				{
					if (_footer.Parent != null)
					{
						children.Add(_footer);
					}
				}

				return new ReportComponentCollection(children.ToArray());
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether all items in the group should be kept together on one page.
		/// </summary>
		/// <value>
		/// <c>true</c> if all items in the group should be keep together on one page; otherwise, <c>false</c>.
		/// </value>
		public bool KeepTogether { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether to prevent orphaned footer. This will prevent
		/// table header from rendering with a footer on the bottom of other page.
		/// </summary>
		/// <value>
		/// <b>true</b> if prevent footer is orphaned; otherwise, <b>false</b>.
		/// </value>
		public bool PreventOrphanedFooter
		{
			get => _preventOrphanedFooter;
			set
			{
				if (_preventOrphanedFooter != value)
				{
					_preventOrphanedFooter = value;
				}
			}
		}

		string IScopeDefinition.ScopeName => Grouping == null ? string.Empty : Grouping.Name;

		/// <summary>
		/// Groups nest in collection order: the first group's parent scope is the table itself, and
		/// each later group's parent is the group just before it.
		/// </summary>
		IScopeDefinition IScopeDefinition.ParentScope
		{
			get
			{
				var table = Parent as Table;
				if (table != null)
				{
					if (table.TableGroups != null)
					{
						var index = table.TableGroups.IndexOf(this);
						if (index > 0)
						{
							return table.TableGroups[index - 1];
						}
					}
				}
				// With no parent table this returns null; for the first group (index 0) it returns
				// the table.
				return table;
			}
		}

		System.Collections.IEnumerable IScopeDefinition.ChildScopes
		{
			get
			{
				// The while loop runs at most once, so only the immediately following group is a
				// child scope, never the ones after it.
				List<IScopeDefinition> scopes = new List<IScopeDefinition>();
				var tableGroup = GetNextTableGroup();
				while (tableGroup != null)
				{
					scopes.Add(tableGroup);
					tableGroup = null; // NOTE: break!!!
				}

				// Items in the header and footer rows that define their own scope are also
				// children of this group.
				foreach (ReportItem value in ((IScopeDefinition)this).ReportItemsInScope)
				{
					if (value is IScopeDefinition)
					{
						scopes.Add(value as IScopeDefinition);
					}
				}

				return scopes;
			}
		}

		/// <summary>
		/// Returns the group after this one in the parent table, or null if this is the last group
		/// or there is no parent table.
		/// </summary>
		private TableGroup GetNextTableGroup()
		{
			TableGroup group = null;
			Table t = Parent as Table;
			while (t != null)
			{
				// IndexOf returns -1 when this group is not in the collection, which gives index
				// 0; this group then reports the table's first group as the next one.
				var iindex = t.TableGroups.IndexOf(this) + 1;
				if (iindex >= 0 && iindex < t.TableGroups.Count)
				{
					group = t.TableGroups[iindex];
				}
				t = null;
			}
			return group;
		}

		System.Collections.IEnumerable IScopeDefinition.ReportItemsInScope
		{
			get
			{
				List<ReportItem> collection = new List<ReportItem>();

				// A null Header or Footer, which their setters accept, contributes no items.
				if (Header != null)
				foreach (ReportItem item in TableRowCollection.ReportItemsFromTableRows(Header.TableRows))
				{
					collection.Add(item);
				}

				if (Footer != null)
				foreach (ReportItem item in TableRowCollection.ReportItemsFromTableRows(Footer.TableRows))
				{
					collection.Add(item);
				}

				return collection;
			}
		}

		/// <summary>
		/// Validates current <see cref="TableGroup" /> object and all its child items.
		/// </summary>
		/// <param name="context">The current <see cref="ValidationContext" />.</param>
		/// <returns>Collection of <see cref="ValidationEntry" />.</returns>
		/// <exception cref="ArgumentNullException">The context cannot be null.</exception>
		public ValidationEntry[] Validate(ValidationContext context)
		{
			if (context == null) throw new ArgumentNullException(nameof(context));
			List<ValidationEntry> validationEntries = new List<ValidationEntry>();

			// A group needs a name and at least one group expression; a single expression that is
			// an empty string counts as none.
			if (Grouping == null || string.IsNullOrEmpty(Grouping.Name) || IsNullOrEmptyGroupExpression())
			{
				var mes = string.Format(Resources.RequiredPropertyIsNull, GetType().Name, "Grouping");
				validationEntries.Add(new ValidationEntry(Severity.Error, mes, new InvalidOperationException(mes), this));
			}
			else
			{
				// When the check above passes, the name is non-empty, so Grouping.Validate always
				// runs here.
				if (Grouping.Name.Length > 0 || Grouping.GroupExpressions.Count > 0 || Grouping.Filters.Count > 0)
				{
					validationEntries.AddRange(Grouping.Validate(context));
				}
			}

			validationEntries.AddRange(_visibility.Validate(context));
			validationEntries.AddRange(_sorting.Validate(context));

			return validationEntries.ToArray();
		}

		/// <summary>
		/// Returns true when there is no grouping, no expressions, or exactly one expression that
		/// is an empty string. Two or more expressions are never treated as empty, even if all are
		/// blank.
		/// </summary>
		private bool IsNullOrEmptyGroupExpression()
		{
			if (Grouping == null)
			{
				return true;
			}
			if (Grouping.GroupExpressions.Count == 0)
			{
				return true;
			}
			if (Grouping.GroupExpressions.Count == 1)
			{
				return Grouping.GroupExpressions[0].IsEmptyString;
			}
			return false;
		}

		internal Enterprise.Data.Expressions.ExpressionInfo[] GetExpressions()
		{
			// Order: the visibility Hidden expression, then sort expressions, grouping, header row
			// visibility and footer row visibility. A null grouping, header or footer contributes
			// nothing.
			return new Enterprise.Data.Expressions.ExpressionInfo[] { Visibility.Hidden }
				.Concat(Sorting.Select(s => s.SortExpression))
				.Concat(Grouping?.GetExpressions() ?? Enumerable.Empty<Enterprise.Data.Expressions.ExpressionInfo>())
				.Concat(Header?.GetExpressions() ?? Enumerable.Empty<Enterprise.Data.Expressions.ExpressionInfo>())
				.Concat(Footer?.GetExpressions() ?? Enumerable.Empty<Enterprise.Data.Expressions.ExpressionInfo>())
				.ToArray();
		}
	}
}

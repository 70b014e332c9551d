using GrapeCity.QuaveRen.Core.Rdl.Serialization;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.Enterprise.Data.Expressions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>
	/// The ReportItem object contains properties common to all items that appear on A report.
	/// </summary>
	[Guid("A95FEEC8-DCC3-4daa-90BA-945B4B6D28B9")]
	public abstract class ReportItem : ReportComponent, IExpressionProvider, IValidateable
	{
		private string _name = ""; // default "" (no name)
		private Length _top; // default zero
		private Length _left; // default zero
		private Length _height; // default zero
		private Length _width; // default zero
		private int _zIndex; // default zero
		private string _linkToChild = ""; // default ""
		private string _dataElementName = ""; // default ""
		private DataElementOutput _dataElementOutput;
		internal bool KeepTogetherDefault;

		/// <summary>
		/// Name of the report item.
		/// </summary>
		public string Name
		{
			get { return _name; }
			// Null is stored as an empty string, so Name is never null.
			set { _name = value ?? ""; }
		}

		string IExpressionProvider.Name
		{
			get { return Name; }
		}

		/// <summary>
		/// The distance from the top edge of the report body to the top edge of the item.
		/// </summary>
		public Length Top
		{
			get { return _top; }
			set
			{
				// Position and size setters validate before storing, so a rejected value leaves
				// the old one in place.
				Validator2.ValidateLength(value);
				_top = value;
			}
		}

		/// <summary>
		/// The distance from the left edge of the report body to the
		/// left edge of the report item.
		/// </summary>
		public Length Left
		{
			get { return _left; }
			set
			{
				Validator2.ValidateLength(value);
				_left = value;
			}
		}

		/// <summary>
		/// Height of the report item.
		/// </summary>
		public virtual Length Height
		{
			get { return _height; }
			set
			{
				Validator2.ValidateLength(value);
				_height = value;
			}
		}

		/// <summary>
		/// Width of the report item.
		/// </summary>
		public virtual Length Width
		{
			get { return _width; }
			set
			{
				Validator2.ValidateLength(value);
				_width = value;
			}
		}

		/// <summary>
		/// Defines an integer that determines the stacking order for this
		/// item relative to other items within the report.
		/// ZIndex = 0 is the lowest and largest the bigger the number.
		/// </summary>
		public int ZIndex
		{
			get { return _zIndex; }
			set
			{
				Validator2.ValidateInteger(value);
				_zIndex = value;
			}
		}

		/// <summary>
		/// Style information for this item.
		/// </summary>
		public Style Style { get; set; } = new Style();

		/// <summary>
		/// Action information for a report item.
		/// </summary>
		public Action Action { get; set; } = new Action();

		/// <summary>
		/// ToolTip for the report item.
		/// </summary>
		public ExpressionInfo ToolTip { get; set; } = ExpressionInfo.EmptyString;

		/// <summary>
		/// Visibility of the report item.
		/// </summary>
		public Visibility Visibility { get; set; } = new Visibility();

		/// <summary>
		/// Name of the bookmark to associate with this item.
		/// </summary>
		public ExpressionInfo Label { get; set; } = ExpressionInfo.EmptyString;

		/// <summary>
		/// Bookmark of the report item.
		/// </summary>
		public ExpressionInfo Bookmark { get; set; } = ExpressionInfo.EmptyString;

		/// <summary>
		/// Specifies a name to assign to the item in the XML of any rendered
		/// reports so the item can be identified by software that is processing
		/// the data provided from the report.
		/// </summary>
		public string LinkToChild
		{
			get { return _linkToChild; }
			set { _linkToChild = value ?? ""; }
		}

		/// <summary>
		/// Specifies a name to assign to the item in the XML of any rendered reports so the
		/// item can be identified by software that is processing the data provided from the report.
		/// </summary>
		public string DataElementName
		{
			get { return _dataElementName; }
			set { _dataElementName = value ?? ""; }
		}

		/// <summary>
		/// Specifies whether or not to include the item in the XML of any Page Reports so the
		/// item can be identified by software that is processing the data provided from the report.
		/// </summary>
		public DataElementOutput DataElementOutput
		{
			get { return _dataElementOutput; }
			set
			{
				// The value must be a defined DataElementOutput member before it is stored.
				Validator2.ValidateEnum(value, typeof(DataElementOutput));
				_dataElementOutput = value;
			}
		}

		/// <summary>
		/// Valid only for Line, Textbox, Subreport, and CustomReportItem members. If true,
		/// QuaveRen attempts to keep instances of the report element together on the
		/// page. If the item does not fit in the remainder of the page, the entire item is
		/// instantiated on the next page. For Subreport elements, QuaveRen attempts to
		/// keep the first row of the table with the header. By default, the value is false.
		/// </summary>
		public bool KeepTogether { get; set; }

		/// <summary>
		/// Custom properties information for a report item.
		/// </summary>
		public Custom Custom { get; set; } = new Custom();

		/// <summary>
		/// Name of the report item layer.
		/// </summary>
		public string LayerName { get; set; } = DefaultLayerName;

		/// <summary>
		/// Default layer name.
		/// </summary>
		public const string DefaultLayerName = "default";

		internal const bool DefaultKeepTogether = false;

		/// <summary>
		/// Null expressions are dropped from the result, so callers get only the style, ToolTip,
		/// Label, Bookmark and Visibility.Hidden expressions that are set.
		/// </summary>
		public virtual ExpressionInfo[] GetExpressions()
		{
			return Style.GetExpressions().Concat(new[]
			{
				ToolTip,
				Label,
				Bookmark,
				Visibility.Hidden,
			}).Where(x => !ReferenceEquals(x, null)).ToArray();
		}

		/// <summary>
		/// Validates the contents of the report item.
		/// </summary>
		/// <param name="context">The validation context.</param>
		/// <returns>The list of validation errors.</returns>
		public virtual ValidationEntry[] Validate(ValidationContext context)
		{
			// Validation collects every rule failure into one array instead of stopping at the
			// first.
			if (context == null) throw new ArgumentNullException(nameof(context));

			var errors = new List<ValidationEntry>();

			// Name: s:ReportItemIdentifier
			if (!context.NameValidator.ValidateName(Name, NameType.Control))
			{
				string error = string.Format(Rdl.AssemblyResources.Resources.bcbj, Name);
				errors.Add(new ValidationEntry(Severity.Error, error, new InvalidOperationException(error), this));
			}

			// Label: s:Expression (?)
			ExpressionValidator.von(Label, errors, context,
				"InvalidReportItemExpression", new object[] { GetType().Name, nameof(Label), Label }, this);
			// ToolTip: s:Expression (?)
			ExpressionValidator.von(ToolTip, errors, context,
				"InvalidReportItemExpression", new object[] { GetType().Name, nameof(ToolTip), ToolTip }, this);
			// Bookmark: s:Expression (?)
			ExpressionValidator.von(Bookmark, errors, context,
				"InvalidReportItemExpression", new object[] { GetType().Name, nameof(Bookmark), Bookmark }, this);

			errors.AddRange(Action.Validate(context));

			// Only items that carry a bookmark link or a drillthrough report name are checked
			// against being placed in a page header or footer.
			if (!Action.BookmarkLink.IsEmptyString || !Action.Drillthrough.ReportName.IsEmptyString)
			{
				if (ExpressionValidator.vom(Parent, context, Name))
				{
					var parent = Parent;
					if (parent != null && ExpressionValidator.voc(parent, typeof(PageHeaderFooter)))
					{
						string error = string.Format(Rdl.AssemblyResources.Resources.bcdc, Name);
						errors.Add(new ValidationEntry(Severity.Error, error, new InvalidOperationException(error), this));
					}
				}
			}

			// Item may not have a Visibility.ToggleItem and be contained in a header or footer.
			if (Visibility.ToggleItem.Length > 0)
			{
				var parent = Parent;
				if (parent != null)
				{
					if (ExpressionValidator.voc(parent, typeof(PageHeaderFooter)))
					{
						string error = string.Format(Rdl.AssemblyResources.Resources.bchn, Name);
						errors.Add(new ValidationEntry(Severity.Error, error, new InvalidOperationException(error), this));
					}
					if (ExpressionValidator.vom(Parent, context, this.Visibility.ToggleItem))
					{
						string error = string.Format(Rdl.AssemblyResources.Resources.bcho, Name);
						errors.Add(new ValidationEntry(Severity.Error, error, new InvalidOperationException(error), this));
					}
				}
			}

			errors.AddRange(Visibility.Validate(context));
			errors.AddRange(Style.Validate(context));
			return errors.ToArray();
		}

		/// <summary>
		/// Returns true when a sibling data region under the same parent has the given name; an
		/// item with no parent gives false.
		/// </summary>
		private bool DataRegionInReportItemCollection(string repeatWith)
		{
			if (Parent == null)
			{
				return false;
			}

			foreach (var o in Parent.Components)
			{
				if (o is DataRegion dataRegion)
				{
					if (dataRegion.Name == repeatWith)
					{
						return true;
					}
				}
			}
			return false;
		}
	}

	/// <summary>
	/// The Action object defines what will happen
	/// when the report consumer clicks the report item.
	/// </summary>
	[System.Serializable]
	public sealed class Action : IValidateable
	{
		private ExpressionInfo _hyperlink = ExpressionInfo.EmptyString;
		private readonly Drillthrough _drillThrough = new Drillthrough();
		private ExpressionInfo _bookmarkLink = ExpressionInfo.EmptyString;

		/// <summary>
		/// Initializes a new instance of the Action class.
		/// </summary>
		public Action()
		{
		}

		/// <summary>
		/// The URL to jump to when the report item is triggered.
		/// </summary>
		/// <remarks>This property overrides the existing URL for the document server, if one is set.</remarks>
		public ExpressionInfo Hyperlink
		{
			get { return _hyperlink; }
			set { _hyperlink = value; }
		}

		/// <summary>
		/// Gets a set of properties that govern drill through reports when the action is triggered.
		/// </summary>
		public Drillthrough Drillthrough
		{
			get { return _drillThrough; }
		}

		/// <summary>
		/// Sets an action to create an internal hyperlink in the report. When the action is triggered,
		/// the consumer navigates to the report item specified in the expression that is set as the value of the action.
		/// </summary>
		/// <remarks>
		/// This action is not valid if the Action.Hyperlink property is set or the Action.Drillthrough.ReportName is specified.
		/// </remarks>
		public ExpressionInfo BookmarkLink
		{
			get
			{
				return this._bookmarkLink;
			}
			set
			{
				this._bookmarkLink = value;
			}
		}

		/// <summary>
		/// Validates action
		/// </summary>
		public ValidationEntry[] Validate(ValidationContext context)
		{
			if (context == null) throw new ArgumentNullException("context");

			var errors = new List<ValidationEntry>();

			ExpressionValidator.von(BookmarkLink, errors, context,
				"InvalidUnnamedElementExpression", new object[] { "Action", "BookmarkLink", BookmarkLink }, this);
			ExpressionValidator.von(Hyperlink, errors, context,
				"InvalidUnnamedElementExpression", new object[] { "Action", "Hyperlink", Hyperlink }, this);

			// A bookmark link and a drillthrough report name are not allowed together; setting
			// both adds one error.
			if (BookmarkLink != null && !BookmarkLink.IsEmptyString)
			{
				if (!Drillthrough.ReportName.IsEmptyString)
				{
					var error = Rdl.AssemblyResources.Resources.bcdd;
					errors.Add(new ValidationEntry(Severity.Error, error, new InvalidOperationException(error), this));
				}
			}

			// check Drillthrough parameters
			errors.AddRange(Drillthrough.Validate(context));

			return errors.ToArray();
		}
	} // Action

	/// <summary>
	/// Represents a collection of report items.
	/// </summary>
	public class ReportItemCollection : System.Collections.IList, System.Collections.Generic.IList<ReportItem>
	{
		private readonly System.Collections.Generic.List<ReportItem> _list = new List<ReportItem>();

		/// <summary>
		/// Initializes a new instance of ReportItemCollection class.
		/// </summary>
		public ReportItemCollection()
		{
		}

		/// <summary>
		/// Initializes a new instance of ReportItemCollection class.
		/// Using the specified collection as a source for ReportItems.
		/// </summary>
		public ReportItemCollection(IEnumerable<ReportItem> items)
		{
			// Items taken from the source here raise no ItemAdded, because no handler can be
			// attached yet.
			_list.AddRange(items);
		}

		/// <summary>
		/// Gets or sets the item at the specified index.
		/// </summary>
		/// <param name="index">The index of the element to get or set.</param>
		/// <returns>Item at the specified index.</returns>
		public ReportItem this[int index]
		{
			get { return _list[index]; }
			set
			{
				_list[index] = value;
				// Replacing an item raises only ItemAdded with the slot's index; no ItemRemoved is
				// raised for the item it displaced.
				OnItemAdded(new ReportItemCollectionEventArgs(index, value));
			}
		}

		/// <summary>
		/// Gets the number of elements in the collection.
		/// </summary>
		/// <returns>The number of elements in the collection.</returns>
		public int Count
		{
			get { return _list.Count; }
		}

		/// <summary>
		/// Adds an item to the list.
		/// </summary>
		public void Add(ReportItem value)
		{
			AddInternal(value);
		}

		private int AddInternal(ReportItem value)
		{
			// The new item's index is the count before the add, so ItemAdded reports the position
			// it now occupies.
			int index = _list.Count;
			_list.Add(value);
			OnItemAdded(new ReportItemCollectionEventArgs(index, value));
			return index;
		}

		public void AddRange(IEnumerable<ReportItem> collection)
		{
			// A null collection is ignored rather than throwing; each element is added one by one,
			// so ItemAdded fires once per item.
			if (collection == null) return;
			foreach (ReportItem value in collection)
			{
				Add(value);
			}
		}

		public void Insert(int index, ReportItem value)
		{
			_list.Insert(index, value);
			OnItemAdded(new ReportItemCollectionEventArgs(index, value));
		}

		public bool Remove(ReportItem value)
		{
			// The index is taken before removal so the event can report where the item was. If the
			// item is absent, ItemRemoved is still raised, with index -1, and the method returns
			// false.
			int index = _list.IndexOf(value);
			bool result = _list.Remove(value);
			OnItemRemoved(new ReportItemCollectionEventArgs(index, value));
			return result;
		}

		public void RemoveAt(int index)
		{
			// The item is read before RemoveAt so the event can carry it; an out-of-range index
			// throws before anything is removed or raised.
			ReportItem value = _list[index];
			_list.RemoveAt(index);
			OnItemRemoved(new ReportItemCollectionEventArgs(index, value));
		}

		public virtual bool Contains(ReportItem value)
		{
			return _list.Contains(value);
		}

		System.Collections.Generic.IEnumerator<ReportItem> IEnumerable<ReportItem>.GetEnumerator()
		{
			return _list.GetEnumerator();
		}

		public System.Collections.IEnumerator GetEnumerator()
		{
			return _list.GetEnumerator();
		}

		/// <summary>
		/// Copies the elements of the Collection to a new array.
		/// </summary>
		public ReportItem[] ToArray()
		{
			return _list.ToArray();
		}


		#region ICollection Members

		/// <summary>
		/// Gets a value indicating whether access to the ICollection is synchronized (thread safe).
		/// </summary>
		public virtual bool IsSynchronized
		{
			get { return ((System.Collections.ICollection)_list).IsSynchronized; }
		}

		/// <summary>
		/// Copies the entire ICollection to a compatible one-dimensional Array,
		/// starting at the specified index of the target array.
		/// </summary>
		/// <param name="array">The one-dimensional Array that is the destination of the elements copied from ICollection. The Array must have zero-based indexing.</param>
		/// <param name="index">The zero-based index in array at which copying begins.</param>
		public virtual void CopyTo(Array array, int index)
		{
			((System.Collections.ICollection)_list).CopyTo(array, index);
		}

		/// <summary>
		/// Copies the entire collection to a compatible one-dimensional Array,
		/// starting at the specified index of the target array.
		/// </summary>
		/// <param name="array">The one-dimensional Array that is the destination of the elements copied from ICollection. The Array must have zero-based indexing.</param>
		/// <param name="index">The zero-based index in array at which copying begins.</param>
		public virtual void CopyTo(ReportItem[] array, int index)
		{
			_list.CopyTo(array, index);
		}

		/// <summary>
		/// Gets an object that can be used to synchronize access to the ICollection.
		/// </summary>
		public virtual object SyncRoot
		{
			get { return ((System.Collections.ICollection)_list).SyncRoot; }
		}

		/// <summary>
		/// Determines the index of a specific item in the collection.
		/// </summary>
		/// <param name="value">The object to locate in the collection.</param>
		/// <returns>The index of value if found in the collection; otherwise, -1.</returns>
		public virtual int IndexOf(ReportItem value)
		{
			return _list.IndexOf(value);
		}

		public bool IsReadOnly
		{
			get { return false; }
		}

		/// <summary>
		/// Removes all items from the ReportItemCollection.
		/// </summary>
		public void Clear()
		{
			// Clear raises no ItemRemoved events, so handlers tracking the collection are not told
			// which items left.
			_list.Clear();
		}

		public bool IsFixedSize
		{
			get { return false; }
		}

		#endregion


		#region IList Members

		object System.Collections.IList.this[int index]
		{
			get { return this[index]; }
			// A value that is not a ReportItem throws InvalidCastException here; the typed setter
			// then raises ItemAdded as usual.
			set { this[index] = (ReportItem)value; }
		}

		void System.Collections.IList.Insert(int index, object value)
		{
			// Routed through the typed Insert so it raises ItemAdded like every other add path.
			Insert(index, (ReportItem)value);
		}

		void System.Collections.IList.Remove(object value)
		{
			Remove((ReportItem)value);
		}

		bool System.Collections.IList.Contains(object value)
		{
			return _list.Contains((ReportItem)value);
		}

		int System.Collections.IList.IndexOf(object value)
		{
			return _list.IndexOf((ReportItem)value);
		}

		int System.Collections.IList.Add(object value)
		{
			// Routed through AddInternal so the non-generic Add returns the new index and raises
			// ItemAdded like the typed Add.
			return AddInternal((ReportItem)value);
		}

		#endregion


		public event ReportItemCollectionEventHandler ItemAdded;

		public event ReportItemCollectionEventHandler ItemRemoved;

		protected void OnItemAdded(ReportItemCollectionEventArgs args)
		{
			if (ItemAdded != null)
			{
				ItemAdded(this, args);
			}
		}

		protected void OnItemRemoved(ReportItemCollectionEventArgs args)
		{
			if (ItemRemoved != null)
			{
				ItemRemoved(this, args);
			}
		}

		/// <summary>
		/// Lookup is a case-sensitive, culture-invariant linear scan; with duplicate names the
		/// first match wins, and no match gives null.
		/// </summary>
		public ReportItem this[string name]
		{
			get
			{
				foreach (ReportItem ri in _list)
					if (string.Compare(name, ri.Name, false, System.Globalization.CultureInfo.InvariantCulture) == 0)
						return ri;
				return null;
			}
		}

		/// <summary>
		/// Sorting reorders items in place without raising any events.
		/// </summary>
		internal void Sort(IComparer<ReportItem> comparer)
		{
			_list.Sort(comparer);
		}
	}

	/// <summary>
	/// Provides data for ReportItemCollection events.
	/// </summary>
	public class ReportItemCollectionEventArgs : EventArgs
	{
		private readonly ReportItem _value;
		private readonly int _index;

		public ReportItemCollectionEventArgs(int index, ReportItem value)
		{
			_value = value;
			_index = index;
		}

		public ReportItem Value
		{
			get { return _value; }
		}

		public int Index
		{
			get { return _index; }
		}
	}
}

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
	/// <summary>
	/// Orders items for layout: top edge first, then items that break the page at their start, then
	/// height, left edge, width and layer name.
	/// </summary>
	internal class ReportItemComparer : IComparer<ReportItem>
	{
		private ReportItemComparer()
		{
		}

		public static readonly ReportItemComparer Instance = new ReportItemComparer();

		/// <summary>
		/// Compares two report items.
		/// </summary>
		/// <param name="x">The first ReportItem.</param>
		/// <param name="y">The second ReportItem.</param>
		/// <returns>x less than y; x greater than y; x equal to y.</returns>
		public int Compare(ReportItem x, ReportItem y)
		{
			// two same objects
			if (object.ReferenceEquals(x, y))
				return 0;

			// handle null left side
			if (x == null)
				return 0;

			// handle null right side
			if (y == null)
				return 0;

			// compare the two objects
			int result;
			result = x.Top.CompareTo(y.Top);
			if (result == 0)
				result = CompareByPageBreak(x, y);
			if (result == 0)
				result = x.Height.CompareTo(y.Height);
			if (result == 0)
				result = x.Left.CompareTo(y.Left);
			if (result == 0)
				result = x.Width.CompareTo(y.Width);
			if (result == 0)
				result = x.LayerName.CompareTo(y.LayerName);
			return result;
		}

		private static int CompareByPageBreak(ReportItem x, ReportItem y)
		{
			bool defValueY = IsPageBreakAtStart(y);
			bool defValueX = IsPageBreakAtStart(x);

			if (defValueX == defValueY)
			{
				return 0;
			}

			if (defValueX)
			{
				return -1;
			}

			return 1;
		}

		/// <summary>
		/// Only List, Container, Table, Matrix and Chart are checked for a page break; every other
		/// item type counts as having none.
		/// </summary>
		private static bool IsPageBreakAtStart(ReportItem reportItem)
		{
			if (reportItem is List)
			{
				return (reportItem as List).PageBreakAtStart;
			}

			if (reportItem is Container)
			{
				return (reportItem as Container).PageBreakAtStart;
			}

			if (reportItem is Table)
			{
				return (reportItem as Table).PageBreakAtStart;
			}

			if (reportItem is Matrix)
			{
				return (reportItem as Matrix).PageBreakAtStart;
			}

			if (reportItem is Chart)
			{
				return (reportItem as Chart).PageBreakAtStart;
			}

			return false;
		}
	}
}

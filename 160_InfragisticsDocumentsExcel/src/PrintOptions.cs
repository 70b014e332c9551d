using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

namespace Infragistics.Documents.Excel
{
	/// <summary>
	/// The page setup of a <see cref="Worksheet"/>: the settings every sheet has
	/// (<see cref="PrintOptionsBase"/>) and the manual page breaks.
	/// </summary>
	public partial class PrintOptions : PrintOptionsBase
	{
		private HorizontalPageBreakCollection horizontalPageBreaks;
		private VerticalPageBreakCollection verticalPageBreaks;

		/// <param name="worksheet">The worksheet the settings are for.</param>
		/// <param name="isOwnedByCustomView">True for the copy a custom view keeps.</param>
		internal PrintOptions(Worksheet worksheet, bool isOwnedByCustomView)
			: base(worksheet, isOwnedByCustomView)
		{
		}

		#region Properties

		/// <summary>The breaks above rows, in row order.</summary>
		public HorizontalPageBreakCollection HorizontalPageBreaks
		{
			get
			{
				if (this.horizontalPageBreaks == null)
					this.horizontalPageBreaks = new HorizontalPageBreakCollection(this);

				return this.horizontalPageBreaks;
			}
		}

		/// <summary>The breaks left of columns, in column order.</summary>
		public VerticalPageBreakCollection VerticalPageBreaks
		{
			get
			{
				if (this.verticalPageBreaks == null)
					this.verticalPageBreaks = new VerticalPageBreakCollection(this);

				return this.verticalPageBreaks;
			}
		}

		internal bool HasHorizontalPageBreaks
		{
			get { return this.horizontalPageBreaks != null && this.horizontalPageBreaks.Count > 0; }
		}

		internal bool HasVerticalPageBreaks
		{
			get { return this.verticalPageBreaks != null && this.verticalPageBreaks.Count > 0; }
		}

		internal Worksheet Worksheet
		{
			get { return (Worksheet)this.AssociatedSheet; }
		}

		#endregion // Properties

		#region Methods

		/// <summary>The page breaks are copied along with the base settings.</summary>
		internal override void InitializeFrom(PrintOptionsBase printOptions)
		{
			base.InitializeFrom(printOptions);

			PrintOptions source = printOptions as PrintOptions;
			if (source == null)
				return;

			if (this.horizontalPageBreaks != null)
				this.horizontalPageBreaks.ClearInternal();

			if (source.HasHorizontalPageBreaks)
			{
				foreach (HorizontalPageBreak pageBreak in source.horizontalPageBreaks)
					this.HorizontalPageBreaks.AddInternal((HorizontalPageBreak)pageBreak.Clone(), false);
			}

			if (this.verticalPageBreaks != null)
				this.verticalPageBreaks.ClearInternal();

			if (source.HasVerticalPageBreaks)
			{
				foreach (VerticalPageBreak pageBreak in source.verticalPageBreaks)
					this.VerticalPageBreaks.AddInternal((VerticalPageBreak)pageBreak.Clone(), false);
			}
		}

		/// <summary>Resets the settings and removes the page breaks.</summary>
		public override void Reset()
		{
			if (this.horizontalPageBreaks != null)
				this.horizontalPageBreaks.ClearInternal();

			if (this.verticalPageBreaks != null)
				this.verticalPageBreaks.ClearInternal();

			base.Reset();
		}

		/// <summary>Page breaks past the last row or column of the format can't be saved.</summary>
		internal override void VerifyFormatLimits(FormatLimitErrors limitErrors, WorkbookFormat testFormat)
		{
			base.VerifyFormatLimits(limitErrors, testFormat);

			if (this.HasHorizontalPageBreaks)
				this.horizontalPageBreaks.VerifyFormatLimits(limitErrors, Workbook.GetMaxRowCount(testFormat));

			if (this.HasVerticalPageBreaks)
				this.verticalPageBreaks.VerifyFormatLimits(limitErrors, Workbook.GetMaxColumnCount(testFormat));
		}

		#endregion // Methods
	}

	/// <summary>
	/// A manual page break: the row or column that starts a new page, and optionally the part of
	/// the other direction (a print area) the break is limited to.
	/// </summary>
	public abstract class PageBreak
	{
		private int id;
		private readonly int? min;
		private readonly int? max;
		private WorksheetRegion printArea;

		internal PageBreak(int id, int? min, int? max)
		{
			if (id < 0)
				throw new ArgumentOutOfRangeException("id");

			this.id = id;
			this.min = min;
			this.max = max;
			this.ManuallyCreated = true;
		}

		/// <summary>The index of the row or column the break comes before.</summary>
		internal int Id
		{
			get { return this.id; }
			set { this.id = value; }
		}

		/// <summary>The first column (or row) the break spans; null for the whole sheet.</summary>
		internal int? Min { get { return this.min; } }

		/// <summary>The last column (or row) the break spans; null for the whole sheet.</summary>
		internal int? Max { get { return this.max; } }

		/// <summary>True for a break the user inserted, as opposed to one Excel computed.</summary>
		internal bool ManuallyCreated { get; set; }

		/// <summary>True for a break a pivot table inserted.</summary>
		internal bool CreatedByPivotTable { get; set; }

		/// <summary>The print area the break is limited to; null when it spans the sheet.</summary>
		public WorksheetRegion PrintArea
		{
			get { return this.printArea; }
			internal set { this.printArea = value; }
		}

		internal PageBreak Clone()
		{
			return (PageBreak)this.MemberwiseClone();
		}

		/// <summary>Orders by index, then by the start of the span, whole-sheet breaks first.</summary>
		internal int CompareToHelper(PageBreak other)
		{
			if (other == null)
				return 1;

			int result = this.id.CompareTo(other.id);
			if (result != 0)
				return result;

			return (this.min ?? -1).CompareTo(other.min ?? -1);
		}

		public override bool Equals(object obj)
		{
			PageBreak other = obj as PageBreak;
			return other != null && other.GetType() == this.GetType() &&
				other.id == this.id && other.min == this.min && other.max == this.max;
		}

		public override int GetHashCode()
		{
			return this.id ^ ((this.min ?? -1) << 16) ^ (this.max ?? -1);
		}
	}

	/// <summary>Represents information about a vertical page break.</summary>
	public sealed class VerticalPageBreak : PageBreak, IComparable<VerticalPageBreak>
	{
		/// <param name="firstColumnOnPage">The page break appears left of the column.</param>
		public VerticalPageBreak(int firstColumnOnPage)
			: this(firstColumnOnPage, null, null) { }

		/// <param name="firstColumnOnPage">The page break appears left of the column.</param>
		/// <param name="printArea">The region the page break applies to.</param>
		/// <exception cref="ArgumentException"><paramref name="firstColumnOnPage"/> is not within the <paramref name="printArea"/>.</exception>
		public VerticalPageBreak(int firstColumnOnPage, WorksheetRegion printArea)
			: this(firstColumnOnPage,
				printArea != null ? printArea.FirstRow : (int?)null,
				printArea != null ? printArea.LastRow : (int?)null)
		{
			this.PrintArea = printArea;

			// The column must lie right of the print area's first column and no further right than
			// its last column.
			if (printArea != null &&
				(firstColumnOnPage <= printArea.FirstColumn || printArea.LastColumn < firstColumnOnPage))
			{
				throw new ArgumentException(
					Utilities.GetString("LE_ArgumentException_PB_MustBeWithinPrintArea"),
					"printArea");
			}
		}

		internal VerticalPageBreak(int firstColumnOnPage, int? min, int? max)
			: base(firstColumnOnPage, min, max) { }

		/// <summary>Returns the first column on the page.</summary>
		public int FirstColumnOnPage
		{
			get { return this.Id; }
		}

		int IComparable<VerticalPageBreak>.CompareTo(VerticalPageBreak other)
		{
			return this.CompareToHelper(other);
		}
	}

	/// <summary>
	/// The page breaks of one direction, kept in order of their index. Excel keeps at most 1026
	/// manual breaks of each direction.
	/// </summary>
	[DebuggerDisplay("Count = {Count}")]
	public abstract class PageBreakCollection<T> : ICollection<T>
		where T : PageBreak, IComparable<T>
	{
		internal const int MaxCount = 1026;

		private readonly PrintOptions owner;
		private readonly List<T> pageBreaks = new List<T>();

		internal PageBreakCollection(PrintOptions owner)
		{
			this.owner = owner;
		}

		#region Properties

		public int Count { get { return this.pageBreaks.Count; } }

		public T this[int index] { get { return this.pageBreaks[index]; } }

		bool ICollection<T>.IsReadOnly { get { return false; } }

		/// <summary>True for the breaks left of columns.</summary>
		internal abstract bool IsVertical { get; }

		internal Worksheet Worksheet { get { return this.owner.Worksheet; } }

		#endregion // Properties

		#region Methods

		/// <summary>Adds the break at its place in index order.</summary>
		/// <exception cref="ArgumentNullException">The break is null.</exception>
		/// <exception cref="ArgumentException">
		/// The break's print area is on another worksheet, the collection has the break already, or
		/// the break is past the last row or column.
		/// </exception>
		/// <exception cref="InvalidOperationException">The collection has the most breaks Excel allows.</exception>
		public void Add(T pageBreak)
		{
			this.AddInternal(pageBreak, true);
		}

		/// <summary>Adds the break at its place in index order; verifyBreak checks it first.</summary>
		internal void AddInternal(T pageBreak, bool verifyBreak)
		{
			if (pageBreak == null)
				throw new ArgumentNullException("pageBreak");

			if (verifyBreak)
			{
				if (pageBreak.PrintArea != null && pageBreak.PrintArea.Worksheet != this.Worksheet)
					throw new ArgumentException(Utilities.GetString("LE_ArgumentException_PB_PrintAreaFromOtherWorksheet"), "pageBreak");

				if (this.pageBreaks.Contains(pageBreak))
					throw new ArgumentException(Utilities.GetString("LE_ArgumentException_PB_AlreadyInCollection"), "pageBreak");

				Worksheet worksheet = this.Worksheet;
				if (worksheet != null)
				{
					int limit = this.IsVertical ? worksheet.Columns.MaxCount : worksheet.Rows.MaxCount;
					if (pageBreak.Id >= limit)
						throw new ArgumentException(Utilities.GetString("LE_ArgumentException_PB_OutOfRange"), "pageBreak");
				}

				if (this.pageBreaks.Count >= MaxCount)
					throw new InvalidOperationException(Utilities.GetString("LE_InvalidOperationException_PB_TooManyPageBreaks"));
			}

			int index = this.pageBreaks.BinarySearch(pageBreak);
			if (index < 0)
				index = ~index;

			this.pageBreaks.Insert(index, pageBreak);
		}

		public void Clear()
		{
			this.ClearInternal();
		}

		internal void ClearInternal()
		{
			this.pageBreaks.Clear();
		}

		public bool Contains(T pageBreak)
		{
			return this.pageBreaks.Contains(pageBreak);
		}

		public void CopyTo(T[] array, int arrayIndex)
		{
			this.pageBreaks.CopyTo(array, arrayIndex);
		}

		/// <summary>The number of breaks the user inserted.</summary>
		internal int GetManualBreakCount()
		{
			int count = 0;
			foreach (T pageBreak in this.pageBreaks)
			{
				if (pageBreak.ManuallyCreated)
					count++;
			}

			return count;
		}

		public bool Remove(T pageBreak)
		{
			return this.pageBreaks.Remove(pageBreak);
		}

		public void RemoveAt(int index)
		{
			this.pageBreaks.RemoveAt(index);
		}

		internal void VerifyFormatLimits(FormatLimitErrors limitErrors, int maxIndex)
		{
			foreach (T pageBreak in this.pageBreaks)
			{
				if (pageBreak.Id >= maxIndex)
				{
					limitErrors.AddError(Utilities.GetString("LE_FormatLimitError_PageBreakOutOfRange", pageBreak.Id));
					return;
				}
			}
		}

		public IEnumerator<T> GetEnumerator()
		{
			return this.pageBreaks.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return this.GetEnumerator();
		}

		#endregion // Methods
	}
}

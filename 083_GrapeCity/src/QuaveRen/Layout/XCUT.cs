namespace GrapeCity.QuaveRen.Layout
{
	internal static class LResult
	{
		private sealed class ResultImpl<TR> : IResult<TR>
		{
			/// <summary>
			/// Shared per type argument so that failures allocate nothing; its fields never change
			/// after construction.
			/// </summary>
			public static readonly ResultImpl<TR> FailInstance = new ResultImpl<TR>(0, default(TR), null);

			internal ResultImpl(int size, TR body, LFunc<TR> tail)
			{
				Size = size;
				Body = body;
				Tail = tail;
			}

			public int Size { get; private set; }

			public TR Body { get; private set; }

			public LFunc<TR> Tail { get; private set; }

			public bool IsFailed
			{
				get
				{
					// A result counts as failed only when size is 0, body is the default value and
					// there is no tail; this is exactly the shape of FailInstance.
					if (Size == 0 && Equals(Body, default(TR)))
						return L.IsZero(Tail);
					return false;
				}
			}

			public bool IsSplit => !L.IsZero(Tail);

			public bool IsCompleted
			{
				get
				{
					if (!IsFailed)
						return L.IsZero(Tail);
					return false;
				}
			}

			public bool IsPageBreak
			{
				get
				{
					// A page break is a split that carries no content: size 0 and a default body,
					// with the rest deferred to the tail.
					if (IsSplit && Size == 0)
						return Equals(Body, default(TR));
					return false;
				}
			}

			public bool IsPageBreakAfter
			{
				get
				{
					// A completed result has a zero tail; a non-null zero tail, as built by
					// PageBreakAfter, marks a break after the content, while a null tail marks
					// plain completion.
					if (IsCompleted)
						return Tail != null;
					return false;
				}
			}
		}

		public static IResult<TR> Complete<TR>(int size, TR slice) => new ResultImpl<TR>(size, slice, null);
		/// <summary>
		/// A split requires a remainder; passing null throws instead of silently producing a
		/// completed result.
		/// </summary>
		public static IResult<TR> Split<TR>(int size, TR slice, LFunc<TR> reminder) => (reminder != null)
		                                                                               	? new ResultImpl<TR>(size, slice, reminder)
		                                                                               	: throw new System.ArgumentNullException(nameof(reminder));
		public static IResult<TR> Fail<TR>() => ResultImpl<TR>.FailInstance;
		/// <summary>
		/// Chooses Complete for a null remainder, so callers need not check it before building the
		/// result.
		/// </summary>
		public static IResult<TR> SplitOrComplete<TR>(int size, TR slice, LFunc<TR> reminder) => (reminder == null) ? Complete(size, slice) : Split(size, slice, reminder);
		public static IResult<TR> PageBreak<TR>(LFunc<TR> tail) => Split(0, default(TR), tail);
		/// <summary>
		/// The tail is L.Zero rather than null, so the result is still completed but
		/// IsPageBreakAfter reports true.
		/// </summary>
		public static IResult<TR> PageBreakAfter<TR>(int size, TR head) => Split(size, head, L.Zero<TR>());
	}

	internal static class LayoutResultExt
	{
		/// <summary>
		/// Failed results and pure page breaks contribute no content to place.
		/// </summary>
		public static bool IsNotEmpty<T>(this IResult<T> lr) => !lr.IsFailed && !lr.IsPageBreak;
	}

	/// <summary>
	/// Utility functions.
	/// </summary>
	internal static class U
	{
		/// <summary>
		/// Creates a one-dimentional arrangement based on whether it is the first or last item
		/// in its collection.
		/// </summary>
		/// <param name="first"><see langword="true"/> if the item is the first in its collection; otherwise, <see langword="false"/>.</param>
		/// <param name="last"><see langword="true"/> if the item is the last in its collection; otherwise, <see langword="false"/>.</param>
		public static Arrangement CreateArrangement(bool first, bool last)
		{
			// Bit 0x1 marks first and 0x2 marks last, so an only item (first and last) yields 0x3.
			return (Arrangement) ((first ? 0x1 : 0x0) | (last ? 0x2 : 0x0));
		}
		
		/// <summary>
		/// Converts single-dimentional vertical <see cref="Arrangement"/> and single dimentional horizontal <see cref="Arrangement"/>
		/// into a single two-dimentional <see cref="Arrangement2"/>.
		/// </summary>
		/// <param name="vertical">Vertical one-dimentional <see cref="Arrangement"/>.</param>
		/// <param name="horizontal">Horizontal one dimentional <see cref="Arrangement"/>.</param>
		public static Arrangement2 CombineArrangements(Arrangement vertical, Arrangement horizontal)
		{
			// The argument order is vFirst, hFirst, vLast, hLast, which differs from the bit order
			// used inside CreateArrangement.
			return CreateArrangement((vertical & Arrangement.First) == Arrangement.First, 
				(horizontal & Arrangement.First) == Arrangement.First,
				(vertical & Arrangement.Last) == Arrangement.Last,
				(horizontal & Arrangement.Last) == Arrangement.Last); 
		}

		/// <summary>
		/// Create a two-dimentional arrangement based on given parameters. Each parameter represent whether an item is
		/// the first item in vertical or horizontal direction, or the last item.
		/// </summary>
		/// <param name="vFirst">Whether the item is the first item in the vertical direction.</param>
		/// <param name="hFirst">Whether the item is the first item in the horizontal direction.</param>
		/// <param name="vLast">Whether the item is the last item in the vertical direction.</param>
		/// <param name="hLast">Whether the item is the last item in the horizontal direction.</param>
		public static Arrangement2 CreateArrangement(bool vFirst, bool hFirst, bool vLast, bool hLast)
		{
			// Vertical flags take 0x10 and 0x20 and horizontal flags take 0x40 and 0x80, so a cell
			// first vertically and last horizontally yields 0x90.
			return (Arrangement2) ((vFirst ? 0x10 : 0x00) | (vLast ? 0x20 : 0x00) | (hFirst ? 0x40 : 0x00) | (hLast ? 0x80 : 0x00));
		}

		/// <summary>
		/// Maps the vertical bits back to the one-dimensional first and last flags; horizontal bits
		/// are dropped.
		/// </summary>
		public static Arrangement ExtractVertical(Arrangement2 arrangement2)
		{
			return CreateArrangement((arrangement2 & Arrangement2.VFirst) == Arrangement2.VFirst,
				(arrangement2 & Arrangement2.VLast) == Arrangement2.VLast);
		}
	}

	/// <summary>
	/// Represents a pair of <see cref="IFragment"/> and a position relative to
	/// to the origin of the a canvas which will hold it.
	/// </summary>
	internal struct CanvasFragmentItem
	{
		/// <summary>
		/// Position relative to the top-left coorner of the canvas.
		/// </summary>
		public readonly Point<int> Position;

		/// <summary>
		/// The <see cref="IFragment"/> to be rendered.
		/// </summary>
		public readonly IFragment Content;

		public CanvasFragmentItem(int left, int top, IFragment content) : this(new Point<int>(left, top), content)
		{
			// nothing here
		}

		public CanvasFragmentItem(Point<int> position, IFragment content)
		{
			Position = position;
			Content = content;
		}

		public override string ToString()
		{
			return string.Format("cfi {0}:{1} [{2}]", "{" + Position.X + "x" + Position.Y + "}", "{" + Content.Width + "x" + Content.Height + "}", Content);
		}
	}

	/// <summary>
	/// Represents an empty space of given dimentions in layout.
	/// </summary>
	internal sealed class EmptyFragment : Fragment
	{
		public EmptyFragment(object item) : base(item, 0, 0, Arrangement2.None)
		{
		}

		EmptyFragment() : base(null, 0, 0, Arrangement2.None)
		{
			// nothing here. used for static instance to avoid allocations.
		}

		EmptyFragment(int w, int h) : base(null, w, h, Arrangement2.None)
		{
			// nothing here
		}
		
		/// <summary>
		/// Shared zero-sized instance with no item, used to avoid allocations.
		/// </summary>
		public static readonly IFragment Instance = new EmptyFragment();

		public static EmptyFragment New(int w, int h) => new EmptyFragment(w, h);
	}

	/// <summary>
	/// Represents an area of given dimentions.
	/// </summary>
	internal sealed class FillFragment : Fragment
	{
		private FillFragment(object item, int w, int h, Arrangement2 arrangement) : base(item, w, h, arrangement)
		{
			
		}

		public static FillFragment New(object item, int w, int h, Arrangement2 arrangement = Arrangement2.None) => new FillFragment(item, w, h, arrangement);
	}

	/// <summary>
	/// Wraps another <see cref="IFragment"/> and indicates to which arrangements does it belong.
	/// </summary>
	internal sealed class ArrangedFragment : Fragment, IFragmentWrapper
	{
		public IFragment Content { get; private set; }

		/// <summary>
		/// Takes its size from the wrapped content, so the content must not be null.
		/// </summary>
		public ArrangedFragment(Arrangement2 arrangement, IFragment content) : base(null, content.Width, content.Height, arrangement)
		{
			Content = content;
		}
	}

	/// <summary>
	/// Wraps another <see cref="IFragment"/> which will be clipped by the dimentions from the original source
	/// to <see cref="Fragment.Width"/> and <see cref="Fragment.Height"/>.
	/// </summary>
	internal sealed class ClipFragment : Fragment, IFragmentWrapper
	{
		/// <summary>
		/// Always marked with every arrangement flag, whatever the wrapped content carries.
		/// </summary>
		public ClipFragment(object item, int width, int height, IFragment content) : base(item, width, height, Arrangement2.All)
		{
			Content = content;
		}

		/// <summary>
		/// Gets the wrapped content fragment.
		/// </summary>
		public IFragment Content { get; private set; }
	}

	/// <summary>
	/// Holds layout results per column together with row heights; the cell at row r and column c is
	/// the r-th cell of column c.
	/// </summary>
	internal sealed class GridFragment : Fragment
	{
		public int[] Heights => _heights;

		private readonly System.Collections.Generic.IList<L2.StripeLayoutResult<IFragment>> _columns;
		private readonly int[] _heights;
		private readonly System.Collections.Generic.IDictionary<int, GrapeCity.QuaveRen.Extensibility.Rendering.Components.ISectionRegion> _reportSections;

		public System.Collections.Generic.IList<L2.StripeLayoutResult<IFragment>> Columns => _columns;
		public int RowCount => _heights.Length;

		public GridFragment(object item, int width, int height, System.Collections.Generic.IList<L2.StripeLayoutResult<IFragment>> columns, int[] heights,
			System.Collections.Generic.IDictionary<int, GrapeCity.QuaveRen.Extensibility.Rendering.Components.ISectionRegion> reportSections = null)
			: base(item, width, height, Arrangement2.None)
		{
			this._columns = columns;
			_heights = heights;
			_reportSections = reportSections;
		}

		public System.Collections.Generic.IEnumerable<GridCell> GetCells(int row)
		{
			for (var col = 0; col < _columns.Count; col++)
			{
				yield return GetCell(row, col);
			}
		}

		public GridCell GetCell(int row, int col)
		{
			// Every column is expected to have a cell for each row index, including holes covered
			// by a span.
			var originalCell = _columns[col].Cells[row];
			// Positions covered by another cell's span return the shared empty cell of size 1 by
			// 1.
			if (originalCell.IsHole())
			{
				return GridCell.Empty;
			}

			// Spans are cut at the grid edge; a cell in the last of 5 rows with row span 3 reports
			// a span of 1.
			var rowSpan = System.Math.Min(originalCell.RowSpan, _heights.Length - row);
			var colSpan = System.Math.Min(originalCell.ColSpan, _columns.Count - col);

			// The previous arrangement supplies the vertical flags and the current one the
			// horizontal flags.
			var arrangement = U.CombineArrangements(originalCell.ArrangementPrev, originalCell.Arrangement);
			// With no flags set the body is returned as is, avoiding a wrapper allocation.
			var content = arrangement == 0
				? originalCell.Body
				: new ArrangedFragment(arrangement, originalCell.Body);
			
			return new GridCell(rowSpan, colSpan, content);
		}

		public GrapeCity.QuaveRen.Extensibility.Rendering.Components.ISectionRegion GetRowSection(int rowIndex)
		{
			// Rows without a recorded section, or grids built without sections, return null.
			if (_reportSections == null)
				return null;
			GrapeCity.QuaveRen.Extensibility.Rendering.Components.ISectionRegion section;
			if (!_reportSections.TryGetValue(rowIndex, out section)) return null;
			return section;
		}
	}

	internal sealed class GridCell
	{
		public readonly int RowSpan;
		public readonly int ColSpan;
		public readonly IFragment CellContent;

		public GridCell(int rowSpan, int colSpan, IFragment cellContent)
		{
			this.RowSpan = rowSpan;
			this.ColSpan = colSpan;
			this.CellContent = cellContent;
		}

		private static readonly GridCell __empty = new GridCell(1, 1, EmptyFragment.Instance);
		public static GridCell Empty { get { return __empty; } }
		/// <summary>
		/// Compares by reference, so only the shared instance counts as empty, not another cell of
		/// equal contents.
		/// </summary>
		public bool IsEmpty => this == __empty;
	}
}

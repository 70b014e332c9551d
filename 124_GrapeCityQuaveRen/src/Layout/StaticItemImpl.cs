/*
 * Lays out static items and shapes as pieces cut from a rectangle of fixed full size. Nested
 * L.Static calls supply the vertical and horizontal space and offset of each piece, and
 * StaticFragment records which part of the full item that piece shows. StaticContentRange exposes
 * the same range under another owner.
 */
using System;
using GrapeCity.QuaveRen.Export.Pdf;
using GrapeCity.QuaveRen.Export.Pdf.Page;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix;
using GrapeCity.QuaveRen.Layout;

namespace GrapeCity.QuaveRen.Layout
{
	/// <summary>
	/// Extensions methods required to provide essential measurements on report items during layouting.
	/// It is necessary to employ a messaging approach to support customization on the IReportItem objects types.
	/// </summary>
	internal static class StaticItemImpl
	{
		public static LFunc<LFunc<IFragment>> StaticItemLayout(this IReportItem item, Size<int> size, Size<int>? pageSize)
		{
			if (item == null)
			{
				throw new ArgumentNullException(nameof(item));
			}

			var pageWidth = pageSize?.Width;
			var pageHeight = pageSize?.Height;
			// The vertical call is outer and the horizontal inner, and both arrangements are
			// combined into the one fragment.
			return L.Static(size.Height, pageHeight, 0,
				(vArrangement, vspace, voffset) =>
					L.Static(size.Width, pageWidth, 0,
						(hArrangement, hspace, hoffset) =>
							new StaticFragment(
								item, size,
								U.CombineArrangements(vArrangement, hArrangement),
								hoffset, voffset, hspace, vspace)));
		}

		private sealed class StaticFragment : Fragment, IStaticContentRange
		{
			public StaticFragment(IReportItem item, Size<int> fullSize, Arrangement2 arrangement, int offsetX, int offsetY, int width, int height)
							: base(item, width, height, arrangement)
			{
				// The full size and offsets are stored only for a partial piece; for a whole item
				// the getters fall back to the fragment's own size and zero offsets.
				if (!Equals(fullSize, Size) || offsetX != 0 || offsetY != 0)
				{
					_range = new[] { fullSize.Width, fullSize.Height, offsetX, offsetY };
				}
			}

			public IReportItem Owner => (IReportItem)Item;

			public int ItemWidth => _range == null ? Width : _range[0];

			public int ItemHeight => _range == null ? Height : _range[1];

			public float StartHorzRange => _range == null ? 0 : _range[2];

			public float StartVertRange => _range == null ? 0 : _range[3];

			/// <summary>
			/// The end is -1 when the piece reaches the item's edge: a 300-wide item cut at offset
			/// 200 with width 100 ends at 300, not below 300, so -1, while offset 0 with width 200
			/// ends at 200.
			/// </summary>
			public float EndHorzRange
			{
				get
				{
					var res = StartHorzRange + Width;
					return res < ItemWidth ? res : -1;
				}
			}

			public float EndVertRange
			{
				get
				{
					var res = StartVertRange + Height;
					return res < ItemHeight ? res : -1;
				}
			}

			/// <summary>
			/// A piece is complete in a direction only when it starts at zero and reaches the edge.
			/// </summary>
			public bool CompleteItemHorizontally => StartHorzRange==0 && EndHorzRange == -1;

			public bool CompleteItemVertically => StartVertRange==0 && EndVertRange == -1;

			private readonly int[] _range;
		}
	}

	/// <summary>
	/// Wraps another range, reporting a new owner while passing every measurement through
	/// unchanged.
	/// </summary>
	internal sealed class StaticContentRange : IStaticContentRange
	{
		public StaticContentRange(IReportItem owner, IStaticContentRange original)
		{
			Owner = owner;
			Original = original;
		}

		private IStaticContentRange Original { get; set; }
		public IReportItem Owner { get; private set; }
		public float StartVertRange => Original.StartVertRange;
		public float EndVertRange => Original.EndVertRange;
		public float StartHorzRange => Original.StartHorzRange;
		public float EndHorzRange => Original.EndHorzRange;
		public bool CompleteItemHorizontally => Original.CompleteItemHorizontally;
		public bool CompleteItemVertically => Original.CompleteItemVertically;
		public int ItemWidth => Original.ItemWidth;
		public int ItemHeight => Original.ItemHeight;
	}
}

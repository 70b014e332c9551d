/*
 * Holds one exported text run, with its rectangle in twips, font, colors, alignment and link, plus
 * helpers that group runs into lines. Overlap measures horizontal overlap as a percentage,
 * TestMergeOnLine decides whether a run can follow its predecessor on a line, and the nested
 * singleton comparers order runs by height, bottom or left edge.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.QuaveRen.Drawing;

namespace GrapeCity.QuaveRen.Export.Xml.Section
{
	internal sealed class PageObject
	{
		public Rectangle Rect
		{
			get; set;
		}

		public short FontIndex
		{
			get; set;
		}

		public TextAlignment Alignment
		{
			get; set;
		}

		public Color ForeColor
		{
			get; set;
		}

		public Color BackColor
		{
			get; set;
		}

		public string Text
		{
			get; set;
		}

		public int Length
		{
			get; set;
		}

		public string Hyperlink
		{
			get; set;
		}

		/// <summary>
		/// BuildPageObjects does not set this; TestMergeOnLine divides it by Length to get an
		/// average character width.
		/// </summary>
		public int TextWidthTwips
		{
			get;
			set;
		}

		public System.Drawing.Font Font
		{
			get;
			set;
		}


		public int Width
		{
			get
			{
				return Rect.Width;
			}
		}

		public int Height
		{
			get
			{
				return Rect.Height;
			}
		}

		public int MaxY
		{
			get
			{
				return Rect.Bottom;
			}
		}

		/// <summary>
		/// Gives the rounded percentage of the wider width that p extends past this object's left
		/// edge. E.g. this at left 1000, p at left 800 with width 500: nDiff = 500 - 200 = 300, and
		/// 300 * 100 / 500 gives 60. It returns 0 when this starts right of p's right edge or both
		/// widths are 0.
		/// </summary>
		public int Overlap ( PageObject p )
		{
			int nOverlap;

			{
				int nDiff = Rect.Left - p.Rect.Left;
				nDiff = p.Width - nDiff;
				if ( nDiff < 0 )
					return 0;

				int nBigger = Math.Max ( Width, p.Width );
				if ( nBigger == 0 )
					return 0;
				nOverlap = MulDiv ( nDiff, 100, nBigger );
			}

			return nOverlap;
		}

		/// <summary>
		/// Computes number * numerator / denominator in 64 bits, adding half the denominator first
		/// so positive results round to nearest.
		/// </summary>
		static int MulDiv(int number, int numerator, int denominator)
		{
			return (int)((((long)number * (long)numerator) + (denominator >> 1)) / denominator);
		}

		/// <summary>
		/// For Left alignment, merges only if the gap left after the previous text is wider than
		/// one average character, or 150 twips when the previous text is empty; other alignments
		/// always merge.
		/// </summary>
		public bool TestMergeOnLine ( PageObject pPrevious )
		{
			bool func = false;

			if ( this.Alignment == TextAlignment.Left )
			{
				int nWidthOfPreviousTextLength;
				if ( pPrevious.Length == 0 )
					nWidthOfPreviousTextLength = 150;
				else
					nWidthOfPreviousTextLength = pPrevious.TextWidthTwips / pPrevious.Length;


				// Left minus previous Right plus previous Width reduces to the distance from the
				// previous box's left edge. E.g. previous left 0, text width 1000, Length 10
				// (average 100), this left 2200: 2200 - 1000 - 100 = 1100, so it merges.
				int nWidth = this.Rect.Left - pPrevious.Rect.Right;
				nWidth += pPrevious.Width;
				nWidth -= pPrevious.TextWidthTwips;
				nWidth -= nWidthOfPreviousTextLength;
				if ( nWidth > 0 )
				{
					func = true;
				}
				else
				{
					func = false;
				}
			}
			else
			{
				func = true;
			}

			return func;
		}

		#region Sorter
		/// <summary>
		/// Stateless comparers exposed as singletons; each returns an int difference, and the
		/// descending ones swap the operands.
		/// </summary>
		internal class SortPageObjectsByHeightDecending : IComparer<PageObject>
		{
			private SortPageObjectsByHeightDecending ()
			{
			}

			public int Compare ( PageObject px, PageObject py )
			{
				return py.Height - px.Height;
			}

			public static readonly SortPageObjectsByHeightDecending Singleton =
				new SortPageObjectsByHeightDecending ();
		}

		internal class SortPageObjectsByBottomAscending : IComparer<PageObject>
		{
			private SortPageObjectsByBottomAscending ()
			{
			}

			public int Compare ( PageObject px, PageObject py )
			{
				return px.Rect.Bottom - py.Rect.Bottom;
			}

			public static readonly SortPageObjectsByBottomAscending Singleton =
				new SortPageObjectsByBottomAscending ();
		}

		internal class SortPageObjectsByBottomDecending : IComparer<PageObject>
		{
			private SortPageObjectsByBottomDecending ()
			{
			}

			public int Compare ( PageObject px, PageObject py )
			{
				return py.Rect.Bottom - px.Rect.Bottom;
			}

			public static readonly SortPageObjectsByBottomDecending Singleton =
				new SortPageObjectsByBottomDecending ();
		}

		internal class SortPageObjectsByLeftAscending : IComparer<PageObject>
		{
			private SortPageObjectsByLeftAscending ()
			{
			}

			public int Compare ( PageObject px, PageObject py )
			{
				return px.Rect.Left - py.Rect.Left;
			}

			public static readonly SortPageObjectsByLeftAscending Singleton =
				new SortPageObjectsByLeftAscending ();
		}
		#endregion
	}
}

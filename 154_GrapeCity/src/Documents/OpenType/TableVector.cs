/*
 * Defines table rows, columns and cells that expose their stored fields through the recognition
 * interfaces. It also defines the line and segment containers used for text layout. TextLine3
 * holds layout items built from a rotated page's lines, together with segments that group them;
 * TextSegment is a list of LayoutItems that derives bounds, text, per-item quads and outline
 * polygons from its fragments' boxes. Both Clone methods share one CloneMap, so each object is
 * copied once even when a line and its segments refer to each other.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using GrapeCity.Documents.Common;
using GrapeCity.Documents.Pdf;
using GrapeCity.Documents.Pdf.Operators;
using GrapeCity.Documents.Pdf.Recognition.Model;
using GrapeCity.Documents.Pdf.Recognition.Structure;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Structure;

namespace GrapeCity.Documents.OpenType
{
	/// <summary>
	/// Rows and columns share this base: Bounds is returned as the vector's bounds and Extent as
	/// its Length.
	/// </summary>
	internal abstract class TableVector : ITableVector
	{
		public Quadrilateral Bounds;
		public float Extent;

		Quadrilateral ITableVector.GetBounds()
		{
			return this.Bounds;
		}

		float ITableVector.Length => this.Extent;
	}

	internal class TableRow : TableVector, ITableRow
	{
	}

	internal class TableColumn2 : TableVector, ITableCol
	{
	}

	/// <summary>
	/// Each interface member returns the matching field unchanged; the spans give how many rows and
	/// columns the cell covers.
	/// </summary>
	internal class TableCell2 : ITableCell
	{
		public Quadrilateral Area;
		public string Content;
		public int RowIndex;
		public int ColIndex;
		public int RowSpan;
		public int ColSpan;

		Quadrilateral ITableCell.GetBounds()
		{
			return this.Area;
		}

		string ITableCell.Text => this.Content;

		int ITableCell.Row => this.RowIndex;

		int ITableCell.Col => this.ColIndex;

		int ITableCell.SpanRows => this.RowSpan;

		int ITableCell.SpanCols => this.ColSpan;
	}

	// Line
	internal class TextLine3
	{
		public RotatedPage Source;
		public readonly List<LayoutItem> Items = new List<LayoutItem>();
		public readonly List<TextSegment> Segments = new List<TextSegment>();

		private TextLine3()
		{
		}

		/// <summary>
		/// Adds one LayoutItem per line of the page; Segments is left empty.
		/// </summary>
		public TextLine3(RotatedPage page)
		{
			this.Source = page;
			foreach (var line in page.Lines)
			{
				this.Items.Add(new LayoutItem(line));
			}
		}

		/// <summary>
		/// A clone already recorded in the map is returned as is.
		/// </summary>
		public TextLine3 Clone(LineLayout.CloneMap map)
		{
			if (map.TryGetAs(this, out TextLine3 clone))
			{
				return clone;
			}

			clone = new TextLine3();
			clone.Source = this.Source;
			// The clone is registered before copying, so segments whose Line points back here
			// receive this clone instead of recursing without end.
			map.Add(this, clone);
			foreach (var item in this.Items)
			{
				clone.Items.Add(item.Clone(map));
			}

			foreach (var segment in this.Segments)
			{
				clone.Segments.Add(segment.Clone(map));
			}

			return clone;
		}
	}

	internal class TextSegment : List<LayoutItem>
	{
		public TextLine3 Line;

		/// <summary>
		/// Registers the clone before cloning Line, which may hold this segment, and copies a null
		/// Line as null.
		/// </summary>
		public TextSegment Clone(LineLayout.CloneMap map)
		{
			if (map.TryGetAs(this, out TextSegment clone))
			{
				return clone;
			}

			clone = new TextSegment();
			map.Add(this, clone);
			clone.Line = this.Line?.Clone(map);
			foreach (var item in this)
			{
				clone.Add(item.Clone(map));
			}

			return clone;
		}

		/// <summary>
		/// Needs at least one item, because this[0] throws on an empty list.
		/// </summary>
		public int GetMinIndex()
		{
			var min = this[0].Fragment.Id;
			for (var i = 1; i < this.Count; i++)
			{
				min = Math.Min(min, this[i].Fragment.Id);
			}

			return min;
		}

		public LayoutItem First => this[0];

		public LayoutItem Last => this[this.Count - 1];

		/// <summary>
		/// Taken from the first item only.
		/// </summary>
		public int Order => this.First.Fragment.Kind;

		/// <summary>
		/// The union of the items' ColumnBoxes. Every item widens it horizontally, but items
		/// flagged LineBreakBefore do not affect its top or bottom. If every item is flagged, top
		/// stays float.MaxValue and bottom stays float.MinValue.
		/// </summary>
		public RectangleF GetLayoutBounds()
		{
			float minX = float.MaxValue, minY = float.MaxValue, maxX = float.MinValue, maxY = float.MinValue;
			for (int i = 0; i < Count; i++)
			{
				var ch = this[i];
				var bnd = ch.Fragment.ColumnBox;
				minX = Math.Min(minX, bnd.Left);
				maxX = Math.Max(maxX, bnd.Right);
				if ((ch.Style & CellFlags.LineBreakBefore) == 0)
				{
					minY = Math.Min(minY, bnd.Top);
					maxY = Math.Max(maxY, bnd.Bottom);
				}
			}

			return RectangleF.FromLTRB(minX, minY, maxX, maxY);
		}

		/// <summary>
		/// Same union rule as GetLayoutBounds, applied to LineBox.
		/// </summary>
		public RectangleF GetRenderBounds()
		{
			float minX = float.MaxValue, minY = float.MaxValue, maxX = float.MinValue, maxY = float.MinValue;
			for (int i = 0; i < Count; i++)
			{
				var ch = this[i];
				var bnd = ch.Fragment.LineBox;
				minX = Math.Min(minX, bnd.Left);
				maxX = Math.Max(maxX, bnd.Right);
				if ((ch.Style & CellFlags.LineBreakBefore) == 0)
				{
					minY = Math.Min(minY, bnd.Top);
					maxY = Math.Max(maxY, bnd.Bottom);
				}
			}

			return RectangleF.FromLTRB(minX, minY, maxX, maxY);
		}

		/// <summary>
		/// Same union rule, applied to each fragment's padded box.
		/// </summary>
		public RectangleF GetOuterBounds()
		{
			float minX = float.MaxValue, minY = float.MaxValue, maxX = float.MinValue, maxY = float.MinValue;
			for (int i = 0; i < Count; i++)
			{
				var ch = this[i];
				var bnd = ch.Fragment.GetPaddedBox();
				minX = Math.Min(minX, bnd.Left);
				maxX = Math.Max(maxX, bnd.Right);
				if ((ch.Style & CellFlags.LineBreakBefore) == 0)
				{
					minY = Math.Min(minY, bnd.Top);
					maxY = Math.Max(maxY, bnd.Bottom);
				}
			}

			return RectangleF.FromLTRB(minX, minY, maxX, maxY);
		}

		/// <summary>
		/// Fragment texts are joined with no separator; at least one item is required.
		/// </summary>
		public string GetText()
		{
			var sb = new StringBuilder(this.First.Fragment.GetText());
			for (var i = 1; i < this.Count; i++)
			{
				sb.Append(this[i].Fragment.GetText());
			}

			return sb.ToString();
		}

		public override string ToString()
		{
			return this.GetText();
		}

		/// <summary>
		/// Each quad starts at the previous quad's right edge. It ends at its own right edge when
		/// it is last or taller than the next item, and otherwise at the next item's left edge. For
		/// example, with A at [0,10] and B at [12,20] of equal height, A spans 0 to 12; if A were
		/// taller, A would end at 10 and B would start at 10.
		/// </summary>
		public Quadrilateral[] GetLayoutQuads()
		{
			float x = this[0].Fragment.ColumnBox.X;
			int count = this.Count;
			var result = new Quadrilateral[count];
			for (var i = 0; i < count; i++)
			{
				LayoutItem ch = this[i];
				var chBnd = ch.Fragment.ColumnBox;
				float right;
				if (i == count - 1)
				{
					right = chBnd.Right;
				}
				else
				{
					var nextBnd = this[i + 1].Fragment.ColumnBox;//右侧下一个字符块
					if (chBnd.Height > nextBnd.Height)
					{
						right = chBnd.Right;
					}
					else
					{
						right = nextBnd.Left;
					}
				}

				// 左右边界用相邻字符的边界，上下边界用当前字符本身的边界
				var q = RectangleF.FromLTRB(x, chBnd.Top, right, chBnd.Bottom);
				result[i] = ch.Fragment.ToQuad(q);

				x = right;
			}

			return result;
		}

		/// <summary>
		/// Takes points B and C of each quad forward, then D and A of each quad backward, giving
		/// one ring of points around the row of quads.
		/// </summary>
		public IList<PointF> GetLayoutOutline()
		{
			var path = this.GetLayoutQuads();
			var fb = new LayoutPoints();
			fb.Points = new List<PointF>();

			for (var i = 0; i < path.Length; i++)
			{
				AddLayoutPoint(path[i].B, ref fb);
				AddLayoutPoint(path[i].C, ref fb);
			}

			for (var i = path.Length - 1; i >= 0; i--)
			{
				AddLayoutPoint(path[i].D, ref fb);
				AddLayoutPoint(path[i].A, ref fb);
			}

			return fb.Points;
		}

		/// <summary>
		/// Same tiling rule as GetLayoutQuads, using LineBox instead of ColumnBox.
		/// </summary>
		public Quadrilateral[] GetRenderQuads()
		{
			int count = this.Count;
			var result = new Quadrilateral[count];
			var x = this[0].Fragment.LineBox.X;
			for (int i = 0; i < count; i++)
			{
				LayoutItem ch = this[i];
				var chBnd = ch.Fragment.LineBox;
				float right;
				if (i == count - 1)
				{
					right = chBnd.Right;
				}
				else
				{
					var nextBnd = this[i + 1].Fragment.LineBox;
					if (chBnd.Height > nextBnd.Height)
					{
						right = chBnd.Right;
					}
					else
					{
						right = nextBnd.Left;
					}
				}

				var q = RectangleF.FromLTRB(x, chBnd.Top, right, chBnd.Bottom);
				result[i] = ch.Fragment.ToQuad(q);
				x = right;
			}

			return result;
		}

		/// <summary>
		/// Same ring order as GetLayoutOutline, built from the render quads.
		/// </summary>
		public IList<PointF> GetRenderOutline()
		{
			var path = this.GetRenderQuads();
			var fb = new RenderPoints();
			fb.Points = new List<PointF>();

			for (var i = 0; i < path.Length; i++)
			{
				AddRenderPoint(path[i].B, ref fb);
				AddRenderPoint(path[i].C, ref fb);
			}

			for (var i = path.Length - 1; i >= 0; i--)
			{
				AddRenderPoint(path[i].D, ref fb);
				AddRenderPoint(path[i].A, ref fb);
			}

			return fb.Points;
		}

		/// <summary>
		/// A point is skipped when FloatCompare.f holds for both of its coordinates against the
		/// last stored point; only the immediately preceding point is checked.
		/// </summary>
		private static void AddLayoutPoint(PointF point, ref LayoutPoints points)
		{
			if (points.Points.Count > 0)
			{
				var pt = points.Points[points.Points.Count - 1];
				if (FloatCompare.f(pt.X, point.X) && FloatCompare.f(pt.Y, point.Y))
				{
					return;
				}
			}

			points.Points.Add(point);
		}

		/// <summary>
		/// Same rule as AddLayoutPoint, applied to the render outline.
		/// </summary>
		private static void AddRenderPoint(PointF point, ref RenderPoints points)
		{
			if (points.Points.Count > 0)
			{
				var pt = points.Points[points.Points.Count - 1];
				if (FloatCompare.f(pt.X, point.X) && FloatCompare.f(pt.Y, point.Y))
				{
					return;
				}
			}

			points.Points.Add(point);
		}

		private struct LayoutPoints
		{
			public List<PointF> Points;
		}

		private struct RenderPoints
		{
			public List<PointF> Points;
		}
	}
}

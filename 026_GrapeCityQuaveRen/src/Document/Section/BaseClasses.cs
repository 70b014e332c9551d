using System;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.Linq;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Runtime.CompilerServices;

namespace GrapeCity.QuaveRen.Document.Section
{
	/// <summary>
	/// Label attribute for class members.
	/// </summary>
	public class LabelAttribute : Attribute
	{
		private string label;
		/// <summary>
		/// Label attribute constructor.
		/// </summary>
		/// <param name="label">Sets label property</param>
		public LabelAttribute(string label)
		{
			this.label = label;
		}
		/// <summary>
		/// Gets/sets a label of the member in design time.
		/// </summary>
		public string Label
		{
			get
			{
				return this.label;
			}
			set
			{
				this.label = value;
			}
		}
	}

	/// <summary>
	/// Clipping control support helper class, stores clipping rectangle, 
	/// used to determine if process element or not wnen clipping
	/// </summary>
	public class ClippingStack
	{
		readonly Stack<RectangleF> ClipStack = new Stack<RectangleF>();

		/// <summary>
		/// Null means no clipping is active, so every element counts as visible.
		/// </summary>
		private RectangleF? m_clipRect;
		/// <summary>
		/// Saves the current clip so a later PopClipRect can restore it; does nothing while no clip
		/// is set.
		/// </summary>
		public void PushClipRect()
		{
			if (m_clipRect != null)
				ClipStack.Push((RectangleF)m_clipRect);
		}

		/// <summary>
		/// Restores the last saved clip, or clears clipping when nothing was saved, so pushes and
		/// pops should be paired.
		/// </summary>
		public void PopClipRect()
		{
			if (ClipStack.Count > 0)
				m_clipRect = ClipStack.Pop();
			else
				m_clipRect = null;
		}

		/// <summary>
		/// Clips only shrink: each call narrows the current rectangle, and the first call sets it.
		/// </summary>
		public void IntersectClipRect(RectangleF intersectClip)
		{
			if (m_clipRect != null)
				m_clipRect = RectangleF.Intersect((RectangleF)m_clipRect, intersectClip);
			else
				m_clipRect = intersectClip;
		}

		public void IntersectClipRect(float x, float y, float width, float height)
		{
			IntersectClipRect(new RectangleF(x, y, width, height));
		}

		/// <summary>
		/// True, if the element lies outside the clipping rect.
		/// </summary>
		private static bool OutsideRect(RectangleF pcr, float elementX, float elementY, float elementWidth, float elementHeight)
		{
			// hyperlins can register zero, so use >= 0 and not just > 0
			if (elementWidth < 0 || elementHeight < 0) return false;
			// Touching edges count as inside, because the comparisons are inclusive; a zero-size
			// element on the border is still processed.
			if (elementX + elementWidth >= pcr.Left && elementX <= pcr.Right
				&& elementY + elementHeight >= pcr.Top && elementY <= pcr.Bottom) return false;
			return true;
		}

		/// <summary>
		/// True, if clipping region is outside the position-rectangle
		/// </summary>
		public bool IsRectOutside(float x, float y, float width, float height)
		{
			// With no clip set, nothing is ever considered outside.
			if (m_clipRect == null) return false;
			else return OutsideRect((RectangleF)m_clipRect, x, y, width, height);
		}

		/// <summary>
		/// True, if clipping region is outside the visibility region
		/// </summary>
		public bool IsRectOutside(RectangleF rect)
		{
			return IsRectOutside(rect.X, rect.Y, rect.Width, rect.Height);
		}
	}

	/// <summary>
	/// Cell event arguments.
	/// </summary>
	internal class CellEventArgs : EventArgs
	{
		public CellEventArgs(ITableCell cell)
		{
			Cell = cell;
		}
		/// <summary>
		/// Gets the current cell.
		/// </summary>
		public ITableCell Cell { get; }
	}

	/// <summary>
	/// Row event arguments.
	/// </summary>
	internal class RowEventArgs : EventArgs
	{
		/// <summary>
		/// Row event arguments
		/// </summary>
		/// <param name="row">Current row</param>
		public RowEventArgs(Row row)
		{
			Row = row;
		}
		/// <summary>
		/// Gets the current row.
		/// </summary>
		public Row Row { get; }
	}

	/// <summary>
	/// Columns event arguments.
	/// </summary>
	internal class ColumnEventArgs : EventArgs
	{
		/// <summary>
		/// Columns event arguments
		/// </summary>
		/// <param name="column">Current column</param>
		public ColumnEventArgs(Column column)
		{
			Column = column;
		}
		/// <summary>
		/// Gets the current column.
		/// </summary>
		public Column Column { get; }
	}
}

/*
 * Holds the five sides of a cell border (left, top, right, bottom, diagonal), each a 16-bit color
 * with a line style, plus flags for the two diagonal directions. Two borders are compared by
 * content, and Equals and GetHashCode cover the same seven fields, so borders equal by content
 * hash alike.
 */
using System.Drawing;

namespace GrapeCity.SpreadBuilder.Style
{
	internal sealed class CellBorder
	{
		/// <summary>
		/// Every side is created here and the side properties have no setters, so callers change a
		/// side by editing the returned object in place. Equals relies on these fields never being
		/// null.
		/// </summary>
		public CellBorder()
		{
			_left = new BorderStyle();
			_top = new BorderStyle();
			_right = new BorderStyle();
			_bottom = new BorderStyle();
			_diagonal = new BorderStyle();
		}

		public bool DiagonalDown
		{
			get
			{
				return _diagonalDown;
			}
			set
			{
				_diagonalDown = value;
			}
		}

		public bool DiagonalUp
		{
			get
			{
				return _diagonalUp;
			}
			set
			{
				_diagonalUp = value;
			}
		}

		public BorderStyle Left
		{
			get
			{
				return _left;
			}
		}

		public BorderStyle Top
		{
			get
			{
				return _top;
			}
		}

		public BorderStyle Right
		{
			get
			{
				return _right;
			}
		}

		public BorderStyle Bottom
		{
			get
			{
				return _bottom;
			}
		}

		public BorderStyle Diagonal
		{
			get
			{
				return _diagonal;
			}
		}

		public override bool Equals(object obj)
		{
			CellBorder cellBorder = obj as CellBorder;
			bool result;
			if (cellBorder == null)
			{
				result = false;
			}
			else
			{
				result = (this._left.Equals(cellBorder.Left) && this._top.Equals(cellBorder.Top) && this._right.Equals(cellBorder.Right) && this._bottom.Equals(cellBorder.Bottom) && this._diagonal.Equals(cellBorder.Diagonal) && this._diagonalDown == cellBorder.DiagonalDown && this._diagonalUp == cellBorder.DiagonalUp);
			}
			return result;
		}

		public override int GetHashCode()
		{

			return this._left.GetHashCode() ^ this._top.GetHashCode() ^ this._right.GetHashCode() ^ this._bottom.GetHashCode() ^ this._diagonal.GetHashCode() ^ this._diagonalDown.GetHashCode() ^ this._diagonalUp.GetHashCode();

		}

		private bool _diagonalDown;
		private bool _diagonalUp;
		private BorderStyle _left;
		private BorderStyle _top;
		private BorderStyle _right;
		private BorderStyle _bottom;
		private BorderStyle _diagonal;
	}

	internal sealed class BorderStyle
	{

		public ushort Color;
		public BorderLineStyle Style;

		public override bool Equals(object obj)
		{
			return Equals(obj as BorderStyle);
		}

		public bool Equals(BorderStyle other)
		{
			bool result;
			if (other == null)
			{
				result = false;
			}
			else
			{
                // The same instance counts as equal without comparing fields.
                if(ReferenceEquals(this, other))
                {
                    return true;
                }
                // Two sides match only when both color and line style match; a null side never
                // matches.
                result = this.Color == other.Color && this.Style == other.Style;
			}
			return result;
		}

		public override int GetHashCode()
		{
            // Combines the same two fields that Equals compares, so equal sides hash alike.
            return Color.GetHashCode() ^
                ((short)this.Style).GetHashCode();
		}
	}
}

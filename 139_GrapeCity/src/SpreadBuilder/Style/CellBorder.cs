namespace GrapeCity.SpreadBuilder.Style
{
    /// <summary>
    /// Border settings of one cell, compared and hashed by value. The flags and the side fields
    /// feed GetHashCode, so an instance must not change while it is a key in a hashed collection.
    /// </summary>
    sealed class CellBorder
    {
        bool _diagonalDown;
        bool _diagonalUp;
        BorderStyle
            _left,
            _top,
            _right,
            _bottom,
            _diagonal;

        /// <summary>
        /// All five sides are created here and have no setters, so they are never null and Equals
        /// calls them without checks.
        /// </summary>
        public CellBorder()
        {
            _left = new BorderStyle();
            _top = new BorderStyle();
            _right = new BorderStyle();
            _bottom = new BorderStyle();
            _diagonal = new BorderStyle();
        }

        /// <summary>
        /// 斜线向下
        /// </summary>
        public bool DiagonalDown
        {
            get { return _diagonalDown; }
            set { _diagonalDown = value; }
        }

        /// <summary>
        /// 斜线朝上
        /// </summary>
        public bool DiagonalUp
        {
            get { return _diagonalUp; }
            set { _diagonalUp = value; }
        }

        /// <summary>
        /// 左框线
        /// </summary>
        public BorderStyle Left
        {
            get { return _left; }
        }

        /// <summary>
        /// 顶部框线
        /// </summary>
        public BorderStyle Top
        {
            get { return _top; }
        }

        /// <summary>
        /// 右侧框线
        /// </summary>
        public BorderStyle Right
        {
            get { return _right; }
        }

        /// <summary>
        /// 底部框线
        /// </summary>
        public BorderStyle Bottom
        {
            get { return _bottom; }
        }

        /// <summary>
        /// 斜线框线
        /// </summary>
        public BorderStyle Diagonal
        {
            get { return _diagonal; }
        }


        /// <summary>
        /// Indicates whether the current cell border is equal to another object of the same type.
        /// </summary>
        /// <param name="obj">An object to compare with this instance.</param>
        public override bool Equals(object obj)
        {
            CellBorder cellBorder = obj as CellBorder;
            if (cellBorder == null)
            {
                return false;
            }
            // Compares side values rather than references, so two separately built borders with
            // the same settings are equal.
            return _left.Equals(cellBorder.Left)
                && _top.Equals(cellBorder.Top)
                && _right.Equals(cellBorder.Right)
                && _bottom.Equals(cellBorder.Bottom)
                && _diagonal.Equals(cellBorder.Diagonal)
                && _diagonalDown == cellBorder.DiagonalDown
                && _diagonalUp == cellBorder.DiagonalUp;
        }

        /// <summary>
        /// Gets the hash code.
        /// </summary>
        public override int GetHashCode()
        {
            // Uses the same fields as Equals, so equal borders always get equal hashes.
            return _left.GetHashCode()
                ^ _top.GetHashCode()
                ^ _right.GetHashCode()
                ^ _bottom.GetHashCode()
                ^ _diagonal.GetHashCode()
                ^ _diagonalDown.GetHashCode()
                ^ _diagonalUp.GetHashCode();
        }
    }

    /// <summary>
    /// Style of border for main sides of a cell.
    /// </summary>
    sealed class BorderStyle
    {
        /// <summary>
        /// Cell border color.
        /// </summary>
        public ushort Color;

        /// <summary>
        /// Cell border line style.
        /// </summary>
        public BorderLineStyle Style;

        /// <summary>
        /// Indicates whether the current cell border style is equal to another object of the same type.
        /// </summary>
        /// <param name="obj">An object to compare with this instance.</param>
        public override bool Equals(object obj)
        {
            // A non-BorderStyle object becomes null and yields false.
            return Equals(obj as BorderStyle);
        }

        /// <summary>
        /// Indicates whether the current cell border style is equal to another object of the same type.
        /// </summary>
        /// <param name="other">An object to compare with this instance.</param>
        public bool Equals(BorderStyle other)
        {
            if (other == null)
                return false;

            // BorderStyle has no == overload, so this is a reference check that only shortcuts.
            if (this == other)
                return true;

            return this.Color == other.Color && this.Style == other.Style;
        }

        /// <summary>
        /// Gets the hash code.
        /// </summary>
        public override int GetHashCode()
        {
            // Color and Style are public fields, so changing them after storing the instance in a
            // hashed collection changes its hash.
            return Color.GetHashCode() ^ ((short)Style).GetHashCode();
        }
    }
}

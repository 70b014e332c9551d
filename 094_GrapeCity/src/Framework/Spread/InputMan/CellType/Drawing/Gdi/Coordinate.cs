namespace GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi
{
    using GrapeCity.Framework.Spread.InputMan.CellType.Mathematics;

    /// <summary>
    /// Represents the X and Y coordinate values as a 2-tuple.
    /// 为坐标值定义 x 和 y 轴元组。
    /// </summary>
    internal sealed class Coordinate : Vector<float>
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="Coordinate"/> class.
        /// </summary>
        /// <param name="x">X coordinate value.</param>
        /// <param name="y">Y coordinate value.</param>
        public Coordinate(float x, float y)
            : base(new float[] { x, y })
        {
        }
        #endregion Constructors

        #region Properties

        /// <summary>
        /// Gets or sets X coordinate value.
        /// </summary>
        public float X
        {
            get
            {
                return this._data[0];
            }

            set
            {
                this._data[0] = value;
            }
        }

        /// <summary>
        /// Gets or sets Y coordinate value.
        /// </summary>
        public float Y
        {
            get
            {
                return this._data[1];
            }

            set
            {
                this._data[1] = value;
            }
        }
        #endregion Properties
        #region Conversion

        /// <summary>
        /// Creates a <see cref="Coordinate"/> from a <see cref="System.Drawing.Point"/> object.
        /// 提供从 <see cref="System.Drawing.Point"/> 创建 <see cref="Coordinate"/> 的方法。
        /// </summary>
        /// <param name="value">A <see cref="System.Drawing.Point"/>.</param>
        /// <returns>A <see cref="Coordinate"/>.</returns>
        public static implicit operator Coordinate(System.Drawing.Point value)
        {
            return new Coordinate(value.X, value.Y);
        }

        /// <summary>
        /// Converts a <see cref="Coordinate"/> to a <see cref="System.Drawing.Point"/>.
        /// </summary>
        /// <param name="value">A <see cref="Coordinate"/>.</param>
        /// <returns>A <see cref="System.Drawing.Point"/>.</returns>
        public static implicit operator System.Drawing.Point(Coordinate value)
        {
            // Truncates toward zero, so (2.7, -1.2) becomes (2, -1).
            return new System.Drawing.Point((int)value.X, (int)value.Y);
        }
        #endregion Conversion
    }
}

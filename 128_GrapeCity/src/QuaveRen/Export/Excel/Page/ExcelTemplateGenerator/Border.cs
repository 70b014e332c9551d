using System;
using System.Drawing;

namespace GrapeCity.QuaveRen.Export.Excel.Page.ExcelTemplateGenerator
{
    /// <summary>
    /// Represents a border.
    /// </summary>
    internal sealed class Border : ICloneable
    {
        private readonly Color _color;
        private readonly LineStyle _lineStyle;
        private readonly double _lineWeight;

        /// <summary>
        /// Initializes a new instance of the <see cref="Border"/> class.
        /// </summary>
        public Border()
            : this(Color.Black, LineStyle.Solid, 1)
        {}

        /// <summary>
        /// Initializes a new instance of the <see cref="Border"/> class.
        /// </summary>
        /// <param name="color">The color.</param>
        /// <param name="lineStyle"><see cref="LineStyle"/> line style.</param>
        /// <param name="lineWeight">The line weight.</param>
        public Border(Color color, LineStyle lineStyle, double lineWeight)
        {
            _color = color;
            _lineStyle = lineStyle;
            _lineWeight = lineWeight;
        }

        /// <summary>
        /// Clones the border and sets the specfied color.
        /// </summary>
        /// <param name="color">The color.</param>
        /// <returns>The new border instance.</returns>
        public Border SetColor(Color color)
        {
            return new Border(color, _lineStyle, _lineWeight);
        }

        /// <summary>
        /// Clones the border and sets the specfied line style.
        /// </summary>
        /// <param name="lineStyle">The line style.</param>
        /// <returns>The new border.</returns>
        public Border SetLineStyle(LineStyle lineStyle)
        {
            return new Border(_color, lineStyle, _lineWeight);
        }

        /// <summary>
        /// Clones the border and sets the specified line weight.
        /// </summary>
        /// <param name="lineWeight">The line weight.</param>
        /// <returns>The new border.</returns>
        public Border SetLineWeight(double lineWeight)
        {
            return new Border(_color, _lineStyle, lineWeight);
        }

        /// <summary>
        /// Gets the border color.
        /// </summary>
        public Color Color
        {
            get { return _color; }
        }

        /// <summary>
        /// Gets the border line style.
        /// </summary>
        public LineStyle LineStyle
        {
            get { return _lineStyle; }
        }

        /// <summary>
        ///  Gets the border line width.
        /// </summary>
        public double LineWeight
        {
            get { return _lineWeight; }
        }

        #region Implementation of ICloneable

        /// <summary>
        /// Creates a new object that is a copy of the current instance.
        /// </summary>
        /// <returns>
        /// A new object that is a copy of this instance.
        /// </returns>
        public object Clone()
        {
            return new Border(_color, _lineStyle, _lineWeight);
        }

        #endregion
    }
}

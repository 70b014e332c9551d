/*
 * Describes gradients as a list of color stops plus a mapping mode, with RadialGradientBrush as a
 * subclass that adds nothing of its own.
 */
using System.Collections.Generic;
using System.Drawing;

using GrapeCity.Framework.Spread.InputMan.CellType.Platform;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Media
{
    /// <summary>
    /// One color stop: a color at an offset along the gradient. The offset is stored without any
    /// range check, and both values can change after construction.
    /// </summary>
    internal sealed class GradientInterpolation
    {
        #region Constructors

        public GradientInterpolation(double offset, Color color)
        {
            _offset = offset;
            _color = color;
        }

        #endregion

        #region Non Public Fields

        private double _offset;
        private Color _color;

        #endregion

        #region Public Properties

        public double Offset
        {
            get { return _offset; }
            set { _offset = value; }
        }
        public Color Color
        {
            get { return _color; }
            set { _color = value; }
        }
        #endregion
    }

    internal abstract class GradientBrush : Brush
    {
        #region Non Public Fields

        private IList<GradientInterpolation> _interpolations;
        private BrushMappingMode _mappingMode;

        #endregion

        #region Public Properties

        /// <summary>
        /// Created empty on first read, so callers can add stops without checking for null;
        /// assigning null brings back a new empty list on the next read.
        /// </summary>
        public IList<GradientInterpolation> Interpolations
        {
            get
            {
                if (_interpolations == null)
                    _interpolations = new List<GradientInterpolation>();
                return _interpolations;
            }
            set { _interpolations = value; }
        }
        public BrushMappingMode MappingMode
        {
            get { return _mappingMode; }
            set { _mappingMode = value; }
        }
        #endregion
    }
}

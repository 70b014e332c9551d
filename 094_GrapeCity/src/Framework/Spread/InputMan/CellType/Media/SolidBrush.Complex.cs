/*
 * A brush of one color, set at construction and changeable through Color; since Color is a value
 * type, cloning copies it along with the other fields.
 */
using System.Drawing;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Media
{
    internal sealed class SolidBrush : Brush
    {
        #region Constructors

        public SolidBrush(Color color)
        {
            _color = color;
        }

        #endregion

        #region Non Public Fields

        private Color _color;

        #endregion

        #region Public Properties

        public Color Color
        {
            get { return _color; }
            set { _color = value; }
        }
        #endregion
    }
}

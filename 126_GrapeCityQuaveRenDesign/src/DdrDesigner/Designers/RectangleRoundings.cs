/*
 * Holds the four corner radii of a rectangle as a value type. Each get or set picks one field by
 * CornerType, and CornerType.All applies to all four fields at once. Because it is a struct, a
 * SetRounding call on a copy leaves the original unchanged.
 */
using System.Linq;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
    internal struct RectangleRoundings
    {
        private int _topLeft, _topRight, _bottomLeft, _bottomRight;

        public RectangleRoundings(int topLeft, int topRight, int bottomLeft, int bottomRight)
        {
            _topLeft = topLeft;
            _topRight = topRight;
            _bottomLeft = bottomLeft;
            _bottomRight = bottomRight;
        }

        public int GetRounding(CornerType cornerType)
        {
            switch (cornerType)
            {
                case CornerType.TopLeft:
                    return _topLeft;
                case CornerType.TopRight:
                    return _topRight;
                case CornerType.BottomLeft:
                    return _bottomLeft;
                case CornerType.BottomRight:
                    return _bottomRight;
                default:
                    // Any other corner type, including All, reads as zero.
                    return 0;
            }
        }

        public void SetRounding(int radius, CornerType cornerType)
        {
            switch (cornerType)
            {
                case CornerType.TopLeft:
                    _topLeft = radius;
                    break;
                case CornerType.TopRight:
                    _topRight = radius;
                    break;
                case CornerType.BottomLeft:
                    _bottomLeft = radius;
                    break;
                case CornerType.BottomRight:
                    _bottomRight = radius;
                    break;
            }

            // All is handled after the switch, since the switch has no case for it. For example,
            // roundings (1,2,3,4) with SetRounding(7, All) become (7,7,7,7). A value matching
            // neither the switch nor All changes nothing.
            if (cornerType == CornerType.All)
            {
                _topLeft = _topRight = _bottomLeft = _bottomRight = radius;
            }
        }
    }
}

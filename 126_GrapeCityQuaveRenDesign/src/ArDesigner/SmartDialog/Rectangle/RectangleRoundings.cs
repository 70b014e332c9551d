/*
 * Holds the four corner radii of a rectangle as a mutable value type that is read and written one
 * corner at a time, or all at once.
 */
namespace GrapeCity.QuaveRen.Design.ArDesigner.SmartDialog.Rectangle
{
    /// <summary>
    /// Being a struct, every copy is independent: SetRounding on a copy returned by a property
    /// leaves the source unchanged.
    /// </summary>
    internal struct RectangleRoundings
    {
        private int _topLeft;
        private int _topRight;
        private int _bottomLeft;
        private int _bottomRight;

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
                // All has no single radius, so it falls through to 0 like any unknown value.
                case CornerType.All:
                    break;
                case CornerType.TopLeft:
                    return _topLeft;
                case CornerType.TopRight:
                    return _topRight;
                case CornerType.BottomLeft:
                    return _bottomLeft;
                case CornerType.BottomRight:
                    return _bottomRight;
                default:
                    break;
            }

            return 0;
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
                // All writes the same radius to every corner, unlike GetRounding, which returns 0
                // for All.
                case CornerType.All:
                    _topLeft = _topRight = _bottomLeft = _bottomRight = radius;
                    break;
                default:
                    break;
            }
        }
    }
}

/*
 * Converts a character position to a point and a point back to a character position, on top of
 * IVisual.
 */
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing;
using System.Drawing;

namespace GrapeCity.Win.Text
{
    internal interface ITextLayout : IVisual
    {
        Point CharPositionToPoint(CharPosition charPosition);

        CharPosition PointToCharPosition(Point point);
    }
}

/*
 * Names which border lines to draw as int-backed values, from none through line groups, single
 * edges and diagonals.
 */
namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
    /// <summary>
    /// 境界線の種類を表します。
    /// </summary>
    internal enum LineStyles : int
    {
        /// <summary>
        /// Zero is None, so an unset LineStyles value means no border.
        /// </summary>
        None = 0,
        Outline = 1,
        Inside = 2,
        All = 3,
        Left = 4,
        Middle = 5,
        Right = 6,
        Top = 7,
        Center = 8,
        Bottom = 9,
        LeftDiagonal = 10,
        RightDiagonal = 11,
    }
}

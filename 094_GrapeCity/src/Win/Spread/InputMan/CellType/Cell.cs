using System.Drawing;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
    #region internalPrivateClass
    /// <summary>
    /// Has no behavior: IsCurrentCell always returns false.
    /// </summary>
    internal class Cell
    {
        internal bool IsCurrentCell()
        {
            return false;
        }

        /// <summary>The index of the cell's element under the mouse: this cell holds no elements, so -1 (none hit).</summary>
        internal int CellElementHitTest()
        {
            return -1;
        }

        internal bool Enabled { get; set; }

        internal Font Font { get; set; }
    }
    #endregion
}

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

        internal bool Enabled { get; set; }

        internal Font Font { get; set; }
    }
    #endregion
}

using System;
using System.Drawing.Design;
using GrapeCity.Win.Text;

namespace GrapeCity.Win.Spread.InputMan.CellType.Fields
{
    /// <summary>
    /// Represents the editing control for a cell.
    /// </summary>
    [Serializable()]
    public abstract class NumberDisplayFieldInfo : DisplayFieldInfo
    {
        #region Constructors
        /// <summary>
        /// Prevent outside instantiation
        /// </summary>
        protected NumberDisplayFieldInfo() { }
        #endregion
    }
}

using System;
using System.ComponentModel;

namespace GrapeCity.Win.Spread.InputMan.CellType.Fields
{
    /// <summary>
    /// Represents the editing control for a cell.
    /// </summary>
    [Serializable()]
    public abstract class NumberFieldInfo : FieldInfo
    {
        #region Constructors
        /// <summary>
        /// Prevent outside instantiation
        /// </summary>
        protected NumberFieldInfo() { }
        #endregion

        /// <summary>
        /// Gets or sets the name of the field.
        /// </summary>
        /// <value></value>
        [
        EditorBrowsable(EditorBrowsableState.Never),
        Browsable(false)
        ]
        public override string Name
        {
            get { return base.Name; }
            set { base.Name = value; }
        }
    }
}

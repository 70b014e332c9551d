/*
 * Extends SystemUITheme with a single flag that is set at construction and can be changed later
 * through IsSystem.
 */
namespace GrapeCity.Win.Views
{
    using GrapeCity.Framework.Spread.InputMan.CellType.Views;

    internal class SystemStandardUITheme : SystemUITheme
    {
        private bool _isSystem;

        /// <summary>
        /// The IsSystem setter can overwrite this value later, with no other effect in this class.
        /// </summary>
        public SystemStandardUITheme(bool isStystem)
        {
            this._isSystem = isStystem;
        }

        public bool IsSystem
        {
            get
            {
                return this._isSystem;
            }
            set
            {
                this._isSystem = value;
            }
        }
    }
}

namespace GrapeCity.Spreadsheet.WinForms.Ribbon
{
    /// <summary>Represents a customizable toolbar, where the user can customize the items that appear on it.</summary>
    public sealed class RibbonConfigToolBar : RibbonItemContainer
    {
        private C1.Win.Ribbon.ConfigToolBarControl _c1RibbonConfigToolBar;

        /// <summary>Creates an instance of GrapeCity.Spreadsheet.WinForms.Ribbon.RibbonConfigToolBar.</summary>
        /// <param name="c1RibbonConfigToolBar">Underlying toolbar that this instance represents.</param>
        public RibbonConfigToolBar(C1.Win.Ribbon.ConfigToolBarControl c1RibbonConfigToolBar)
        {
            // Tag links the native toolbar back to this wrapper.
            c1RibbonConfigToolBar.Tag = this;
            this._c1RibbonConfigToolBar = c1RibbonConfigToolBar;
        }

        internal C1.Win.Ribbon.ConfigToolBarControl LegacyName
        {
            get
            {
                return this._c1RibbonConfigToolBar;
            }
            private set
            {
                this._c1RibbonConfigToolBar = value;
            }
        }

        /// <summary>
        /// The native element that the RibbonItemContainer base works on.
        /// </summary>
        internal sealed override RibbonElementBase ItemContainerCore
        {
            get
            {
                return _c1RibbonConfigToolBar;
            }
        }
    }
}

using FlatButtonAppearance = GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls.FlatButtonAppearance;

namespace GrapeCity.Framework.Views.Controls
{
    /// <summary>
    /// The base of the element buttons (caption, symbol and check buttons). Written from its
    /// subclasses and the theme factories that read it.
    /// </summary>
    internal class ButtonBase : ControlBase
    {
        private FlatButtonAppearance _flatButtonAppearance;

        /// <summary>The colours and border of the flat look; the standard theme factory reads the explicitly set ones.</summary>
        public FlatButtonAppearance FlatButtonAppearance
        {
            get { return _flatButtonAppearance ?? (_flatButtonAppearance = new FlatButtonAppearance()); }
        }
    }
}

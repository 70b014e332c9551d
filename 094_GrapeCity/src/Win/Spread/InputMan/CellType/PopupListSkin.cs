/*
 * Supplies popup-styled themes for drawing a list. The list body uses a standard theme built from
 * the list's fore and back colors, while check boxes and headers use popup themes. Check boxes use
 * a fixed white and black system scheme. Each header's scheme takes its disabled colors from the
 * list's disabled item style. Each property read or call builds a new theme from the base's
 * ListRender.
 */
using System.Drawing;

using GrapeCity.Win.Views;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Themes;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders;


namespace GrapeCity.Win.Spread.InputMan.CellType
{
    /// <summary>
    /// Specialization of the <see cref="GrapeCity.Win.Spread.InputMan.CellType.ListSkin"/> class for a skin that looks <b>Popup</b>.
    /// </summary>
    internal class PopupListSkin : ListSkin
    {				
		
        /// <summary>
        /// Initializes a new instance of the <see cref="PopupListSkin"/> class with default settings.
        /// </summary>
        public PopupListSkin() 
        {
        }
		
        internal PopupListSkin(ListRender listView) : base(listView)
        {
        }

        internal override Theme Theme
        {
            // The list body is drawn with the standard theme, so only check boxes and headers take
            // the popup look.
            get { return new StandardTheme(Win.Views.Drawing.ColorSchemeHelper.GetStandardColorScheme(ListRender.ListData.ForeColor, ListRender.ListData.BackColor)); }
        }
		
        internal override Theme CheckBoxTheme
        {
            // The colors are fixed, so list color changes do not reach check boxes.
            get { return new PopupTheme(ColorScheme.Systems[Color.White,Color.Black]); }
        }

        internal override HeaderRender GetHeaderRender(ComponentState state, ListHeader listHeader)
        {
            ColorScheme col = Win.Views.Drawing.ColorSchemeHelper.GetStandardColorScheme(listHeader.ForeColor, listHeader.BackColor);
            // Copying the disabled item colors makes a disabled header match disabled list items.
            col.DisabledBackground = ListRender.ListData.DisabledItemStyle.BackColor;
            col.DisabledForeground = ListRender.ListData.DisabledItemStyle.ForeColor;
            Theme theme = new PopupTheme(col);
            // If the popup theme reports it is not supported, the header draws with the default
            // theme instead.
            return new HeaderRender(theme != null && theme.IsSupported ? theme : Theme.Default, state, HeaderDirection.Down);
        }
    }
}

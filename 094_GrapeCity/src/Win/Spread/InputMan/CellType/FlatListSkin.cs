/*
 * Supplies flat-styled themes for drawing a list. The list body's theme is built from the list's
 * back and fore colors, check boxes use a fixed white and black system scheme, and each header
 * gets a flat theme whose disabled colors follow the list's disabled item style. Each property
 * read or call builds a new theme from the current colors of the base's ListRender.
 */
using System.Drawing;
using GrapeCity.Win.Views;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Themes;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders;


namespace GrapeCity.Win.Spread.InputMan.CellType
{
    /// <summary>
    /// Specialization of the <see cref="ListSkin"/> class for a skin that looks flat.
    /// </summary>
    internal class FlatListSkin : ListSkin
    {				
        /// <summary>
        /// Initializes a new instance of the <see cref="FlatListSkin"/> class with default settings.
        /// </summary>
        public FlatListSkin() 
        {
        }				
        internal FlatListSkin(ListRender listView) : base(listView)
        {
        }
		
        internal override Theme Theme
        {
            get { return new FlatTheme(ColorScheme.Systems[ListRender.ListData.BackColor,ListRender.ListData.ForeColor]); }
        }
		
        internal override Theme CheckBoxTheme
        {
            // The colors are fixed, so list color changes do not reach check boxes.
            get { return new FlatTheme(ColorScheme.Systems[Color.White,Color.Black]); }
        }


        internal override HeaderRender GetHeaderRender(ComponentState state, ListHeader listHeader)
        {
            ColorScheme col = ColorScheme.Standards[listHeader.BackColor,listHeader.ForeColor];
            // Copying the disabled item colors makes a disabled header match disabled list items.
            col.DisabledBackground = ListRender.ListData.DisabledItemStyle.BackColor;
            col.DisabledForeground = ListRender.ListData.DisabledItemStyle.ForeColor;
            Theme theme = new FlatTheme(col);
            // If the flat theme reports it is not supported, the header draws with the default
            // theme instead.
            return new HeaderRender(theme != null && theme.IsSupported ? theme : Theme.Default, state, HeaderDirection.Down);
        }

    }
}

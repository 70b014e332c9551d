using GrapeCity.Win.Views;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Themes;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders;


namespace GrapeCity.Win.Spread.InputMan.CellType
{
    /// <summary>
    /// Specialization of the <see cref="GrapeCity.Win.Spread.InputMan.CellType.ListSkin" /> class for a skin that looks <b>classic</b>.
    /// </summary>
    internal class ClassicListSkin : ListSkin
    {
    		
        /// <summary>
        /// Initializes a new instance of the <see cref="ClassicListSkin"/> class with default settings.
        /// </summary>
        public ClassicListSkin()
        {
        }
		
        internal ClassicListSkin(ListRender listView) : base(listView)
        {
        }
		
        internal override Theme Theme
        {
            // Builds a new standard theme on each read from the list's current fore and back
            // colours.
            get { return new StandardTheme(Win.Views.Drawing.ColorSchemeHelper.GetStandardColorScheme(ListRender.ListData.ForeColor, ListRender.ListData.BackColor)); }
        }
        
        internal override HeaderRender GetHeaderRender(ComponentState state, ListHeader listHeader)
        {
            // The helper takes fore colour first, then back colour, the reverse of the order used
            // with ColorScheme indexers.
            ColorScheme col = Win.Views.Drawing.ColorSchemeHelper.GetStandardColorScheme(listHeader.ForeColor, listHeader.BackColor);
            col.DisabledBackground = ListRender.ListData.DisabledItemStyle.BackColor;
            col.DisabledForeground = ListRender.ListData.DisabledItemStyle.ForeColor;
            Theme theme  = new StandardTheme(col);

            // The classic colour scheme is always used, whether or not the system theme is
            // supported.
            return new HeaderRender(theme, state, HeaderDirection.Down);
        }
	
    }
}

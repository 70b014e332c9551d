using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;


namespace C1.WPF.SpreadSheet
{
    #region Renamed
    /// <summary>
    /// This class represents a control displaying a list of selectable and scrollable items.
    /// </summary>
    [LicenseProvider]
    public class C1TileListBox : C1ListBox
    {
        internal bool _isLoaded = false;
        /// <summary>
        /// Initializes a new instance of the <see cref="C1TileListBox"/> class.
        /// </summary>
        public C1TileListBox()
        {
            // Uses its own default style key, so a theme can give tiles a separate template from
            // C1ListBox.
            this.DefaultStyleKey = typeof(C1TileListBox);
        }
    }
    #endregion
}

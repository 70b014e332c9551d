using Infragistics.Documents.Excel.ConditionalFormatting.Rendering;

namespace Infragistics.Documents.Excel.ConditionalFormatting
{
    /// <summary>
    /// Exposes information detailing how a cell icon should be rendered.
    /// </summary>
    /// <seealso cref="FormatConditionIcon"/>
    /// <seealso cref="FormatConditionIconSet"/>
    public class CellIconInfo
    {
        #region Member Variables

        private bool _showValue;
        private int _iconIndex;
        private FormatConditionIcon _icon;
        private FormatConditionIconSet _iconSet;

        #endregion // Member Variables

        #region Constructor

        /// <summary>
        /// The icon and its index are stored independently, so the caller is responsible for
        /// IconIndex locating Icon within the Icons of iconSet.
        /// </summary>
        internal CellIconInfo(FormatConditionIconSet iconSet, FormatConditionIcon icon, int iconIndex, bool showValue)
        {
            _iconSet = iconSet;
            _icon = icon;
            _iconIndex = iconIndex;
            _showValue = showValue;
        }

        #endregion // Constructor

        #region Properties

        /// <summary>
        /// Gets the icon that should be used to render the cell.
        /// </summary>
        /// <value>A <see cref="FormatConditionIcon"/>.
        /// </value>
        /// <seealso cref="FormatConditionIcon"/>
        public FormatConditionIcon Icon
        {
            get { return _icon; }
        }

        /// <summary>
        /// Gets the index into the <see cref="FormatConditionIcon"/>
        /// collection exposed by <see cref="FormatConditionIconSet.Icons"/>
        /// property that should be used to locate the Icon.
        /// </summary>
        /// <value>An integer identifying the index of the
        /// icon to be used when rendering the cell.</value>
        public int IconIndex
        {
            get { return _iconIndex; }
        }

        /// <summary>
        /// Gets the icon set from which this Icon was loaded.
        /// </summary>
        /// <value>A <see cref="FormatConditionIconSet"/>.</value>
        /// <seealso cref="FormatConditionIconSet"/>
        public FormatConditionIconSet IconSet
        {
            get { return _iconSet; }
        }

        /// <summary>
        /// Gets a value indicating whether the Value of the cell should be shown
        /// when the cell icon is displayed.
        /// </summary>
        /// <value>If true, the value of the cell should also be rendered when the cell
        /// icon is rendered.</value>
        public bool ShowValue
        {
            get { return _showValue; }
        }
        #endregion // Properties
    }
}

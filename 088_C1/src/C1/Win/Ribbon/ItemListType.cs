using System.ComponentModel;

namespace C1.Win.Ribbon
{
    /// <summary>
    /// Specifies the ribbon item list type.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public enum ItemListType
    {
        /// <summary>
        /// List of items.
        /// </summary>
        Items = 0,
        /// <summary>
        /// List of items on right pane.
        /// </summary>
        RightPaneItems = 1,
        /// <summary>
        /// List of extra items.
        /// </summary>
        ExtraItems = 2
    }
}

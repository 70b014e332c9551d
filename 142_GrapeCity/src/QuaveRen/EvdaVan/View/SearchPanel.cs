using System.ComponentModel;
using System.Windows.Controls;

namespace GrapeCity.QuaveRen.EvdaVan.View
{
    /// <summary>
    /// The Search panel control.
    /// </summary>
    [DesignTimeVisible(false)]
    public class SearchPanel : Control
    {
        /// <summary>
        /// Initializes a new instance of the <b>SearchPanel</b> class.
        /// </summary>
        public SearchPanel()
        {
            // All appearance and content come from the default style for this type.
            DefaultStyleKey = typeof (SearchPanel);
        }
    }
}

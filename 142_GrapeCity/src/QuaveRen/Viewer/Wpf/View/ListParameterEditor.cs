using System.Windows.Controls;

namespace GrapeCity.QuaveRen.Viewer.Wpf.View
{
    using System.ComponentModel;

    /// <summary>
    /// Implements a control for displaying list based report parameters
    /// </summary>
    [DesignTimeVisible(false)]
    public class ListParameterEditor : Control 
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ListParameterEditor"/>
        /// </summary>
        public ListParameterEditor()
        {
            // Relies on the default style keyed by this type for all of its visuals.
            DefaultStyleKey = typeof(ListParameterEditor);
        }
    }
}

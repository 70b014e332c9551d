using System.Windows.Controls;

namespace GrapeCity.QuaveRen.Viewer.Wpf.View
{
    using System.ComponentModel;

    /// <summary>
    /// Implements a control for displaying multiline report parameters
    /// </summary>
    [DesignTimeVisible(false)]
    public class MultilineParameterEditor : Control 
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MultilineParameterEditor"/>
        /// </summary>
        public MultilineParameterEditor()
        {
            // Relies on the default style keyed by this type for all of its visuals.
            DefaultStyleKey = typeof(MultilineParameterEditor);
        }
    }
}

using System.Windows.Controls;

namespace GrapeCity.QuaveRen.View
{
    /// <summary>
    /// Class AnnotationView.
    /// </summary>
    internal class AnnotationView : Control
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AnnotationView" /> class.
        /// </summary>
        public AnnotationView()
        {
            // Ties this control to its implicit style; without it the template is not found.
            DefaultStyleKey = typeof(AnnotationView);
        }
    }
}

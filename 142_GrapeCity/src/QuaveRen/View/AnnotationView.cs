/*
 * A control with no logic; DefaultStyleKey makes WPF look up its template by this type.
 */
using System.Windows.Controls;

namespace GrapeCity.QuaveRen.View
{
	internal class AnnotationView : Control
	{
		public AnnotationView()
		{
			DefaultStyleKey = typeof(AnnotationView);
		}
	}
}

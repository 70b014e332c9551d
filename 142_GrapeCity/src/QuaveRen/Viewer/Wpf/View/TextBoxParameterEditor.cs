using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace GrapeCity.QuaveRen.Viewer.Wpf.View
{
	/// <summary>
	/// Represents text box parameter editor.
	/// </summary>
	[DesignTimeVisible(false)]
	public class TextBoxParameterEditor : Control
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="TextBoxParameterEditor"/> class.
		/// </summary>
		public TextBoxParameterEditor()
		{
			// All appearance comes from the default style keyed on this type, and the class adds
			// no behavior of its own.
			DefaultStyleKey = typeof(TextBoxParameterEditor);
		}
	}
}

using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace C1.WPF.SpreadSheet
{
	[ContentProperty("Content")]
	public class SmallShapePresenter : ContentPresenter
	{
		/// <summary>
		/// is needed to overwrite the presenter's desired size
		/// </summary>
		protected override Size MeasureOverride(Size availableSize)
		{
			// Measures the content with a zero size, so this presenter asks for no layout space
			// whatever its content wants.
			return base.MeasureOverride(new Size());
		}
	}
}

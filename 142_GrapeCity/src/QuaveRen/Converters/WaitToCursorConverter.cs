using System;
using System.Globalization;
using System.Windows.Data;

namespace GrapeCity.QuaveRen.Converters
{
	/// <summary>
	/// Represents a converter for <see cref="bool"/> and <see cref="System.Windows.Input.Cursor"/>.
	/// </summary>
	public partial class WaitToCursorConverter : IValueConverter
	{
		/// <summary>
		/// Does not implemented
		/// </summary>
		/// <param name="value">This parameter is unused in this case.</param>
		/// <param name="targetType">This parameter is unused in this case.</param>
		/// <param name="parameter">This parameter is unused in this case.</param>
		/// <param name="culture">This parameter is unused in this case.</param>
		/// <returns>Throw <see cref="System.NotImplementedException"/>.</returns>
		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// Only the bool-to-cursor direction is supported; a two-way binding fails here.
			throw new NotImplementedException();
		}
	}
}

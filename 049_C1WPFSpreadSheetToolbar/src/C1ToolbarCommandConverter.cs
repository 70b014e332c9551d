using System;
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Controls.Primitives;
using System.Windows;

namespace C1.WPF.SpreadSheet.Toolbar
{
	/// <summary>
	/// For internal use only!
	/// </summary>
	/// <remarks>
	/// Converts the target ButtonBase.Command to ButtonBase.CommandParameter.
	/// </remarks>
	[System.ComponentModel.Browsable(false)]
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	public class C1ToolbarCommandConverter : IValueConverter
	{
		/// <summary>
		/// Converts the target ButtonBase.Command to ButtonBase.CommandParameter.
		/// </summary>
		/// <param name="value">The Command should be bound to this object.</param>
		/// <param name="targetType"></param>
		/// <param name="parameter"></param>
		/// <param name="culture"></param>
		/// <returns>The object to which Command is bound, or the Command (if it is not a command based on C1Command).</returns>
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			var btn = value as System.Windows.Controls.Primitives.ButtonBase;
			if (btn != null)
			{
				var command = btn.Command;
				// Only commands of type C1ToolbarCommand are returned as themselves. For any other
				// command, or a value that is not a button, the value passes through unchanged.
				if (command is C1ToolbarCommand)
					return command;
			}
			return value;
		}

		/// <summary>
		/// Not implemented.
		/// </summary>
		/// <param name="value"></param>
		/// <param name="targetType"></param>
		/// <param name="parameter"></param>
		/// <param name="culture"></param>
		/// <returns></returns>
		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// One-way only; binding back through this converter throws.
			throw new NotImplementedException();
		}
	}
}

using System.Windows.Media;

namespace C1.WPF.SpreadSheet.DorviRo3D
{
	/// <summary>
	/// Represents a value 2 brush converter.
	/// </summary>
	internal interface IValueToBrush
	{
		/// <summary>
		/// Gets a brush object which is associated with a specific value.
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		Brush ValueToBrush(double value);

		/// <summary>
		/// Gets a brush object which is associated with a specific value.
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		Brush ValueToBrushStep(double value);

		/// <summary>
		/// Gets a color object which is associated with a specific value.
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		Color ValueToColor(double value);

		/// <summary>
		/// Gets a color object which is associated with a specific value.
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		Color ValueToColorStep(double value);

		/// <summary>
		/// Gets all the values between the specific values which have been specified by Color settings.
		/// </summary>
		/// <param name="min"></param>
		/// <param name="max"></param>
		/// <returns></returns>
		double[] GetLevelsInRange(double min, double max);
	}
}

/*
 * Wraps one AxisData reference behind a plain get and set property.
 */
namespace GrapeCity.Documents.Excel.AutoIo.Drawing;

internal class AxisHolder
{
	private AxisData axis;

	public AxisData Axis
	{
		get
		{
			return axis;
		}
		set
		{
			axis = value;
		}
	}
}

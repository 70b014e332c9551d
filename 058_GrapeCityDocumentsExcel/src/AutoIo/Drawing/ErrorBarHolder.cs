/*
 * Wraps one ErrorBarData reference behind a plain get and set.
 */
namespace GrapeCity.Documents.Excel.AutoIo.Drawing;

internal class ErrorBarHolder
{
	private ErrorBarData errorBar;

	public ErrorBarData ErrorBar
	{
		get
		{
			return errorBar;
		}
		set
		{
			errorBar = value;
		}
	}
}

/*
 * Wraps one TitleData reference behind a plain get and set.
 */
namespace GrapeCity.Documents.Excel.AutoIo.Drawing;

internal class TitleHolder
{
	private TitleData title;

	public TitleData Title
	{
		get
		{
			return title;
		}
		set
		{
			title = value;
		}
	}
}

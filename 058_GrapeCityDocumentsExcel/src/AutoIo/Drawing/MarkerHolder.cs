/*
 * Wraps one MarkerData reference behind a plain get and set.
 */
namespace GrapeCity.Documents.Excel.AutoIo.Drawing;

internal class MarkerHolder
{
	private MarkerData marker;

	public MarkerData Marker
	{
		get
		{
			return marker;
		}
		set
		{
			marker = value;
		}
	}
}

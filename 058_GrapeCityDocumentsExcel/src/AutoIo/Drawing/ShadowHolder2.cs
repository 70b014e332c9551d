/*
 * Wraps one ShadowData reference behind a plain get and set.
 */
namespace GrapeCity.Documents.Excel.AutoIo.Drawing;

internal class ShadowHolder2
{
	private ShadowData shadow;

	public ShadowData Shadow
	{
		get
		{
			return shadow;
		}
		set
		{
			shadow = value;
		}
	}
}

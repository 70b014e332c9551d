/*
 * Wraps one GlowData reference behind a plain get and set.
 */
namespace GrapeCity.Documents.Excel.AutoIo.Drawing;

internal class GlowHolder
{
	private GlowData glow;

	public GlowData Glow
	{
		get
		{
			return glow;
		}
		set
		{
			glow = value;
		}
	}
}

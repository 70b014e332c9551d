/*
 * Forwards Shadow and Glow to separate holders that are created on first assignment; each getter
 * returns null until its own setter has run.
 */
namespace GrapeCity.Documents.Excel.AutoIo.Drawing;

internal class EffectWrapper
{
	private ShadowHolder2 shadow;

	private GlowHolder glow;

	public ShadowData Shadow
	{
		get
		{
			return shadow?.Shadow;
		}
		set
		{
			if (shadow == null)
			{
				shadow = new ShadowHolder2();
			}
			shadow.Shadow = value;
		}
	}

	public GlowData Glow
	{
		get
		{
			return glow?.Glow;
		}
		set
		{
			if (glow == null)
			{
				glow = new GlowHolder();
			}
			glow.Glow = value;
		}
	}
}

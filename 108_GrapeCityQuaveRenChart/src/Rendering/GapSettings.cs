/*
 * Outline style with an added unchecked Gap, defaulting to 0.5.
 */
namespace GrapeCity.QuaveRen.Chart.Rendering
{
	internal sealed class GapSettings : OutlineStyle
	{
		public float Gap
		{
			get { return gap; }
			set { gap = value; }
		}
		private float gap = 0.5F;
	}
}

namespace GrapeCity.QuaveRen.Drawing.Gdi
{
	public partial class RText
	{
		/// <summary>Points per inch: text paddings are given in points, layout in inches.</summary>
		internal const float ptPerInch = 72f;
	}
}

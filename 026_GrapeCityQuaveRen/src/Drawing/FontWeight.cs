namespace GrapeCity.QuaveRen.Drawing
{
	/// <summary>
	/// Weight of a font, in the CSS numeric scale (as the extension API's FontWeight).
	/// </summary>
	public enum FontWeight
	{
		Lighter = 0,
		Thin = 100,
		ExtraLight = 200,
		Light = 300,
		Normal = 400,
		Medium = 500,
		SemiBold = 600,
		Bold = 700,
		ExtraBold = 800,
		Heavy = 900,
		Bolder = 1000,
	}
}

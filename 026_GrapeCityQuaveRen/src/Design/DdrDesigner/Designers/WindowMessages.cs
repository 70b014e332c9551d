namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
	/// <summary>
	/// Windows message numbers the designers' window procedures compare against.
	/// </summary>
	internal static class WindowMessages
	{
		public const int WM_LBUTTONDOWN = 0x0201;
	}
}

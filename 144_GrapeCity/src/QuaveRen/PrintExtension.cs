namespace GrapeCity.QuaveRen
{
	using GrapeCity.QuaveRen.Viewer.Wpf;
	using GrapeCity.Viewer.Common;
	using GrapeCity.Viewer.Common.Model;

	/// <summary>
	/// Provides a set of methods for Page Document printing.
	/// </summary>
	public static class PrintExtension
	{
		/// <summary>
		/// Builds a fresh viewer model with a null second argument for printing contexts.
		/// </summary>
		internal static IApplicationContext CreatePrintContext()
		{
			return new WpfApplicationContext(new ViewerModel(), null);
		}
	}
}

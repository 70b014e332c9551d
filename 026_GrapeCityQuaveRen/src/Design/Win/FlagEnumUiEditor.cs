using GrapeCity.QuaveRen.Design.Resources;

namespace GrapeCity.QuaveRen.Design.Win
{
	/// <summary>
	/// The ui editor for FlagsAT
	/// </summary>
	public class FlagEnumUiEditor : GrapeCity.QuaveRen.Viewer.Win.FlagEnumUiEditor
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="T:FlagEnumUiEditor"/> class.
		/// </summary>
		public FlagEnumUiEditor() : base(CommonResources.ResourceManager)
		{
		}
	}
}

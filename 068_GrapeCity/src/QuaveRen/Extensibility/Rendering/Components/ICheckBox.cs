using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
	///<summary>Provides access to the properties that identify a CheckBox report item instance.</summary>
	public interface ICheckBox : ITextItem
	{
		/// <summary>
		/// Gets the checked value of the checkbox.
		/// </summary>
		bool Checked { get; }

		/// <summary>
		/// Gets the alignment of the checkbox.
		/// </summary>
		CheckAlignment CheckAlignment { get; }
	}
}

using System.Drawing;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
	/// <summary>
	/// Represents a check box report item.
	/// </summary>
	public interface ICheckBox : ITextItem
	{
		/// <summary>
		/// Gets a value indicating whether the check box is checked.
		/// </summary>
		bool Checked { get; }

		/// <summary>
		/// Gets the alignment of the check mark.
		/// </summary>
		ContentAlignment CheckAlignment { get; }
	}
}

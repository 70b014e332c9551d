using System.Drawing;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
	/// <summary>
	/// Defines the components of a CheckBox.
	/// </summary>
	public interface ICheckBox : ITextItem
	{
		/// <summary>
		/// Gets a value that specifies whether a CheckBox control is checked. 
		/// </summary>
		bool Checked { get; }

        /// <summary>
		/// Gets whether a CheckBox control is aligned at Right or Left
		/// </summary>
		ContentAlignment CheckAlignment { get; }
	}
}

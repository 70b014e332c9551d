using System.Drawing;
using GrapeCity.QuaveRen.Extensibility.Definition.Components;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
    /// <summary>
    /// Encapsulates the behaviour of a CheckBox.
    /// </summary>
    public interface ICheckBox : ITextItem
    {
        /// <summary>
        /// Gets a value indicating that the CheckBox is checked.
        /// </summary>
        bool Checked { get; }
        /// <summary>
        /// Gets the alignmnet of the checkbox in its rectangle.
        /// </summary>
        ContentAlignment CheckAlignment { get; }
    }
}

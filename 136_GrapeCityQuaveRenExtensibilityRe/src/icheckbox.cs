/*
 * A text item that adds a checked state and an alignment for the box.
 */
namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
    using System.Drawing;

    public interface ICheckBox : ITextItem
    {
        bool Checked { get; }

        ContentAlignment CheckAlignment { get; }
    }
}

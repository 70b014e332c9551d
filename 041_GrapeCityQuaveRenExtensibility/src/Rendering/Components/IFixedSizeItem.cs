using GrapeCity.QuaveRen.Extensibility.Definition.Components;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
    /// <summary>
    /// Encapsulates the behaviour of an Item Whose Size is Fixed.
    /// </summary>
    public interface IFixedSizeItem
    {
        /// <summary>
        /// Gets the fixed width of the item.
        /// </summary>
        Length FixedWidth { get; }
        /// <summary>
        /// Gets the fixed height of the item.
        /// </summary>
        Length FixedHeight { get; }
    }
}

using System;
using System.Drawing;

// The caret device of an element container, written from its implementers (RootElementContainer.NullCaretDevice,
// ElementContainerControl) and from the older copy of the framework in 094 (CellType.Views.CaretDevice).
namespace GrapeCity.Framework.Views
{
    /// <summary>Base for caret devices; each container supplies one, and the null-host container returns fixed defaults and drops every set.</summary>
    internal abstract class CaretDevice : DeviceBase
    {
        public CaretDevice(IElementContainer owner) : base(owner) { }

        public abstract TimeSpan BlinkTime { get; set; }

        public abstract CaretFace Face { get; set; }

        public abstract Point Position { get; set; }
    }

    /// <summary>The shape of a caret; the constructor is internal, so only this assembly adds shapes.</summary>
    internal abstract class CaretFace
    {
        internal CaretFace() { }

        public abstract int Width { get; }

        public abstract int Height { get; }
    }
}

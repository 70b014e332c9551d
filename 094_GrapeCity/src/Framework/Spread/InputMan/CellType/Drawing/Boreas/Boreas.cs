using System;
using System.Drawing;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Boreas
{
    internal interface IDeviceContext
    {
        IntPtr Handle { get; }
    }

    /// <summary>
    /// Puts back the state that was captured when this object was created.
    /// </summary>
    internal interface IRestorable
    {
        void Restore();
    }
    /// <summary>
    /// snaped interface
    /// </summary>
    internal interface ISnapedable
    {
        /// <summary>
        /// snapshot
        /// </summary>
        /// <returns>snap object</returns>
        IRestorable Snap();
    }

    /// <summary>
    /// Interface of an Style.
    /// </summary>
    internal interface IStyle
    {
        /// <summary>
        /// Applies the style to the context, and unlike IEffect it gives no way to restore the
        /// previous state.
        /// </summary>
        void Apply(object context);
    }

    /// <summary>
    /// Interface of an Glyph.
    /// </summary>
    internal interface IGlyph
    {
        /// <summary>
        /// Measures the size needed to draw the glyph in the given context.
        /// </summary>
        Size Measure(object context);
        void Draw(object context, Rectangle bounds);
    }
}

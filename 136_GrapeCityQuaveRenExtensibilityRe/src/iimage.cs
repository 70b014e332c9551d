/*
 * Describes an image item: its value with the source and MIME type needed to read it, sizing,
 * alignment given as strings, grow and shrink flags, resolution and action. GetDrawImageCopy
 * returns a System.Drawing Image.
 */
using GrapeCity.QuaveRen.Extensibility.Definition.Components;
using System.Drawing;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
    public interface IImage
    {
        object Value { get; }

        ImageSource Source { get; }

        string MimeType { get; }

        ImageSizing Sizing { get; }

        Image GetDrawImageCopy();

        string HorizontalAlignment { get; }

        string VerticalAlignment { get; }

        bool CanGrow { get; }

        bool CanShrink { get; }

        float HorizontalResolution { get; }

        float VerticalResolution { get; }
        IAction Action{get;}
    }
}

/*
 * Lets a drawing canvas draw a meta stream with extension-method syntax by passing every argument
 * unchanged to MetaCanvas.Draw.
 */
using System.IO;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.ToC;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Viewer.Common.Rdlx
{
    internal static class CanvasMetaExtensions
    {
        /// <summary>
        /// No argument checks happen here, so null or invalid values reach MetaCanvas.Draw exactly
        /// as given.
        /// </summary>
        public static void DrawMetaStream(this IDrawingCanvas canvas, Stream stream, MetaCanvas.DelayedContent delayedContent, MetaCanvas.Images images, TargetDeviceKind deviceKind, IBookmarkService bookmarkService)
        {
            MetaCanvas.Draw(canvas, stream, delayedContent, images, deviceKind, bookmarkService);
        }
    }
}

/*
 * Text item whose text is rendered from its layout area on the first read and then cached. Bounds
 * are the area scaled by 1/1440, as in the image item.
 */
using System;
using System.IO;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model.DocumentModel;

namespace GrapeCity.QuaveRen.Viewer.Win.Rdlx
{
    internal sealed class LayoutAreaTextItem : TextItem
    {
        private string _text;

        private readonly Func<string> _getItemText;

        public LayoutAreaTextItem(int itemIndex, ILayoutArea area, ITextRenderer renderer)
            : base(itemIndex,
            new Rect(area.Left, area.Top, area.Width, area.Height).Scale(1.0 / 1440.0))
        {
            if(area == null)
            {
                throw new ArgumentNullException("area");
            }
            if(renderer == null)
            {
                throw new ArgumentNullException("renderer");
            }
            // Only the renderer and area are captured; nothing is rendered until Text is read.
            _getItemText = () => GetItemText(renderer, area);
        }

        /// <summary>
        /// Renders the owner of the area's content range into a string, inside the page's rendering
        /// context when the area has a page; the context is left in finally, even if rendering
        /// throws.
        /// </summary>
        private static string GetItemText(ITextRenderer renderer, ILayoutArea area)
        {
            var textWriter = new StringWriter();
            var page = area.Page;
            if(page != null)
            {
                page.EnterRenderingContext();
            }
            try
            {
                renderer.Render(textWriter, area.ContentRange.Owner);
            }
            finally
            {
                if(page != null)
                {
                    page.LeaveRenderingContext();
                }
            }
            return textWriter.ToString();
        }

        public override string Text
        {
            get
            {
                // Only null triggers rendering, so an empty result is cached too; if rendering
                // throws, nothing is cached and the next read tries again.
                return _text ?? (_text = _getItemText());
            }
        }
    }
}

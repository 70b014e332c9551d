/*
 * Writes a check box item as an HTML table cell, with a checked or unchecked PNG mark placed
 * above, beside or below the item's content according to its check alignment. BeginElement opens
 * the outer td. For a styled check box it also opens an inner table whose rows and cells depend on
 * the alignment, and leaves one td open for the content. EndElement finishes that layout and
 * closes everything. The two calls share the checkBoxArea field, so they must run as a pair for
 * the same area with no other check box in between. The mark images are read from resources once
 * per instance and cached as bytes.
 */
using System.IO;
using System.Collections.Specialized;
using GrapeCity.QuaveRen.Core.Export.Html.Page.Renderers;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Components;

namespace GrapeCity.QuaveRen.Core.Export.Html.Page.Styling
{
    internal sealed class CheckBoxRenderer3 : TextRenderer
    {
        /// <summary>
        /// Area whose check box layout BeginElement opened. It is null when only the plain td was
        /// written, which tells EndElement to close just that td.
        /// </summary>
        private ILayoutArea checkBoxArea;
        /// <summary>
        /// PNG bytes of the two mark images, filled on first use by the properties below and then
        /// reused for the renderer's lifetime.
        /// </summary>
        private byte[] checkedPicture;
        private byte[] uncheckedPicture;
        /// <summary>
        /// Emits one inline img whose src is a cid: reference obtained from the image manager for
        /// the checked or unchecked picture. The cast to ICheckBox is unconditional, so callers
        /// pass only areas that BeginElement accepted. Each call wraps a new MemoryStream around
        /// the cached bytes, and the cached array itself is left as is.
        /// </summary>
        private void RenderCheckMark(IPageContext context, ILayoutArea area)
        {
            ICheckBox checkBox = (ICheckBox) area.ReportItem;

            context.BodyWriter.StartElement("img");
            context.BodyWriter.AddAttribute("style", "display:inline-block;");

            context.BodyWriter.AddAttribute("src",
                            "cid:" + (checkBox.Checked
                                          ? context.MainContext.ImageManager.GetImageSrc(context.MainContext.ImageManager.GetImageKey(new MemoryImage {Value = (new ImageInfo(new MemoryStream(MarkCheckedPicture), "image/png"))}, null, context))
                                          : context.MainContext.ImageManager.GetImageSrc(context.MainContext.ImageManager.GetImageKey(new MemoryImage {Value = (new ImageInfo(new MemoryStream(MarkNotCheckedPicture), "image/png"))}, null, context)))
                            );

            context.BodyWriter.EndElement();
        }

        /// <summary>
        /// Loads CheckBoxChecked.png on the first call. The ?? assignment makes later calls return
        /// the same array.
        /// </summary>
        private byte[] MarkCheckedPicture
        {
            get
            {
                return checkedPicture ?? (checkedPicture = LoadResource("CheckBoxChecked.png"));
            }
        }

        /// <summary>
        /// Same lazy pattern as MarkCheckedPicture, for CheckBoxUnchecked.png.
        /// </summary>
        private byte[] MarkNotCheckedPicture
        {
            get
            {
                return uncheckedPicture ?? (uncheckedPicture = LoadResource("CheckBoxUnchecked.png"));
            }
        }

        /// <summary>
        /// Reads the named resource completely into a byte array and disposes both the stream and
        /// the reader on return. The stream length is cast to int, so the resource must fit in an
        /// int-sized array.
        /// </summary>
        private static byte[] LoadResource(string name)
        {
            using (Stream markStream = ResourceLoader.GetResource(name))
                using (BinaryReader brdr = new BinaryReader(markStream))
                    return brdr.ReadBytes((int)(markStream.Length));
        }
        protected override void BeginElement(ILayoutArea area, IPageContext documentBuilder, RenderInfo criteria, NameValueCollection attributes)
        {
            // The surrounding table places this td, so positioning, overflow hiding and shifting
            // are switched off for it.
            RenderInfo flags = criteria.AddFlags(RenderOptions.NoPositioning | RenderOptions.HideOverflowStyle | RenderOptions.NotShifted);
            IStyle style = area.GetStyle();
            ICheckBox checkbox = area.ReportItem as ICheckBox;
            // Without a style or a check box item there is no mark to draw. Only the plain td is
            // opened, and checkBoxArea is cleared so that EndElement closes just that element.
            if (style == null || checkbox == null)
            {
                checkBoxArea = null;
                WriteAreaAttributes(documentBuilder, area, flags, "td", attributes);
                return;
            }
            CheckAlignment align = checkbox.CheckAlignment;
            checkBoxArea = area;

            WriteAreaAttributes(documentBuilder, area, flags, "td", attributes);
            // Inner full-width table, with its first row and cell opened. The content goes into
            // whichever td is still open when this method returns.
            documentBuilder.BodyWriter.StartElementWithAttributes("table", TableRenderer2.CreateTableAttributes(true));
            documentBuilder.BodyWriter.StartElement("tr");
            documentBuilder.BodyWriter.StartElement("td");

            // These alignments draw the mark before the content. TopRight writes an empty cell and
            // then the mark, and puts the content in a new row. MiddleLeft and MiddleCenter put
            // the mark and the content side by side in one row. MiddleRight and the Bottom
            // alignments draw nothing here and leave the first td open for the content.
            if (align == CheckAlignment.TopLeft || align == CheckAlignment.TopCenter || align == CheckAlignment.TopRight || align == CheckAlignment.MiddleCenter || align == CheckAlignment.MiddleLeft)
            {
                if (align == CheckAlignment.TopRight)
                {
                    documentBuilder.BodyWriter.WriteRawContent("");
                    documentBuilder.BodyWriter.EndElement();
                    documentBuilder.BodyWriter.StartElement("td");
                }

                RenderCheckMark(documentBuilder, area);

                if (align == CheckAlignment.TopLeft)
                {
                    documentBuilder.BodyWriter.EndElement();
                    documentBuilder.BodyWriter.StartElement("td");
                    documentBuilder.BodyWriter.WriteRawContent("");
                }
                // Top alignments close the mark row and start a second row, so the content sits
                // below the mark.
                if (align == CheckAlignment.TopLeft || align == CheckAlignment.TopCenter || align == CheckAlignment.TopRight)
                {
                    documentBuilder.BodyWriter.EndElement();
                    documentBuilder.BodyWriter.EndElement();

                    documentBuilder.BodyWriter.StartElement("tr");
                    documentBuilder.BodyWriter.StartElement("td");
                }

                if (align == CheckAlignment.TopLeft)
                {
                    documentBuilder.BodyWriter.WriteRawContent("");
                    documentBuilder.BodyWriter.EndElement();
                    documentBuilder.BodyWriter.StartElement("td");
                }

                // Closes the current cell and opens the td that receives the content.
                documentBuilder.BodyWriter.EndElement();
                documentBuilder.BodyWriter.StartElement("td");
            }
        }

        /// <summary>
        /// Runs after the content has been written into the td that BeginElement left open, and
        /// handles the alignments that put the mark after the content.
        /// </summary>
        protected override void EndElement(IPageContext documentBuilder)
        {
            if (checkBoxArea != null)
            {
                CheckAlignment align = (checkBoxArea.ReportItem as ICheckBox).CheckAlignment;

                // Right alignments close the content cell and open a new cell beside it. For
                // MiddleRight that new cell receives the mark, on the same row as the content.
                if (align == CheckAlignment.TopRight || align == CheckAlignment.MiddleRight || align == CheckAlignment.BottomRight)
                {
                    documentBuilder.BodyWriter.EndElement();
                    documentBuilder.BodyWriter.StartElement("td");
                }

                if (align == CheckAlignment.TopRight || align == CheckAlignment.BottomRight)
                {
                    documentBuilder.BodyWriter.WriteRawContent("");
                }

                // Bottom alignments close the content row and start a new row for the mark.
                // BottomRight writes an empty cell first, so the mark lands in the second column.
                if (align == CheckAlignment.BottomLeft || align == CheckAlignment.BottomCenter || align == CheckAlignment.BottomRight)
                {
                    documentBuilder.BodyWriter.EndElement();
                    documentBuilder.BodyWriter.EndElement();

                    documentBuilder.BodyWriter.StartElement("tr");
                    documentBuilder.BodyWriter.StartElement("td");
                }

                if (align == CheckAlignment.BottomRight)
                {
                    documentBuilder.BodyWriter.WriteRawContent("");
                    documentBuilder.BodyWriter.EndElement();
                    documentBuilder.BodyWriter.StartElement("td");
                }

                if (align == CheckAlignment.MiddleRight || align == CheckAlignment.BottomLeft || align == CheckAlignment.BottomCenter || align == CheckAlignment.BottomRight)
                {
                    RenderCheckMark(documentBuilder, checkBoxArea);
                }

                if (align == CheckAlignment.BottomLeft)
                {
                    documentBuilder.BodyWriter.EndElement();
                    documentBuilder.BodyWriter.StartElement("td");
                    documentBuilder.BodyWriter.WriteRawContent("");
                }

                // Closes the last td, its tr and the inner table.
                documentBuilder.BodyWriter.EndElement();
                documentBuilder.BodyWriter.EndElement();
                documentBuilder.BodyWriter.EndElement();
            }
            // Always closes the outer td from BeginElement, including when no check box layout was
            // written.
            documentBuilder.BodyWriter.EndElement();
        }
    }
}

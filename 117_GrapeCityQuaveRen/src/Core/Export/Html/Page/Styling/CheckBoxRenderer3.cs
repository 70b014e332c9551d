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
        private ILayoutArea checkBoxArea;
        private byte[] checkedPicture;
        private byte[] uncheckedPicture;
        private void RenderCheckMark(IPageContext context, ILayoutArea area)
        {
            ICheckBox checkBox = (ICheckBox) area.ReportItem;

            context.BodyWriter.hw("img");
            context.BodyWriter.hv("style", "display:inline-block;");

            context.BodyWriter.hv("src",
                            "cid:" + (checkBox.Checked
                                          ? context.MainContext.ImageManager.GetImageSrc(context.MainContext.ImageManager.GetImageKey(new MemoryImage {Value = (new ImageInfo(new MemoryStream(MarkCheckedPicture), "image/png"))}, null, context))
                                          : context.MainContext.ImageManager.GetImageSrc(context.MainContext.ImageManager.GetImageKey(new MemoryImage {Value = (new ImageInfo(new MemoryStream(MarkNotCheckedPicture), "image/png"))}, null, context)))
                            );

            context.BodyWriter.hx();
        }

        private byte[] MarkCheckedPicture
        {
            get
            {
                return checkedPicture ?? (checkedPicture = LoadResource("CheckBoxChecked.png"));
            }
        }

        private byte[] MarkNotCheckedPicture
        {
            get
            {
                return uncheckedPicture ?? (uncheckedPicture = LoadResource("CheckBoxUnchecked.png"));
            }
        }

        private static byte[] LoadResource(string name)
        {
            using (Stream markStream = ResourceLoader.GetResource(name))
                using (BinaryReader brdr = new BinaryReader(markStream))
                    return brdr.ReadBytes((int)(markStream.Length));
        }
        protected override void BeginElement(ILayoutArea area, IPageContext documentBuilder, RenderInfo criteria, NameValueCollection attributes)
        {
            RenderInfo flags = criteria.AddFlags(RenderOptions.NoPositioning | RenderOptions.HideOverflowStyle | RenderOptions.NotShifted);
            IStyle style = area.GetStyle();
            ICheckBox checkbox = area.ReportItem as ICheckBox;
            if (style == null || checkbox == null)
            {
                checkBoxArea = null;
                WriteAreaAttributes(documentBuilder, area, flags, "td", attributes);
                return;
            }
            CheckAlignment align = checkbox.CheckAlignment;
            checkBoxArea = area;

            WriteAreaAttributes(documentBuilder, area, flags, "td", attributes);
            documentBuilder.BodyWriter.ik("table", TableRenderer2.CreateTableAttributes(true));
            documentBuilder.BodyWriter.hw("tr");
            documentBuilder.BodyWriter.hw("td");

            if (align == CheckAlignment.LeftTop || align == CheckAlignment.CenterTop || align == CheckAlignment.RightTop || align == CheckAlignment.Center || align == CheckAlignment.LeftMiddle)
            {
                if (align == CheckAlignment.RightTop)
                {
                    documentBuilder.BodyWriter.hz("");
                    documentBuilder.BodyWriter.hx();
                    documentBuilder.BodyWriter.hw("td");
                }

                RenderCheckMark(documentBuilder, area);

                if (align == CheckAlignment.LeftTop)
                {
                    documentBuilder.BodyWriter.hx();
                    documentBuilder.BodyWriter.hw("td");
                    documentBuilder.BodyWriter.hz("");
                }
                if (align == CheckAlignment.LeftTop || align == CheckAlignment.CenterTop || align == CheckAlignment.RightTop)
                {
                    documentBuilder.BodyWriter.hx();
                    documentBuilder.BodyWriter.hx();

                    documentBuilder.BodyWriter.hw("tr");
                    documentBuilder.BodyWriter.hw("td");
                }

                if (align == CheckAlignment.LeftTop)
                {
                    documentBuilder.BodyWriter.hz("");
                    documentBuilder.BodyWriter.hx();
                    documentBuilder.BodyWriter.hw("td");
                }

                documentBuilder.BodyWriter.hx();
                documentBuilder.BodyWriter.hw("td");
            }
        }

        protected override void EndElement(IPageContext documentBuilder)
        {
            if (checkBoxArea != null)
            {
                CheckAlignment align = (checkBoxArea.ReportItem as ICheckBox).CheckAlignment;

                if (align == CheckAlignment.RightTop || align == CheckAlignment.RightMiddle || align == CheckAlignment.RightBottom)
                {
                    documentBuilder.BodyWriter.hx();
                    documentBuilder.BodyWriter.hw("td");
                }

                if (align == CheckAlignment.RightTop || align == CheckAlignment.RightBottom)
                {
                    documentBuilder.BodyWriter.hz("");
                }

                if (align == CheckAlignment.LeftBottom || align == CheckAlignment.CenterBottom || align == CheckAlignment.RightBottom)
                {
                    documentBuilder.BodyWriter.hx();
                    documentBuilder.BodyWriter.hx();

                    documentBuilder.BodyWriter.hw("tr");
                    documentBuilder.BodyWriter.hw("td");
                }

                if (align == CheckAlignment.RightBottom)
                {
                    documentBuilder.BodyWriter.hz("");
                    documentBuilder.BodyWriter.hx();
                    documentBuilder.BodyWriter.hw("td");
                }

                if (align == CheckAlignment.RightMiddle || align == CheckAlignment.LeftBottom || align == CheckAlignment.CenterBottom || align == CheckAlignment.RightBottom)
                {
                    RenderCheckMark(documentBuilder, checkBoxArea);
                }

                if (align == CheckAlignment.LeftBottom)
                {
                    documentBuilder.BodyWriter.hx();
                    documentBuilder.BodyWriter.hw("td");
                    documentBuilder.BodyWriter.hz("");
                }

                documentBuilder.BodyWriter.hx();
                documentBuilder.BodyWriter.hx();
                documentBuilder.BodyWriter.hx();
            }
            documentBuilder.BodyWriter.hx();
        }
    }
}

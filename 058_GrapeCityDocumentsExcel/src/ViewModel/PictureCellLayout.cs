/*
 * Draws a picture into a cell from a blob kept in the workbook's lazy object table. CreateImage
 * reads the cell's Visible2 value as a RangeKey, looks the blob up by its First member, and picks
 * the image kind from the blob name's extension, returning null when the extension names no
 * ImageType. RenderImage decodes the bytes only to read the picture's size, then chooses geometry
 * from the key's Count: 0 fits inside the cell keeping proportions, 1 stretches to the cell, 2
 * keeps the natural size and 3 takes sizes from Max and Min. Every case except 1 is aligned by the
 * cell alignment.
 */
using GrapeCity.Documents.Excel.AutoIo;
using GrapeCity.Documents.Excel.AutoIo.Styles;
using GrapeCity.Documents.Excel.Drawing;
using System;

namespace GrapeCity.Documents.Excel.ViewModel
{
    internal class PictureCellLayout : CellRenderer
    {
        public PictureCellLayout(PrintSheetPage context, PageSettings pageSettings) : base(context, pageSettings)
        {
        }

        protected override void OnUpdateLayout()
        {
            Content = CreateImage();
        }

        private DrawingElement CreateImage()
        {
            RangeKey imgData = ((CellRenderBase)this).Visible2 as RangeKey;
            ImageShape img = new ImageShape(this.Bounds2);
            NamedBlob image;

            // The table lookup is serialized with other code that locks
            // RequestHandlerHolder.SyncRoot.
            lock (RequestHandlerHolder.SyncRoot)
            {
                image = (NamedBlob)(Workbook.Book.WorkbookModel as WorkbookDocument).SheetModel.LazyObjectTable.GetObject(imgData.First);
            }
            ImageType resultimageFormatEnum;
            // The extension without its dot is matched case-insensitively, so .PNG and .png parse
            // the same.
            var tResult = Enum.TryParse(System.IO.Path.GetExtension(image.Name).Substring(1), true, out resultimageFormatEnum);

            if (tResult)
            {
                img.ImageData = image.Data;
                img.ImageKind = resultimageFormatEnum;

                RenderImage(imgData, img, image);
                return img;
            }
            return null;
        }

        private void RenderImage(RangeKey imgData, ImageShape img, NamedBlob image)
        {
            // The decoded image and its stream are disposed here; only their width and height are
            // read, while ImageData keeps the raw bytes.
            using (System.IO.MemoryStream str = new System.IO.MemoryStream(image.Data))
            {
                using (GrapeCity.Documents.Drawing.Image imgResult = GrapeCity.Documents.Drawing.Image.FromStream(str, false, 0))
                {
                    double width = FormulaUtil.PointsToPixels(imgResult.Width, -1);
                    double height = FormulaUtil.PointsToPixels(imgResult.Height, -1);
                    double left = 0, top = 0;
                    CellAlignment2 tAlighs = X.Alignment.Clone();
                    // General alignment places the picture as Left.
                    if (tAlighs.HorizontalAlign == HorizontalAlignment.General)
                    {
                        tAlighs.HorizontalAlign = HorizontalAlignment.Left;
                    }
                    if (imgData.Count == 0)
                    {
                        ValueTuple<double, double> tSize = Worksheet3.FitSizeInside(width, height, Bounds2.Width, Bounds2.Height);
                        Tuple<double, double> location = Worksheet3.ComputeAlignedOffsets(tSize.Item1, tSize.Item2, Bounds2.Width, Bounds2.Height, tAlighs, 0);
                        left = location.Item1;
                        top = location.Item2;
                        width = tSize.Item1;
                        height = tSize.Item2;
                    }
                    else if (imgData.Count == 1)
                    {
                        width = Bounds2.Width;
                        height = Bounds2.Height;
                    }
                    else if (imgData.Count == 2)
                    {
                        Tuple<double, double> location = Worksheet3.ComputeAlignedOffsets(width, height, Bounds2.Width, Bounds2.Height, tAlighs, 0);
                        left = location.Item1;
                        top = location.Item2;
                    }
                    else if (imgData.Count == 3)
                    {
                        // Both values give an exact size; Max alone sets the width and scales the
                        // height to keep proportions, Min alone sets the height likewise. If Max
                        // converts to 80, a 200 by 100 image becomes 80 by 40.
                        if (imgData.Max.HasValue && imgData.Min.HasValue)
                        {
                            width = FormulaUtil.PointsToPixels(imgData.Max.Value, -1);
                            height = FormulaUtil.PointsToPixels(imgData.Min.Value, -1);
                        }
                        else if (imgData.Max.HasValue)
                        {
                            height = height * FormulaUtil.PointsToPixels(imgData.Max.Value, -1) / width;
                            width = FormulaUtil.PointsToPixels(imgData.Max.Value, -1);
                        }
                        else if (imgData.Min.HasValue)
                        {
                            width = width * FormulaUtil.PointsToPixels(imgData.Min.Value, -1) / height;
                            height = FormulaUtil.PointsToPixels(imgData.Min.Value, -1);
                        }
                        Tuple<double, double> location = Worksheet3.ComputeAlignedOffsets(width, height, Bounds2.Width, Bounds2.Height, tAlighs, 0);
                        left = location.Item1;
                        top = location.Item2;
                    }
                    img.Geometry = new DoubleRect(Bounds2.X + top, Bounds2.Y + left, width, height);
                    img.Anchor = Bounds2;
                    return;
                }
            }
        }

        /// <summary>
        /// Builds a fresh image element on every call, apart from Content, and wraps it in a new
        /// container.
        /// </summary>
        internal new DrawingElement InvalidateChildren()
        {
            DrawingContainer tCellTypeGroup = new DrawingContainer();
            tCellTypeGroup.Elements.Add(CreateImage());
            return tCellTypeGroup;
        }
    }
}

/*
 * Places an image carried by a layout node onto a worksheet, sized and aligned within the node's
 * cell range. InsertPicture first registers the range, then stops when every row or every column
 * of the range is hidden. Otherwise it decodes the image bytes, measures the range and its origin,
 * reads the first cell's alignment and borders, sizes the picture and adds it at the computed
 * offset. GetImageFormat and FitSize are helpers for the image format and for an aspect-preserving
 * fit.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using Image = GrapeCity.Documents.Drawing.Image;

namespace GrapeCity.Documents.Excel
{
    internal static class PicturePlacer
    {
        public static void InsertPicture(Worksheet4 sheet, SheetLayoutNode node)
        {
            // The range region is added before the hidden check, so it is registered even when no
            // picture is placed.
            sheet.AddRangeRegion(node.StartRow, node.StartColumn, node.ScaleX, node.ScaleY, true);
            if (PicturePlacer.IsAreaBlocked(sheet, node))
            {
                return;
            }
            byte[] imageData = null;
            string imageFormat = "png";
            // Tag is either raw bytes, used with the default png format, or a data URI whose
            // payload after the last comma is Base64; for text such as data:image/JPEG;base64,...
            // the format becomes jpeg.
            if (node.Tag is byte[])
            {
                imageData = (byte[])node.Tag;
            }
            else
            {
                string text = node.Tag.ToString();
                int commaIndex = text.LastIndexOf(",", StringComparison.Ordinal);
                imageData = Convert.FromBase64String(text.Substring(commaIndex + 1));
                imageFormat = PicturePlacer.GetImageFormat(text) ?? imageFormat;
            }
            // Width and the left offset come from GetRowsHeight over columns, converted from
            // points to pixels, while cellHeight and top are used as SumRowHeights returns them.
            double cellWidth = sheet.GetRowsHeight(ExportFormat.Screen, node.StartColumn, node.ScaleY, false);
            cellWidth = FormulaUtil.PointsToPixels(cellWidth, -1);
            double cellHeight = sheet.SumRowHeights(node.StartRow, node.ScaleX, false);
            double left = sheet.GetRowsHeight(ExportFormat.Screen, 0, node.StartColumn, false);
            left = FormulaUtil.PointsToPixels(left, -1);
            double top = sheet.SumRowHeights(0, node.StartRow, false);
            int index = node.Order;
            // A negative Order is clamped to 0 before the table lookup; a result that is not a
            // CellAlignment2 leaves alignment null, which selects centered horizontal and bottom
            // vertical placement below.
            index = ((index > 0) ? index : 0);
            CellAlignment2 alignment = sheet.GetTable(index) as CellAlignment2;
            CellFormat3 format = (CellFormat3)sheet.GetRangeValues(node.StartRow, node.StartColumn, true, true, true);
            double borderWidth = 0d;
            if (format.Border != null)
            {
                double width1 = PicturePlacer.GetBorderWidth(format.Border.BottomBorder);
                double width2 = PicturePlacer.GetBorderWidth(format.Border.TopBorder);
                double width3 = PicturePlacer.GetBorderWidth(format.Border.LeftBorder);
                double width4 = PicturePlacer.GetBorderWidth(format.Border.RightBorder);
                // The widest of the four edges is used as one inset on all sides.
                borderWidth = System.Math.Max(System.Math.Max(width1, width2), System.Math.Max(width3, width4));
            }
            // A width or height of zero or less fills the range inside the border on both sides;
            // for example, cellWidth 100 with a Thin border gives 100 - 2 * 0.43 = 99.14.
            if (node.Width <= 0d)
            {
                node.Width = cellWidth - 2d * borderWidth;
            }
            if (node.Height <= 0d)
            {
                node.Height = cellHeight - 2d * borderWidth;
            }
            // A fixed node ignores any given size and fits the image, at its own aspect ratio,
            // inside the area within the border.
            if (node.IsFixed)
            {
                node.Width = cellWidth - 2d * borderWidth;
                node.Height = cellHeight - 2d * borderWidth;
                double imageWidth = 0d;
                double imageHeight = 0d;
                using (MemoryStream memoryStream = new MemoryStream(imageData))
                {
                    Image image = Image.FromStream(memoryStream, false, 0);
                    imageWidth = FormulaUtil.PointsToPixels((double)image.Width, -1);
                    imageHeight = FormulaUtil.PointsToPixels((double)image.Height, -1);
                }
                ValueTuple<double, double> size = PicturePlacer.FitSize(imageWidth, imageHeight, node.Width, node.Height);
                node.Width = size.Item1;
                node.Height = size.Item2;
            }
            double offsetY = 0d;
            double offsetX = 0d;
            if (alignment != null && alignment.HorizontalAlign == HorizontalAlignment.Left)
            {
                offsetX = 0d + borderWidth;
            }
            else if (alignment != null && alignment.HorizontalAlign == HorizontalAlignment.Right)
            {
                offsetX = cellWidth - node.Width - borderWidth;
            }
            else
            {
                // Centered placement does not subtract the border, while the left and right cases
                // inset by it.
                offsetX = (cellWidth - node.Width) * 0.5;
            }
            if (alignment != null && alignment.VerticalAlign == VerticalAlignment.Top)
            {
                offsetY = 0d + borderWidth;
            }
            else if (alignment != null && alignment.VerticalAlign == VerticalAlignment.Center)
            {
                offsetY = (cellHeight - node.Height) * 0.5;
            }
            else
            {
                // Bottom is the fallback for any other vertical alignment, including a null
                // alignment.
                offsetY = cellHeight - node.Height - borderWidth;
            }
            // A new stream is opened because the stream used for measuring was disposed.
            using (MemoryStream memoryStream2 = new MemoryStream(imageData))
            {
                sheet.AddPicture(memoryStream2, imageFormat, left + offsetX, top + offsetY, node.Width, node.Height);
            }
        }
        /// <summary>
        /// Maps a border line style to the width used as the inset; any style not listed returns 0.
        /// </summary>
        private static double GetBorderWidth(BorderEdge edge)
        {
            double result = 0d;
            switch (edge.LineStyle)
            {
                case BorderLineStyle.None:
                case BorderLineStyle.Hair:
                    result = 0.15;
                    break;
                case BorderLineStyle.Thin:
                case BorderLineStyle.Dotted:
                case BorderLineStyle.Dashed:
                case BorderLineStyle.DashDot:
                case BorderLineStyle.DashDotDot:
                    result = 0.43;
                    break;
                case BorderLineStyle.Medium:
                case BorderLineStyle.MediumDashed:
                case BorderLineStyle.MediumDashDot:
                case BorderLineStyle.SlantDashDot:
                case BorderLineStyle.MediumDashDotDot:
                    result = 0.78;
                    break;
                case BorderLineStyle.Thick:
                    result = 1.1;
                    break;
                case BorderLineStyle.Double:
                    result = 1.13;
                    break;
            }
            return result;
        }
        /// <summary>
        /// True when all rows of the range are hidden or all its columns are hidden, in which case
        /// InsertPicture skips the picture.
        /// </summary>
        public static bool IsAreaBlocked(Worksheet4 sheet, SheetLayoutNode node)
        {
            return PicturePlacer.IsRangeFree(sheet, node.StartRow, node.ScaleX, true) || PicturePlacer.IsRangeFree(sheet, node.StartColumn, node.ScaleY, false);
        }
        /// <summary>
        /// Returns false at the first position that is not hidden, and true when all count
        /// positions are hidden or count is zero or less; isRow is passed to IsRowHidden to choose
        /// rows or columns.
        /// </summary>
        public static bool IsRangeFree(Worksheet4 sheet, int start, int count, bool isRow = false)
        {
            for (int i = 0; i < count; i++)
            {
                if (!sheet.IsRowHidden(start + i, isRow))
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Only the text before the first semicolon is searched, so the MIME type must come before
        /// the parameters. Without a semicolon it returns null, GetImageFormat then returns null
        /// too, and the caller keeps png.
        /// </summary>
        private static Match MatchMimeType(string dataUri)
        {
            int separatorIndex = dataUri.IndexOf(";", StringComparison.Ordinal);
            if (separatorIndex == -1)
            {
                return null;
            }
            dataUri = dataUri.Substring(0, separatorIndex);
            return Regex.Match(dataUri, "image/([a-zA-Z]+)", RegexOptions.CultureInvariant);
        }
        public static string GetImageFormat(string dataUri)
        {
            return PicturePlacer.MatchMimeType(dataUri)?.Groups[1].Value.ToLowerInvariant();
        }
        /// <summary>
        /// Scales by the smaller of the two ratios so both sides fit while keeping the aspect
        /// ratio; for example, 200 by 100 into 50 by 50 gives scale 0.25 and a result of 50 by 25.
        /// It calls itself again only if the product still exceeds a bound.
        /// </summary>
        private static ValueTuple<double, double> FitSize(double width, double height, double maxWidth, double maxHeight)
        {
            double scale = System.Math.Min(maxWidth / width, maxHeight / height);
            double scaledWidth = width * scale;
            double scaledHeight = height * scale;
            if (scaledWidth > maxWidth || scaledHeight > maxHeight)
            {
                return PicturePlacer.FitSize(scaledWidth, scaledHeight, maxWidth, maxHeight);
            }
            return new ValueTuple<double, double>(scaledWidth, scaledHeight);
        }
    }
}

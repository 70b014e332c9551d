/*
 * A cell that the table export fills with a style, a value with its text form, an image, or
 * nothing; a value or an image can carry a hyperlink.
 */
using System.Drawing;

namespace GrapeCity.QuaveRen.Export.Excel.Page.TablesExport;

internal interface ICell
{
    void SetStyle(CellStyle style);

    void SetValue(object value, string contentValue, string hyperlink = null);

    void SetImage(byte[] data, string mimeType, string hash, SizeF size, string hyperlink = null);

    void SetEmpty();
}

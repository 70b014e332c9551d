/*
 * Static helpers that link a workbook to fonts, style names and the workbook collection. ReadFont
 * and WriteFont convert between Open XML font markup and System.Drawing fonts, passing through the
 * spreadsheet's own Font type. TryGetName looks up a named style by id, and AddWorkbook adds a
 * workbook through the concrete collection type.
 */
namespace GrapeCity.Spreadsheet.Win
{
    using GrapeCity.Spreadsheet.IO.OpenXml;
    using System;
    using System.Xml;

    internal static class WorkbookExtension
    {
        internal static System.Drawing.Font ReadFont(XmlReader reader, Workbook workbook)
        {
            System.Drawing.Font font = null;
            Font f = Font.Empty;
            OpenXmlHelper.ReadFont(reader, ref f);
            // The as cast gives null when the conversion does not produce a System.Drawing.Font.
            font = f.ToGdiFont(workbook, FontExtension.FontCreator, 1, 0) as System.Drawing.Font;
            return font;
        }

        internal static void WriteFont(System.Xml.XmlWriter writer, ExportContext context, string attributeName, System.Drawing.Font font)
        {
            // A null font writes nothing at all, not even the attribute.
            if (null != font)
            {
                Font f = SCStyleExtensions.ToSCFont(font, Color.Empty);
                OpenXmlHelper.WriteFontData(writer, context, attributeName, "name", ref f);
            }
        }

        internal static bool TryGetName(this Workbook workbook, int styleId, out string styleName)
        {
            styleName = string.Empty;
            // Int32.MinValue means no style id: the method returns false and styleName stays
            // empty. A style with a null or empty name also returns false.
            if (styleId != Int32.MinValue)
            {
                var sheetCore = workbook.Styles._workbookStyleStorage;
                var styleData = sheetCore._styleDatas.Get(styleId);
                if (!string.IsNullOrEmpty(styleData._name))
                {
                    styleName = styleData._name;
                    return true;
                }
            }
            return false;
        }

        internal static Workbook AddWorkbook(IWorkbooks workbooks, String name, bool legacyMode)
        {
            // The cast throws InvalidCastException if workbooks is not a WorkbookCollection.
            return ((WorkbookCollection)workbooks).AddInternal(name, legacyMode);
        }
    }


}

/*
 * Contract for a named table-style collection. It adds a style from an optional base name, removes
 * styles, finds them by int id or by name, and produces the next names for table, slicer and pivot
 * styles. CopyStyleTo copies a style into another collection and returns a string.
 */
namespace GrapeCity.Documents.Excel
{
    using System.Collections.Generic;

    internal interface IStyleCollection2
    {

        string FontName { get; set; }

        string NameFormula { get; set; }

        string NameComment { get; set; }

        TableStyleDefinition AddStyle(string name, string baseName = null);

        bool RemoveStyle(string name);

        TableStyleDefinition FindStyle(int id);

        TableStyleDefinition FindStyle(string name);

        bool IsBuiltInStyle(string name);

        bool ContainsStyle(string name);

        string NextTableStyleName();

        string NextSlicerStyleName();

        string NextPivotStyleName();

        TableStyleOptions DefaultStyleTable { get; set; }

        List<GrapeCity.Documents.Excel.Core.Style.TableStyleElement> GetStyleElements(int id);

        List<GrapeCity.Documents.Excel.Core.Style.TableStyleElement> GetStyleElements(string name);

        StyleSheet NumberFormatTable { get; set; }

        string CopyStyleTo(string name, IStyleCollection2 target);
    }
}

/*
 * Adapts one rectangular cell range to the legacy clipboard paste routine. That routine expects an
 * array of references and merge-tracking state passed by reference, and its worksheet result is
 * returned directly.
 */
namespace GrapeCity.Spreadsheet.Win
{
    using GrapeCity.CalcEngine;
    using GrapeCity.Spreadsheet.Commands;
    using System.IO;

    internal static class CommandExtension
    {
        internal static Worksheet ProcessStream(Worksheet worksheet, int row, int column, int row2, int column2, ManipulationOptions options, MemoryStream memoryStream, Worksheet formattingWorksheet, bool fromPasteAction, bool isPasteSheetAction = false)
        {
            var hasMerge = false;
            var references = new Reference[] { new Reference(row, column, row2, column2) };
            // mergeRef gets one slot per reference. It and hasMerge are filled by reference and
            // then dropped, so the caller sees only the returned worksheet.
            var mergeRef = new DynamicArray<string>[references.Length];

            return LegacyClipboardPasteCommand.ProcessStream(worksheet,
                references,
                options,
                memoryStream,
                formattingWorksheet,
                ref hasMerge,
                ref mergeRef,
                !fromPasteAction,
                isPasteSheetAction);
        }
    }
}

/*
 * Carries the Excel export options as a read-only value type set once in its constructor. The raw
 * tweak integer is cast to TweakFlags without any check, so any bit pattern is kept and later
 * tested bit by bit.
 */
using GrapeCity.QuaveRen.Document.Section;

namespace GrapeCity.QuaveRen.Export.Excel.Section
{
    struct XlsExportSettings
    {
        public readonly bool CanUseCellMerging;
        public readonly TweakFlags Tweak;
        public readonly FileFormat FileFormat;

        public readonly float MinRowHeight;
        public readonly float MinColumnWidth;

        public XlsExportSettings(bool canUseCellMerging, int tweak, FileFormat fileFormat, float minRowHeight, float minColumnWidth)
        {
            this.CanUseCellMerging = canUseCellMerging;
            this.Tweak = (TweakFlags )tweak;
            this.FileFormat = fileFormat;
            this.MinRowHeight = minRowHeight;
            this.MinColumnWidth = minColumnWidth;
        }
    }
}

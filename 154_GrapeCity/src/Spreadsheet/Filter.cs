using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.IO.OpenXml;
using System.ComponentModel;
using System.Xml;

namespace GrapeCity.Spreadsheet
{
#if LANG_JP
        /// <summary>
        /// フィルタを表すインターフェイスです。Excelにおけるオートフィルタで使用されます。
        /// </summary>
#else
    /// <summary>
    /// Represents the filter interface. It is used in Autofilter in Excel.
    /// </summary>
#endif
    [EditorBrowsable(EditorBrowsableState.Never)]
    public abstract class Filter
    {
        internal const string ERROR_FORMATTED_TEXT = "#######";

#if LANG_JP
        /// <summary>
        /// フィルタが適用されているワークシートを渡して、再計算処理を行います。
        /// </summary>
        /// <param name="worksheet">フィルタを適用するセルを取得するワークシートです。</param>
#else
        /// <summary>
        /// Passes a worksheet to which a filter has been applied, and performs recalculation processing. 
        /// </summary>
        /// <param name="worksheet">A worksheet to which a cell filter is applied to be recalculated on.</param>
#endif
        protected internal abstract void Apply(Worksheet worksheet, int column, int row, int row2, IndexBitmap filterOutList);

        /// <summary>
        /// Determines if this particular filter type will be exported to a file.
        /// </summary>
        internal virtual bool CanExportToExcel(AutoFilter autoFilter)
        {
            return false;
        }

        /// <summary>
        /// Writes down source information of the filter to a writer.
        /// </summary>
        internal virtual void ExportExcel(XmlWriter writer, ExportContext context)
        {
        }

        internal virtual GrapeCity.CalcEngine.IPrimitiveValue GetPrimitiveValue1()
        {
            return null;
        }

        internal virtual GrapeCity.CalcEngine.IPrimitiveValue GetPrimitiveValue2()
        {
            return null;
        }

        protected internal virtual void Initialize(IAutoFilterOwner container)
        {
        }

        internal int FirstNonEmptyFormatterBlock(WorksheetStyleStorage worksheetStyleStorage, StyleData[] styleDataLookup, IntervalArray<int> verticalStyles, int index, out int startIndex, out int endIndex, out int numFmtId)
        {
            var flattenStyles = worksheetStyleStorage._workbookStyleStorage._styles.IsFlattenStyles;

            var blockIndex = verticalStyles.NextNonEmptyBlockByIndex(index, out startIndex, out endIndex, out numFmtId);

            for (; ; blockIndex = verticalStyles.NextNonEmptyBlock(blockIndex, out startIndex, out endIndex, out numFmtId))
            {
                if (blockIndex == -1)
                {
                    startIndex = endIndex = int.MaxValue; // return a line that's not to be found
                    numFmtId = int.MinValue;
                    return -1;
                }

                var styleNumFmtId = styleDataLookup[numFmtId]._numberFormatID;
                if (styleNumFmtId != int.MinValue)
                {
                    numFmtId = styleNumFmtId;
                    break;
                }
                else
                {
                    // named style!
                    if (styleDataLookup[numFmtId]._name != null || styleDataLookup[numFmtId]._extended != null)
                    {
                        if (flattenStyles)
                        {
                            numFmtId = styleDataLookup[numFmtId]._numberFormatID;
                        }
                        else
                        {
                            var ixfe = styleDataLookup[numFmtId];
                            worksheetStyleStorage.LookupNamedStyle(ref ixfe);
                            numFmtId = ixfe._numberFormatID;
                        }
                        if (numFmtId != int.MinValue) { break; }
                    }
                }
            }
            return blockIndex;
        }

        internal int NextNonEmptyFormatterBlock(WorksheetStyleStorage worksheetStyleStorage, StyleData[] styleDataLookup, IntervalArray<int> verticalStyles, int blockIndex, out int startIndex, out int endIndex, out int numFmtId)
        {
            var flattenStyles = worksheetStyleStorage._workbookStyleStorage._styles.IsFlattenStyles;

            while ((blockIndex = verticalStyles.NextNonEmptyBlock(blockIndex, out startIndex, out endIndex, out numFmtId)) != -1)
            {
                int styleNumFmtId;
                if ((styleNumFmtId = styleDataLookup[numFmtId]._numberFormatID) != int.MinValue)
                {
                    numFmtId = styleNumFmtId;
                    break;
                }
                else
                {
                    // named style!
                    if (styleDataLookup[numFmtId]._name != null || styleDataLookup[numFmtId]._extended != null)
                    {
                        if (flattenStyles)
                        {
                            numFmtId = styleDataLookup[numFmtId]._numberFormatID;
                        }
                        else
                        {
                            var ixfe = styleDataLookup[numFmtId];
                            worksheetStyleStorage.LookupNamedStyle(ref ixfe);
                            numFmtId = ixfe._numberFormatID;
                        }
                        if (numFmtId != int.MinValue) { break; }
                    }
                }
            }

            if (blockIndex == -1)
            {
                startIndex = endIndex = int.MaxValue; // return a line that's not to be found
                numFmtId = int.MinValue;
                return -1;
            }

            return blockIndex;
        }

#if LANG_JP
        /// <summary>
        /// Filtersを破棄します。
        /// </summary>
#else
        /// <summary>
        /// Disposes of the Filters.
        /// </summary>
#endif
        internal virtual void Dispose()
        {
        }

        internal virtual void ResetData()
        {
        }

        public abstract Filter Clone();
    }
}

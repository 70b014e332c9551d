/*
 * Provides a string source that accepts one range holding a single row or column, includes hidden
 * cells, and can store a snapshot of its current values in the string cache that ExportCache
 * writes.
 */
using System.Xml;
using GrapeCity.Spreadsheet.Data;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.IO.OpenXml;

#nullable enable
namespace GrapeCity.Spreadsheet.Charts.Data
{
    internal sealed class TextFieldDataSource : StringDataSource
    {
        public TextFieldDataSource() { }
        public TextFieldDataSource(string formula) : base(formula) { }

        private protected override CellRangeDataSource<StringValue> CreateInstance() => new TextFieldDataSource();

        private protected override bool DisplayHidden => true;

        private protected override bool AcceptVectorOnly => true;

        private protected override bool AllowMultiRanges => false;

        /// <summary>
        /// When Values is null nothing changes, so an earlier snapshot is kept.
        /// </summary>
        internal void Cache()
        {
            StringValue[]? values = Values;
            if (values != null)
            {
                _strCache = new GrapeCity.CalcEngine.DynamicArray<StringValue>(values);
            }
        }

        /// <summary>
        /// Writes the snapshot taken by Cache, not freshly evaluated values.
        /// </summary>
        private protected override void ExportCache(XmlWriter writer, string prefix, string rangeCacheName, string cachePointPrefix)
        {
            StringDataSource.ExportCache(writer, prefix, rangeCacheName, cachePointPrefix, _strCache);
        }
    }
}

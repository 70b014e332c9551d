/*
 * Keeps a series' collection-level data-label settings together with per-point label overrides.
 * The overrides are stored in a SortedDynamicArray keyed by point index, so lookups use
 * BinarySearch, and on a miss the complement of the result gives the insertion position. Cleaning,
 * deleting, clearing custom text, detaching from the calc engine and reloading formula bindings
 * are forwarded to each stored label in array order. ApplyDataLabels, ClearToMatchStyle and
 * ReplaceChartStyleColor update the children first and then the collection itself. Setting most
 * Show* flags on the collection copies the same flag onto every existing child label. Leader-line
 * shape properties and the leader-line flag are read both from plain nodes and from the data-label
 * extension, and are written to the extension.
 */
using GrapeCity.Drawing;
using System;
using System.Xml;
using GrapeCity.CalcEngine;
using GrapeCity.IO.Packaging;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.IO.OpenXml;
using GrapeCity.Spreadsheet.IO.OpenXml.Writers;

namespace GrapeCity.Spreadsheet.Charts
{
    /// <summary>
    /// Abstract base for a data-label set; each subclass picks the concrete child label type
    /// through CreateDataLabel.
    /// </summary>
    internal abstract class BaseDataLabels : PaintableDataLabel
    {
        /// <summary>
        /// Leader-line shape properties; null means none are set, and then they do not by
        /// themselves require the extension block.
        /// </summary>
        private protected ShapeProperties _leaderLines;
        /// <summary>
        /// Per-point labels ordered by their point-index key. Only the first _size slots of
        /// _innerArray are live, which is why every loop is bounded by _size or Count rather than
        /// by the array's length.
        /// </summary>
        private protected SortedDynamicArray<BaseDataLabel, int> _dataLabels;

        /// <summary>
        /// Called by GetOrCreate when no label exists yet for point index idx; the new label should
        /// carry that index.
        /// </summary>
        private protected abstract BaseDataLabel CreateDataLabel(int idx);

        protected BaseDataLabels()
        {
            // The set starts with no child labels; children arrive through import or GetOrCreate.
            _dataLabels = new SortedDynamicArray<BaseDataLabel, int>(0);
        }

        internal override void CleanData()
        {
            // Reads the backing array directly for speed, so the loop bound must come from _size.
            var labels = _dataLabels._innerArray;

            for (int i = 0, count = _dataLabels._size; i < count; i++)
            {
                labels[i].CleanData();
            }
        }

        internal override void Delete()
        {
            var labels = _dataLabels._innerArray;

            for (int i = 0, count = _dataLabels._size; i < count; i++)
            {
                labels[i].Delete();
            }
        }

        /// <summary>
        /// Returns true as soon as any child has its own text (_tx); an empty collection yields
        /// false.
        /// </summary>
        internal override bool HasCustomTextField()
        {
            var labels = _dataLabels._innerArray;
            for (int i = 0, count = _dataLabels._size; i < count; i++)
            {
                if (labels[i]._tx != null)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Uses the collection's own TextDocument as the default text document handed to every
        /// child.
        /// </summary>
        internal void ClearCustomText()
        {
            ClearCustomText(TextDocument);
        }

        internal override void ClearCustomText(TextDocument defaultTxDoc)
        {
            var labels = _dataLabels._innerArray;
            for (int i = 0, count = _dataLabels._size; i < count; i++)
            {
                labels[i].ClearCustomText(defaultTxDoc);
            }
        }

        /// <summary>
        /// Gets the number of elements actually contained in the <see cref="BaseDataLabel"/>.
        /// </summary>
        internal int Count => _dataLabels._size;

        /// <summary>
        /// idx is a point index, not an array position; returns false when no label carries that
        /// key.
        /// </summary>
        internal bool Remove(int idx)
        {
            var index = _dataLabels.BinarySearch(idx);
            if (index >= 0)
            {
                _dataLabels.RemoveAt(index);
                return true;
            }

            return false;
        }

        /// <summary>
        /// index is an array position, not a key, so the caller must choose it so the keys stay
        /// sorted, or later BinarySearch lookups can miss labels.
        /// </summary>
        internal void Insert(int index, BaseDataLabel dataLabel)
        {
            _dataLabels.Insert(index, dataLabel);
        }

        /// <summary>
        /// Indexer by array position from 0 to Count - 1; use TryGet to look up by point index.
        /// </summary>
        internal BaseDataLabel this[int index] => _dataLabels._innerArray[index];

        internal override void DetachFromCalcEngine()
        {
            var labels = _dataLabels._innerArray;
            for (int i = 0, count = this.Count; i < count; i++)
            {
                var label = labels[i];
                label.DetachFromCalcEngine();
            }
        }

        internal override void LoadFormulaBindings(Workbook workbook, ChartObject chartObj)
        {
            var labels = _dataLabels._innerArray;
            for (int i = 0, count = this.Count; i < count; i++)
            {
                var label = labels[i];
                label.LoadFormulaBindings(workbook, chartObj);
            }
        }

        /// <summary>
        /// The extension is needed when the base needs it, when leader-line shape properties exist,
        /// or when the leader-line flag has been explicitly set.
        /// </summary>
        private protected override bool HasDataLabelExtension => base.HasDataLabelExtension || _leaderLines != null || IsSet(DataLabelVisibilities.LeaderLines);

        internal ShapeProperties LeaderLinesSpPr
        {
            get => _leaderLines;
            set => _leaderLines = value;
        }

        /// <summary>
        /// On a miss, dataLabel is null and the result is false.
        /// </summary>
        internal bool TryGet(int idx, out BaseDataLabel dataLabel)
        {
            var index = _dataLabels.BinarySearch(idx);
            if (index >= 0)
            {
                dataLabel = this._dataLabels._innerArray[index];
                return true;
            }

            dataLabel = null;
            return false;
        }

        /// <summary>
        /// Example: keys [1, 4, 7] and idx 5. BinarySearch returns the complement of 2, so ~i is 2
        /// and the new label goes between 4 and 7, keeping the keys sorted. A hit returns the
        /// existing label.
        /// </summary>
        internal BaseDataLabel GetOrCreate(int idx)
        {
            int i = _dataLabels.BinarySearch(idx);

            if (i < 0)
            {
                var instance = CreateDataLabel(idx);
                _dataLabels.Insert(~i, instance);
                return instance;
            }

            return _dataLabels._innerArray[i];
        }

        /// <summary>
        /// Raw visibility bits of the collection itself; child labels may hold different values.
        /// </summary>
        public DataLabelVisibilities Visibility => _visibility;

        public override bool ShowLeaderLines
        {
            get => base.ShowLeaderLines;
            set
            {
                // The collection's flag is set first and then copied to existing children. Labels
                // created later through GetOrCreate do not receive it from this call.
                base.ShowLeaderLines = value;
                SetChilds(DataLabelVisibilities.LeaderLines, value);
            }
        }

        public override bool ShowBubbleSize
        {
            get => base.ShowBubbleSize;
            set
            {
                base.ShowBubbleSize = value;
                SetChilds(DataLabelVisibilities.BubbleSize, value);
            }
        }

        public override bool ShowCategoryName
        {
            get => base.ShowCategoryName;
            set
            {
                base.ShowCategoryName = value;
                SetChilds(DataLabelVisibilities.CategoryName, value);
            }
        }

        public override bool ShowPercentage
        {
            get => base.ShowPercentage;
            set
            {
                base.ShowPercentage = value;
                SetChilds(DataLabelVisibilities.Percentage, value);
            }
        }

        public override bool ShowRange
        {
            get => base.ShowRange;
            // Unlike the other Show* setters, ShowRange changes only the collection and is not
            // copied to child labels.
            set => base.ShowRange = value;
        }

        public override bool ShowSeriesName
        {
            get => base.ShowSeriesName;
            set
            {
                base.ShowSeriesName = value;
                SetChilds(DataLabelVisibilities.SeriesName, value);
            }
        }

        public override bool ShowValue
        {
            get => base.ShowValue;
            set
            {
                base.ShowValue = value;
                SetChilds(DataLabelVisibilities.Value, value);
            }
        }

        /// <summary>
        /// Calls Set with the same bit and value on every live child; with no children it does
        /// nothing.
        /// </summary>
        private void SetChilds(DataLabelVisibilities visibility, bool value)
        {
            for (int i = 0, len = Count; i < len; i++)
            {
                this._dataLabels._innerArray[i].Set(visibility, value);
            }
        }

        /// <summary>
        /// Handles the collection-level children of a dLbls element. Unknown elements are skipped
        /// so the reader stays aligned.
        /// </summary>
        private protected override void ImportNode(XmlReader reader, PackagePart packagePart, ImportContext context)
        {
            switch (reader.LocalName)
            {
                case "showLeaderLines":
                    // Going through the property also copies the flag onto child labels imported
                    // before this node. The element is then skipped because only its val attribute
                    // matters.
                    ShowLeaderLines = reader.ReadValAttributeAsBoolean();
                    reader.IgnoreReadingElement();
                    break;

                case "leaderLines":
                    _leaderLines = reader.ReadShapePropertiesFromSpPrChild(packagePart, context);
                    break;

                case "dLbl":
                    // This path always builds a plain DataLabel, whatever the subclass;
                    // CreateDataLabel is not used here.
                    var dataLabel = new DataLabel();
                    dataLabel.Import(reader, packagePart, context);
                    // Add takes the imported Index as the key, so placement in the sorted array
                    // follows the point index rather than the document order.
                    _dataLabels.Add(dataLabel.Index, dataLabel);
                    break;

                default:
                    reader.IgnoreReadingElement();
                    break;
            }
        }

        /// <summary>
        /// Leader-line settings stored inside the data-label extension are consumed here and return
        /// early. Other names and other URIs go to the base.
        /// </summary>
        private protected override void ImportExtensionNode(XmlReader reader, PackagePart packagePart, ImportContext context, string uri)
        {
            if (uri == EXT_DATALABEL)
            {
                switch (reader.LocalName)
                {
                    case "showLeaderLines":
                        ShowLeaderLines = reader.ReadValAttributeAsBoolean();
                        return;

                    case "leaderLines":
                        _leaderLines = reader.ReadShapePropertiesFromSpPrChild(packagePart, context);
                        return;
                }
            }

            base.ImportExtensionNode(reader, packagePart, context, uri);
        }

        /// <summary>
        /// Wraps the base output in an element named by name (dLbls by default) under the given
        /// prefix.
        /// </summary>
        internal virtual void Export(XmlWriter writer, PackagePart packagePart, ExportContext context, GraphicFrame parent, Chart chart, ref int rImageId, string prefix = "c", string name = "dLbls")
        {
            writer.WriteStartElement(prefix, name, null);
            base.Export(writer, packagePart, context, parent, chart, ref rImageId, prefix);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes showLeaderLines only when the flag was explicitly set, and leaderLines only when
        /// shape properties exist. Other URIs produce nothing here, and the base method is not
        /// called.
        /// </summary>
        private protected override void ExportExtensionNode(XmlWriter writer, PackagePart packagePart, ExportContext context, GraphicFrame parent, ref int rImageId, string uri, string extensionPrefix, string prefix = "c")
        {
            if (uri == EXT_DATALABEL)
            {
                if (IsSet(DataLabelVisibilities.LeaderLines))
                {
                    OpenXmlHelper.WritePropertyWithVal(writer, "showLeaderLines", ShowLeaderLines, extensionPrefix);
                }

                if (_leaderLines != null)
                {
                    writer.WriteStartElement(extensionPrefix, "leaderLines", null);
                    _leaderLines.Export(writer, packagePart, context, ref rImageId, null, false, "spPr", prefix);
                    writer.WriteEndElement();
                }
            }
        }

        /// <summary>
        /// Replaces the leader-line properties and the child array taken over by the base clone
        /// with clones from this instance; null leader-line properties stay null.
        /// </summary>
        internal override PaintableDataLabel Clone(bool cloneFormula = true, bool includeChartText = true)
        {
            var clone = (BaseDataLabels)base.Clone(cloneFormula, includeChartText);
            clone._leaderLines = _leaderLines?.Clone(false);
            clone._dataLabels = _dataLabels.Clone();
            return clone;
        }

        /// <summary>
        /// Children are updated before the collection's own settings are applied.
        /// </summary>
        internal override void ApplyDataLabels(ChartObject chartObject, DataLabelVisibilities visible, string separator = null, ChartStyle oldStyle = null)
        {
            for (int i = 0, n = _dataLabels._size; i < n; i++)
            {
                _dataLabels._innerArray[i].ApplyDataLabels(chartObject, visible, separator, oldStyle);
            }
            base.ApplyDataLabels(chartObject, visible, separator, oldStyle);
        }

        /// <summary>
        /// Each child's custom text is detached from the calc engine before all children are
        /// dropped, so formulas of removed labels do not stay attached.
        /// </summary>
        internal void Clear()
        {
            for (int i = 0, count = this._dataLabels._size; i < count; i++)
            {
                var tx = _dataLabels._innerArray[i]._tx;

                if (tx != null)
                {
                    tx.DetachFromCalcEngine();
                }
            }

            _dataLabels.Clear();
        }

        /// <summary>
        /// Children are reset first, then the collection itself through ClearToMatchStyleInternal.
        /// </summary>
        internal override void ClearToMatchStyle(ChartObject chartObject, bool keepCustomSettingsOnly)
        {
            for (int i = 0, n = _dataLabels._size; i < n; i++)
            {
                _dataLabels._innerArray[i].ClearToMatchStyle(chartObject, keepCustomSettingsOnly);
            }
            ClearToMatchStyleInternal(chartObject, keepCustomSettingsOnly, false);
        }

        /// <summary>
        /// Each child passes its own Index instead of dataPointIndex, so per-point colors follow
        /// that label's point. The collection then uses the caller's dataPointIndex.
        /// </summary>
        internal override void ReplaceChartStyleColor(ChartObject chartObject, Chart chart, Series series, TextDocument defaultTxDoc, ShapeProperties defaultSpPr, int dataPointIndex = -1)
        {
            for (int i = Count, j = 0; j < i; j++)
            {
                var label = this[j];
                label.ReplaceChartStyleColor(chartObject, chart, series, defaultTxDoc, defaultSpPr, label.Index);
            }

            base.ReplaceChartStyleColor(chartObject, chart, series, defaultTxDoc, defaultSpPr, dataPointIndex);
        }
    }
}

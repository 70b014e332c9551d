/*
 * Series-level data labels form the top of the label hierarchy and have no parent. They also own
 * one lazily created DataLabel per point, keyed by point index and bounded by the series
 * PointCount, which is exposed here as Format. The class converts to and from a ChartGroup model,
 * adding leader-line settings, per-point child labels and the ids listed in Comments on top of the
 * base label fields. Setting AutoText pushes the value down to every point label. When the number
 * format is linked, reads resolve to the cell format of the first value reference.
 */
using GrapeCity.Documents.Excel.Drawing.OOModels;
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel.Drawing
{
    internal class SeriesDataLabels : DataLabelBase, IConverter<OOModels.ChartGroup>
    {
        /// <summary>
        /// Filled lazily by GetLabel and replaced with an empty dictionary at the start of Apply.
        /// </summary>
        private Dictionary<int, DataLabel> labels;

        public SeriesDataLabels(ChartSeries series) : base(series, null)
        {
            labels = new Dictionary<int, DataLabel>();
            showValue = false;
            showLeaderLines = false;
            labelData = new ShapeTextFrame(ChartTypeInfo.Owner, ChartTypeInfo.ChartFormat.Font as FontFormat, null);
            if (ChartTypeHelper.IsHierarchical(series.ChartType) || ChartTypeHelper.IsFunnel(series.ChartType))
            {
                // Hierarchical and funnel charts start with a white label font, and the base Apply
                // also gives these chart types a default font formatting.
                labelData.TextBody.TextFormat.Font.Color.RGB = System.Drawing.Color.FromArgb(255, 255, 255);
            }
        }

        protected override ShapeFormat CreateFormat()
        {
            return new ShapeFormat(ChartTypeInfo, null, null, null, null);
        }

        public override void ResetModel()
        {
            // Detaches the children of the old font node before it is replaced, so they are not
            // left attached to a discarded font.
            if (labelData != null)
            {
                ((FontFormat)labelData.TextBody.TextFormat.Font).ReparentChildren(null);
            }

            var l = new ShapeTextFrame(
                ChartTypeInfo.Owner,
                ChartTypeInfo.ChartFormat.Font as FontFormat,
                null);
            this.labelData = l;
        }

        public ChartSeries Extension
        {
            get
            {
                return this.chartSource;
            }
        }

        public new bool HasFormat
        {
            get
            {
                // Reports true only when isCustomized holds true, which is set when the series had
                // no data labels or by Apply from Geometry.
                return this.isCustomized.HasValue && this.isCustomized.Value;
            }
        }

        public override bool AutoText
        {
            get
            {
                return base.AutoText;
            }
            set
            {
                // GetLabels creates a label for every point, so after this every point label holds
                // its own AutoText value.
                using (var e = GetLabels())
                {
                    while (e.MoveNext())
                    {
                        e.Current.AutoText = value;
                    }
                }

                base.AutoText = value;
            }
        }

        public new int Format
        {
            get
            {
                // Point count, used as the upper bound by GetLabels and GetLabel.
                return this.chartSource.PointCount;
            }
        }

        public override string NumberFormat
        {
            get
            {
                return GetNumberFormat();
            }
            set
            {
                base.NumberFormat = value;
            }
        }

        public override bool NumberFormatLinked
        {
            get
            {
                return base.NumberFormatLinked;
            }
            set
            {
                // Unlinking first copies the linked cell format into the stored text, so the
                // visible format does not change. For example, with a first value cell formatted
                // "0.00%", NumberFormat still reads "0.00%" after unlinking.
                if (!value && chartSource.ValueReferences != null && chartSource.ValueReferences.Count > 0)
                {
                    numberFormatText = GetLinkedNumberFormat();
                    Dirty(DataLabelProperty.NumberFormat);
                }

                base.NumberFormatLinked = value;
            }
        }

        public IEnumerator<DataLabel> GetLabels()
        {
            for (int i = 0; i < Format; i++)
            {
                yield return GetLabel(i);
            }
        }

        public DataLabel this[int index]
        {
            get
            {
                return GetLabel(index);
            }
        }

        public override bool Validate(bool deep = false)
        {
            if (format2 != null && ((ShapeFormat)format2.Format).Validate(false))
            {
                return true;
            }

            // Rotated text or a non-horizontal direction counts as a setting that must be written.
            if (TextAngle != 0 || Direction != TextDirection.Horizontal)
            {
                return true;
            }

            return base.Validate(deep);
        }

        protected override LinesFormatBase CreateFormat2()
        {
            return new GridLines(this);
        }

        internal DataLabel GetLabel(int index)
        {
            if (index < 0 || index >= Format)
            {
                return null;
            }

            DataLabel item;
            // A null entry in the dictionary is treated as missing and replaced with a new label.
            if (this.labels.TryGetValue(index, out item) && item != null)
            {
                return item;
            }

            item = new DataLabel(chartSource, index);
            this.labels[index] = item;
            return item;
        }

        public void SetAllShowFlags(bool value)
        {
            // Only labels already created are touched. Points never accessed keep their defaults.
            foreach (var item in labels)
            {
                if (item.Value != null)
                {
                    item.Value.Format = value;
                }
            }
        }

        internal override void RefreshDefaults()
        {
            base.RefreshDefaults();
            using (var e = GetLabels())
            {
                while (e.MoveNext())
                {
                    DataLabel item = e.Current;
                    // Only point labels that validate are re-defaulted, but GetLabels still
                    // creates a label for every point.
                    if (item.Validate(false))
                    {
                        item.RefreshDefaults();
                    }
                }
            }
        }

        private string GetNumberFormat()
        {
            string result = numberFormatText;
            // When NumberFormat is unmarked, a linked series with value references yields the cell
            // format, otherwise the parent's format when a parent exists. An empty result becomes
            // "General".
            if (!TryAdd(DataLabelProperty.NumberFormat, false))
            {
                if (NumberFormatLinked && chartSource.ValueReferences != null && chartSource.ValueReferences.Count > 0)
                {
                    result = GetLinkedNumberFormat();
                }
                else if (parentLabel != null)
                {
                    result = parentLabel.NumberFormat;
                }
            }

            if (!string.IsNullOrEmpty(result))
            {
                return result;
            }

            return "General";
        }

        private string GetLinkedNumberFormat()
        {
            // Only the first value reference is used. A missing drawing context, a missing cell
            // format or an empty format code gives "General".
            DrawingContext sheet = chartSource.Worksheet.GetSheetDrawingContext(chartSource.ValueReferences[0]);
            string formatCode = null;
            if (sheet != null)
            {
                CellReference reference = chartSource.ValueReferences[0];
                CellFormat3 cell = sheet.GetCellFormat(reference.Row, reference.Column);
                if (cell != null)
                {
                    formatCode = cell.FormatCode;
                }
            }

            if (!string.IsNullOrEmpty(formatCode))
            {
                return formatCode;
            }

            return "General";
        }

        public new OOModels.ChartGroup Create(WorkbookContext3 context, bool reuse = true)
        {
            // The cast succeeds because CreateModel builds a ChartGroup, and sourceModel comes
            // from Apply(ChartGroup).
            OOModels.ChartGroup result = base.Create(context, reuse) as OOModels.ChartGroup;
            // Leader lines add an extension item with Content true, set Shape true, and write the
            // line format from format2 when it exists.
            if (ShowLeaderLines)
            {
                result.Reflection = new ExtensionList2();
                var item = new ExtensionItem();
                result.Reflection.Extensions.Add(item);
                item.Reference = new LegendOptions();
                item.Content = (BoolFlag)true;
                item.Options = null;
                result.Shape = (BoolFlag)true;
                if (format2 != null)
                {
                    result.SoftEdgeLayer = format2.Create(context, reuse);
                }
                else
                {
                    result.SoftEdgeLayer = null;
                }
            }

            // Children are rebuilt on each call. A point label is written when the label format
            // has a cell range reference, or when the label has Format set or validates.
            result.Children = new List<OOModels.GroupShape>();
            foreach (DataLabel label in labels.Values)
            {
                if (this.LabelFormat.CellRangeRef.HasValue || label != null && (label.Format || label.Validate(false)))
                {
                    if (label != null)
                    {
                        result.Children.Add(label.Create(context, reuse));
                    }
                }
            }

            return result;
        }

        public void Apply(OOModels.ChartGroup model, WorkbookContext3 context)
        {
            base.Apply(model, context);
            // Point labels are discarded before the children are applied, so only labels present
            // in the model are kept.
            labels = new Dictionary<int, DataLabel>();
            if (model.Children != null)
            {
                foreach (OOModels.GroupShape child in model.Children)
                {
                    if (child.Paragraph != null)
                    {
                        DataLabel label = GetLabel((int)child.Paragraph.Index);
                        if (label != null)
                        {
                            label.Apply(child, context);
                        }
                    }
                }
            }

            if (model.Shape != null)
            {
                ShowLeaderLines = model.Shape.Value;
            }

            // Only the first extension item with a Body sets ShowDataLabelsRange.
            if (model.Reflection != null && model.Reflection.Extensions != null)
            {
                foreach (ExtensionItem item in model.Reflection.Extensions)
                {
                    if (item != null && item.Body != null)
                    {
                        ShowDataLabelsRange = item.Body.Value;
                        break;
                    }
                }
            }

            if (model.SoftEdgeLayer != null)
            {
                // format2 is created on demand for a present layer and dropped when the model has
                // none.
                if (format2 == null)
                {
                    format2 = CreateFormat2();
                }
                format2.Apply(model.SoftEdgeLayer, context);
            }
            else
            {
                format2 = null;
            }

            if (model.Comments != null && model.Comments.Count > 0)
            {
                // Each id listed in Comments marks the matching point label's Format as true, and
                // ids outside the point range are skipped.
                foreach (ShapeIdValue id in model.Comments)
                {
                    DataLabel label = GetLabel((int)id.Id);
                    if (label != null)
                    {
                        label.Format = true;
                    }
                }
            }
        }

        public override OOModels.ShapeBase CreateModel()
        {
            return new OOModels.ChartGroup();
        }
    }
}

/*
 * Holds the formatting of one data point in a chart series, identified by its position index. Most
 * properties return the owning series' value when TryAdd for the property's flag returns false,
 * and mark that flag with Dirty when set. Apply reads a ComplexShape model into these fields and
 * keeps it; Create writes them back into that model or a clone, emitting optional parts only for
 * flags that pass TryAdd. Fill, line and marker colors come from ShapeFormat objects whose
 * automatic colors depend on the chart type, hierarchy level or accent theme colors.
 */
using GrapeCity.Documents.Excel.Core;
using GrapeCity.Documents.Excel.Drawing.OOModels;
using GrapeCity.Documents.Text;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.Documents.Excel.Drawing
{
    internal class DataPointFormat : ChartFormatHolder<SeriesProperty>, IConverter<ComplexShape>
    {
        private ChartSeries series;
        private int index;
        private int explosion;
        private bool has3DEffect;
        private bool invertIfNegative;
        private double pictureUnit;
        private bool secondaryPlot;
        private DrawingPictureType pictureType;
        private int markerSize;
        private MarkerStyle markerStyle;
        private ShapeFormat secondaryFormat;
        private bool isTotal = false;
        private ComplexShape sourceModel;

        public DataPointFormat(ChartSeries series, int index) : base(series)
        {
            this.series = series;
            this.index = index;
            // Defaults returned by the getters when TryAdd selects the point's own field over the
            // series value.
            pictureUnit = 1;
            markerSize = 5;
            markerStyle = MarkerStyle.None;
        }

        public bool IsTotal { get => isTotal; set { isTotal = value; Dirty(SeriesProperty.IsTotal); } }

        public DataLabel Series { get => series.DataLabels[index]; }

        /// <summary>
        /// The setter ignores values outside 0..400 and values equal to the current effective
        /// explosion, so 500 or a repeat of the series value leaves the point unchanged and its
        /// flag clean.
        /// </summary>
        public int Explosion { get => !TryAdd(SeriesProperty.Explosion) ? series.Explosion : explosion; set { if (value != Explosion && value >= 0 && value <= 400) { explosion = value; Dirty(SeriesProperty.Explosion); } } }

        public IChartFormat Format2 { get => Format; }

        public bool Has3DEffect { get => !TryAdd(SeriesProperty.Has3DEffect) ? series.Has3DEffect : has3DEffect; set { has3DEffect = value; Dirty(SeriesProperty.Has3DEffect); } }

        /// <summary>
        /// Visibility is the negation of the DataLabels entry's Format flag at this index, and only
        /// indexes below series.DataLabels.Format are covered; for others the getter gives false
        /// and the setter does nothing.
        /// </summary>
        public bool IsVisible
        {
            get
            {
                var count = series.DataLabels.Format;

                if (index < count)
                {
                    return !series.DataLabels[index].Format;
                }
                else
                {
                    return false;
                }
            }

            set
            {
                var count = series.DataLabels.Format;

                if (index < count)
                {
                    series.DataLabels[index].Format = !value;
                }
            }
        }

        public bool InvertIfNegative { get => !TryAdd(SeriesProperty.InvertIfNegative) ? series.InvertIfNegative : invertIfNegative; set { invertIfNegative = value; Dirty(SeriesProperty.InvertIfNegative); } }

        public IChartFormat SecondaryFormat { get { if (secondaryFormat == null) { secondaryFormat = CreateSecondaryFormat(); } return secondaryFormat; } }

        public int MarkerSize { get => !TryAdd(SeriesProperty.MarkerSize) ? series.MarkerSize : markerSize; set { markerSize = value; Dirty(SeriesProperty.MarkerSize); } }

        public MarkerStyle MarkerShape { get => !TryAdd(SeriesProperty.MarkerStyle) ? series.MarkerSymbol : markerStyle; set { markerStyle = value; Dirty(SeriesProperty.MarkerStyle); } }

        public ChartSeries Chart { get => series; }

        public DrawingPictureType PictureType { get => !TryAdd(SeriesProperty.PictureType) ? series.PictureType : pictureType; set { pictureType = value; Dirty(SeriesProperty.PictureType); } }

        public double PictureUnit { get => !TryAdd(SeriesProperty.PictureUnit) ? series.PictureUnit : pictureUnit; set { pictureUnit = value; Dirty(SeriesProperty.PictureUnit); } }

        /// <summary>
        /// A change raises HandleChange on the owning chart; SetSecondaryPlot below writes the
        /// field without it.
        /// </summary>
        public bool SecondaryPlot
        {
            get => secondaryPlot;
            set
            {
                if (value != secondaryPlot)
                {
                    secondaryPlot = value;

                    OwnerChart.HandleChange(ChartObjectKind.Point, this, "SecondaryPlot", null, null);
                }
            }
        }

        /// <summary>
        /// Reading base.Format creates the primary format if absent, then copies the color's Rgb
        /// into its fill.
        /// </summary>
        internal void HasFlag(SolidColorFormat color)
        {
               base.Format.Fill.Color.RGB = (System.Drawing.Color) color.Rgb;
        }

        public void SetSecondaryPlot (bool value)
        {
            secondaryPlot = value;
        }

        private ChartObject OwnerChart { get => series.ChartGroup.Extension; }

        public int Index { get => index; }

        internal string GetCategoryName(string format = null)
        {
            return series.GetFormattedValue(index, format);
        }

        internal string GetSeriesName()
        {
            return series.GetCategoryText(index);
        }

        internal double GetValue()
        {
            return series.GetPercentOfTotal(index);
        }

        /// <summary>
        /// The primary format is parented to the series format and gets GetFillColor and
        /// GetLineColor as callbacks for its automatic colors.
        /// </summary>
        protected override ShapeFormat CreateFormat()
        {
            return new ShapeFormat(series.ChartGroup.Extension, series.SeriesFormat, GetFillColor, GetLineColor, null);
        }

        protected override ShapeFormat CreateDefaultFormat()
        {
            return base.CreateDefaultFormat();
        }

        /// <summary>
        /// The marker format is parented to series.MarkerFormat, which the as cast turns into null
        /// when it is not a ShapeFormat; GetMarkerColor supplies both automatic colors.
        /// </summary>
        private ShapeFormat CreateSecondaryFormat()
        {
            return new ShapeFormat(OwnerChart, series.MarkerFormat as ShapeFormat, GetMarkerColor, GetMarkerColor, null);
        }

        /// <summary>
        /// Fill, line and marker callbacks each return the automatic color only when their
        /// ChartTypeHelper test accepts the series' chart type, otherwise null.
        /// </summary>
        internal SolidColorFormat GetFillColor()
        {
            if (ChartTypeHelper.IsNonLineType(series.ChartType))
                return GetAutomaticColor();
            else
                return null;
        }

        internal SolidColorFormat GetLineColor()
        {
            if (ChartTypeHelper.IsLineLikeType(series.ChartType))
                return GetAutomaticColor();
            else
                return null;
        }

        private SolidColorFormat GetMarkerColor()
        {
            if (ChartTypeHelper.HasMarkers(series.ChartType))
                return GetAutomaticColor();
            else
                return null;
        }

        /// <summary>
        /// Hierarchical types take the color from series.DataPoints.Formats at the point's level;
        /// other types use an accent theme color.
        /// </summary>
        private SolidColorFormat GetAutomaticColor()
        {
            if (ChartTypeHelper.IsHierarchical(series.ChartType))
            {
                int level = 0;
                if(series.HierarchyDataModel != null)
                {
                    if(series.HierarchyDataModel.Nodes != null && series.HierarchyDataModel.Nodes.Count > 0)
                    {
                        // The level is the position of the first node whose Index exceeds this
                        // point's index, minus one, or the last node if none does. Example: node
                        // indexes 0, 3, 7 and point 5 give level 1; point 8 gives level 2.
                        var nodes = series.HierarchyDataModel.Nodes;
                        level = nodes.Count - 1;
                        for (int i = 0; i < nodes.Count; i++)
                        {
                            if (index < nodes[i].Index)
                            {
                                level = i - 1;
                                break;
                            }
                        }
                    }
                }

                return series.DataPoints.Formats[level];
            }
            else
            {
                // With varied colors each point cycles Accent1 to Accent6 by its own index,
                // otherwise the series shares the color of its ExplicitIndex. Example: index 7
                // gives 7 % 6 + 1 = 2, so Accent2.
                int colorIndex;
                if (IsVaryColors())
                    colorIndex = index;
                else
                    colorIndex = series.ExplicitIndex;

                return new SolidColorFormat(OwnerChart, null) { ObjectThemeColor = (ThemeColor)Enum.Parse(typeof(ThemeColor), "Accent" + ((colorIndex % 6 + 1).ToString())) };
            }
        }

        /// <summary>
        /// Varied colors need UseAutomaticFill from the split settings plus either a
        /// ChartGroup.Count of 1 or a pie-family chart type; missing split settings mean no
        /// variation.
        /// </summary>
        private bool IsVaryColors()
        {
            if (series.SplitSettings == null)
                return false;

            var varyColors = series.SplitSettings.UseAutomaticFill;

            return (series.ChartGroup.Count == 1 && varyColors) || (ChartTypeHelper.IsPieFamily(series.ChartType) && varyColors);
        }

        /// <summary>
        /// The point counts as valid when either of its formats validates, before deferring to the
        /// base check.
        /// </summary>
        public override bool Validate(bool force = false)
        {
            if (format != null && format.Validate(false))
                return true;

            if (secondaryFormat != null && secondaryFormat.Validate(false))
                return true;

            return base.Validate(force);
        }

        /// <summary>
        /// Rebinds the point to its new series and re-parents existing formats: the primary one
        /// under the series' Format, which reading Format creates if absent, and the marker one
        /// under the series marker format.
        /// </summary>
        protected override void OnParentChanged(IHierarchyNode<SeriesProperty> parent)
        {
            series = parent as ChartSeries;

            if(format != null)
            {
                format.Parent = ((ChartFormatHolder<SeriesProperty>)series).Format;
            }

            if(secondaryFormat != null)
            {
                secondaryFormat.Parent = series.MarkerFormat as ShapeFormat;
            }
        }

        private bool IsNegative()
        {
            var value = series.Values[index];
            return value.GetValueOrDefault() < (double)0 && value.HasValue;
        }

        /// <summary>
        /// Maps a position among visible values to the position among source cells, skipping hidden
        /// ones; unless all three opening checks pass, the index is returned as is.
        /// </summary>
        private int GetSourceIndex(int visibleIndex)
        {
            if (!series.PlotVisibleOnly || !series.x(ChartDataKind.Values) || !series.HasHiddenCells())
                return visibleIndex;

            int sourceIndex = 0;
            int visibleCount = 0;

            foreach (var range in series.ValueReferences)
            {
                var sheet = series.Worksheet.GetSheetDrawingContext(range);

                // Single-row ranges walk columns and single-column ranges walk rows, each calling
                // IsRowHidden with the flag shown; larger ranges are skipped, and sourceIndex
                // keeps counting across ranges. Example: a column range of rows 5 to 9 with row 6
                // hidden and visibleIndex 1 returns 2, for row 7.
                if (range.RowCount == 1)
                {
                    for (int column = range.Column; column < range.Column + range.ColumnCount; column++)
                    {
                        if (!sheet.IsRowHidden(column, false))
                        {
                            if (visibleCount == visibleIndex)
                                return sourceIndex;

                            visibleCount++;
                        }
                        sourceIndex++;
                    }
                }
                else if (range.ColumnCount == 1)
                {
                    for (int row = range.Row; row < range.Row + range.RowCount; row++)
                    {
                        if (!sheet.IsRowHidden(row, true))
                        {
                            if (visibleCount == visibleIndex)
                                return sourceIndex;

                            visibleCount++;
                        }
                        sourceIndex++;
                    }
                }
            }

            // An index beyond the visible cells falls back to itself.
            return visibleIndex;
        }

        /// <summary>
        /// Keeps the model for Create and takes the index from Paragraph; each part is applied only
        /// when present and goes through the public setters, so flags are dirtied and Explosion's
        /// 0..400 check applies.
        /// </summary>
        public void Apply(ComplexShape model , WorkbookContext3 context)
        {
            sourceModel = model;
            index = (int)model.Paragraph.Index;
            
            if(model.Fill != null)
            {
                Has3DEffect = model.Fill.Value;
            }

            if (model.Hyperlink != null)
            {
                ApplyPictureOptions(model.Hyperlink);
            }

            if(model.Caption != null)
            {
                Explosion = (int)model.Caption.Index;
            }

            if(model.Geometry != null)
            {
                InvertIfNegative = model.Geometry.Value;
            }

            // Called even when Transform is null, which releases any existing primary format.
            this.ApplyFormat(model.Transform, context);

            if(model.Line != null)
            {
                ApplyMarker(model.Line, context);
            }
        }

        /// <summary>
        /// With reuse the stored model is written in place, otherwise a clone; with no stored model
        /// a new one is built.
        /// </summary>
        public ComplexShape Create (WorkbookContext3 context , bool reuse = true)
        {
            ComplexShape model = null;
            if(sourceModel != null)
            {
                model = reuse ? sourceModel : sourceModel.Clone ();
            }
            else
            {
                model = new ComplexShape();
            }

            model.Paragraph = (UIntValue)index;

            // Fill and Caption are set only when their flags pass TryAdd, Caption also needing a
            // circular chart type, so on a reused model they otherwise keep earlier values;
            // Hyperlink, Transform and Line are always overwritten, possibly with null.
            if (TryAdd (SeriesProperty.Has3DEffect))
            {
                model.Fill = (BoolFlag)Has3DEffect;
            }
            model.Hyperlink = CreatePictureOptions();
            if(ChartTypeHelper.IsCircularType(series.ChartType) && TryAdd(SeriesProperty.Explosion))
            {
                model.Caption = (UIntValue)Explosion;
            }
            model.Geometry = (BoolFlag)InvertIfNegative;
            model.Transform = this.ExtractFormat(context, reuse);
            model.Line = CreateMarker(context , reuse);

            return model;
        }

        /// <summary>
        /// Returns null when neither picture flag passes TryAdd, so the model then gets no picture
        /// options.
        /// </summary>
        private GradientGeometry CreatePictureOptions()
        {
            var options = new GradientGeometry();

                var hasValue = false;
                if(TryAdd (SeriesProperty.PictureType))
                {
                    options.Pattern = (PatternValue)ChartTypeHelper.ToModelPictureType (PictureType);
                    hasValue = true;
                }

                if(TryAdd (SeriesProperty.PictureUnit))
                {
                    options.Ratio = (RatioValue)PictureUnit;
                    hasValue = true;
                }

                if (hasValue)
                    return options;
                else
                    return null;
        }

        private void ApplyPictureOptions(GradientGeometry options)
        {
            if(options.Pattern != null)
            {
                PictureType = ChartTypeHelper.FromModelPictureType(options.Pattern.Pattern);
            }

            if (options.Ratio != null)
            {
                PictureUnit = options.Ratio.Ratio;
            }
        }

          /// <summary>
          /// Returns null for chart kinds without markers; varied colors force all three marker
          /// parts to be written, creating the marker format if needed.
          /// </summary>
          private LineOptions CreateMarker (WorkbookContext3 context , bool reuse = true)
        {
            if (!ChartTypeHelper.HasMarkers(OwnerChart.ChartKind))
                return null;

            var marker = new LineOptions();

            var hasValue = false;
            if ( (secondaryFormat != null && secondaryFormat.Validate(false)) || IsVaryColors())
            {
                if (secondaryFormat == null)
                {
                    secondaryFormat = CreateSecondaryFormat();
                }
                marker.Transform = secondaryFormat.Create(context, reuse);
                hasValue = true;
            }

            if (TryAdd(SeriesProperty.MarkerSize) || IsVaryColors())
            {
                marker.Width = (ByteFiveValue)MarkerSize;
                hasValue = true;
            }

            if (TryAdd(SeriesProperty.MarkerStyle) || IsVaryColors())
            {
                marker.Animation = (AnimationHolder)ChartTypeHelper.ToModelMarkerStyle(MarkerShape);
                hasValue = true;
            }

            if (hasValue)
                return marker;
            else
                return null;
        }

        /// <summary>
        /// A missing Transform releases the marker format; width and shape are applied only when
        /// present.
        /// </summary>
        private void ApplyMarker(LineOptions marker, WorkbookContext3 context)
        {
            if (marker.Transform != null)
            {
                if (secondaryFormat == null)
                {
                    secondaryFormat = CreateSecondaryFormat();
                }
                secondaryFormat.Apply(marker.Transform, context);
            }
            else
            { ReleaseSecondaryFormat(); }

            if(marker.Width != null)
            {
                MarkerSize = marker.Width.Value;
            }

            if(marker.Animation != null)
            {
                MarkerShape = ChartTypeHelper.FromModelMarkerStyle (marker.Animation.Animation);
            }

        }

        private void ReleaseSecondaryFormat()
        {
            if (secondaryFormat != null)
            {
                secondaryFormat.ReparentChildren(null);
                secondaryFormat.Parent = null;
                secondaryFormat = null;
            }
        }

        /// <summary>
        /// Reading Format2 creates the primary format if needed; the three flags pass straight to
        /// ChartTypeHelper.ToCssColor.
        /// </summary>
        public string GetColorText(bool firstOption, bool secondOption, bool thirdOption = false)
        {
            return ChartTypeHelper.ToCssColor(Format2.Fill.Color, firstOption, secondOption, thirdOption);
        }
    }
}

/*
 * Holds the data-label settings shared by series-level and point-level chart labels, and converts
 * them to and from an OOXML-style shape model. Each setting's getter returns the parent label's
 * value when TryAdd(property, false) returns false and a parent exists, so point labels fall back
 * to series labels. Setters store a field and call Dirty for that property. Apply reads a model
 * into these fields and keeps it as sourceModel. Create starts from that model, or from the
 * subclass's CreateModel, and writes the values back. Defaults for the show flags and position
 * come from the series chart type, first in the constructor and again in RefreshDefaults.
 */
using GrapeCity.Documents.Excel.Drawing.OOModels;
using GrapeCity.Documents.Excel.Resources;
using System;
using System.Globalization;

namespace GrapeCity.Documents.Excel.Drawing
{
    /// <summary>
    /// Abstract base whose subclasses supply CreateModel, ResetModel and, optionally,
    /// CreateFormat2. The generic property store keyed by DataLabelProperty provides TryAdd, Dirty
    /// and Remove.
    /// </summary>
    internal abstract class DataLabelBase : ChartFormatHolder<DataLabelProperty>, IConverter<OOModels.ShapeBase>
    {
        #region Members
        /// <summary>
        /// Series whose ChartType drives the defaults, the position checks and the setter checks
        /// for bubble size and percentage.
        /// </summary>
        protected ChartSeries chartSource;
        /// <summary>
        /// Text frame whose TextBody is returned by LabelFormat. A subclass's ResetModel replaces
        /// it, so nothing outside should keep a reference to the old frame.
        /// </summary>
        protected ShapeTextFrame labelData;
        protected DataLabelPosition position;
        protected bool showBubbleSize;
        protected bool showCategoryName;
        protected bool showLegendKey;
        protected bool showPercentage;
        protected bool showSeriesName;
        protected bool showValue;
        protected bool showLeaderLines;
        protected bool showDataLabelsRange;
        /// <summary>
        /// Tri-state. It is set to true at construction when the series has no data labels, and
        /// Apply sets it from model.Geometry or to null. When it is true, Create writes none of the
        /// show flags.
        /// </summary>
        protected bool? isCustomized;
        /// <summary>
        /// Null for the top of the hierarchy. Every setting getter falls back to it, and
        /// OnParentChanged replaces it.
        /// </summary>
        protected DataLabelBase parentLabel;
        /// <summary>
        /// Created lazily by Format3 through CreateFormat2. The base CreateFormat2 returns null, so
        /// it stays null unless a subclass overrides that method.
        /// </summary>
        protected LinesFormatBase format2;
        /// <summary>
        /// Model last passed to Apply. Create reuses it, or clones it when reuse is false, instead
        /// of building a new one.
        /// </summary>
        protected OOModels.ShapeBase sourceModel;
        protected string numberFormatText = "General";
        protected bool numberFormatLinkedFlag = true;
        /// <summary>
        /// Create writes the separator only when it differs from this comma, and Apply ignores a
        /// comma or empty name.
        /// </summary>
        protected string separatorText = ",";
        protected bool autoTextFlag = true;
        #endregion Members

        #region Ctor
        /// <summary>
        /// Initializes a new instance of the <see cref="DataLabelBase"/> class.
        /// </summary>
        /// <param name="series"></param>
        /// <param name="parent"></param>
        public DataLabelBase(ChartSeries series, DataLabelBase parent) : base(parent)
        {
            // Both fields must be set before the Default calls below, because those calls read
            // chartSource.ChartType and chartSource.HasDataLabels.
            chartSource = series;
            parentLabel = parent;
            DefaultShowLabels();
            DefaultPosition();
            DefaultAutoText();
        }
        #endregion Ctor

        public abstract OOModels.ShapeBase CreateModel();

        public abstract void ResetModel();

        #region Properties
        /// <summary>
        /// Gets or sets a value indicating whether a label automatically generates appropriate text based on context.
        /// </summary>
        public virtual bool AutoText
        {
            get
            {
                // Inheritance pattern used by every setting below: when TryAdd(..., false) returns
                // false and a parent exists, the parent's value wins over the local field.
                if (!TryAdd(DataLabelProperty.AutoText, false) && parentLabel != null)
                    return parentLabel.AutoText;

                return autoTextFlag;
            }
            set
            {
                autoTextFlag = value;
                Dirty(DataLabelProperty.AutoText);
            }
        }

        public bool IsFormatSet
        {
            get
            {
                // Reads through SafeLabelFormat, so a label without a text body reports the
                // defaults of a freshly built box.
                return this.SafeLabelFormat.HasRuns;
            }
        }

        public int TextAngle
        {
            get
            {
                return this.SafeLabelFormat.Angle;
            }
            set
            {
                // When LabelFormat is null, SafeLabelFormat returns a new unattached box each
                // call, so a value set here is not kept on this label.
                this.SafeLabelFormat.Angle = value;
            }
        }

        public TextDirection Direction
        {
            get
            {
                return this.SafeLabelFormat.Direction;
            }
            set
            {
                this.SafeLabelFormat.Direction = value;
            }
        }

        /// <summary>
        /// Gets an object that represents the font of the labels.
        /// </summary>
        public IFontFormat Font
        {
            get
            {
                // Uses LabelFormat directly, not SafeLabelFormat, so it requires labelData and its
                // TextBody to exist.
                return this.LabelFormat.TextFormat.Font;
            }
        }

        /// <summary>
        /// Specifies chart format properties for the text block.
        /// </summary>
        public IChartFormat ChartFormat
        {
            get
            {
                return base.Format;
            }
        }

        /// <summary>
        /// Gets or sets the format for number values. 
        /// </summary>
        public virtual string NumberFormat
        {
            get
            {
                if (!TryAdd(DataLabelProperty.NumberFormat, false) && parentLabel != null)
                    return parentLabel.NumberFormat;

                // An empty or null stored format reads as "General". For example, after
                // NumberFormatLinked is set to true the field is null, so the local value is
                // "General".
                if (!string.IsNullOrEmpty(numberFormatText))
                    return numberFormatText;

                return "General";
            }
            set
            {
                numberFormatText = value;
                // An empty value unmarks NumberFormat with Remove instead of marking it with
                // Dirty.
                if (string.IsNullOrEmpty(value))
                {
                    Remove(DataLabelProperty.NumberFormat);
                }
                else
                    Dirty(DataLabelProperty.NumberFormat);

                // Any explicit assignment unlinks the format from the source data and marks
                // NumberFormatLinked, so Create writes both values.
                numberFormatLinkedFlag = false;
                Dirty(DataLabelProperty.NumberFormatLinked);
            }
        }

        /// <summary>
        /// Gets or sets a value that determines whether the number format is linked to the source data or not.
        /// </summary>
        public virtual bool NumberFormatLinked
        {
            get
            {
                if (!TryAdd(DataLabelProperty.NumberFormatLinked, false) && parentLabel != null)
                    return parentLabel.NumberFormatLinked;

                return numberFormatLinkedFlag;
            }
            set
            {
                numberFormatLinkedFlag = value;
                Dirty(DataLabelProperty.NumberFormatLinked);

                // Linking clears the stored format text and its mark, so only the linked flag
                // stays marked locally.
                if (value)
                {
                    numberFormatText = null;
                    Remove(DataLabelProperty.NumberFormat);
                }
            }
        }

        /// <summary>
        /// Gets or sets the position of a label.
        /// </summary>
        public DataLabelPosition Position
        {
            get
            {
                if (!TryAdd(DataLabelProperty.Position, false) && parentLabel != null)
                    return parentLabel.Position;

                return position;
            }
            set
            {
                // Checked against the chart type. For example, Left on a stacked column chart
                // throws NotSupportedException, and any value throws on area, radar or 2D-type
                // charts.
                if (!IsPositionAppliedFor(value))
                {
                    throw new NotSupportedException(string.Format(CultureInfo.InvariantCulture, ResourceStrings.ExceptionDrawingInvalidPosition2, value.ToString()));
                }
                position = value;
                Dirty(DataLabelProperty.Position);
            }
        }

        /// <summary>
        /// Gets or sets the string that separates numbers and categories of data labels.
        /// </summary>
        public string Separator
        {
            get
            {
                if (!TryAdd(DataLabelProperty.Separator, false) && parentLabel != null)
                    return parentLabel.Separator;

                return separatorText;
            }
            set
            {
                separatorText = value;
                Dirty(DataLabelProperty.Separator);
            }
        }

        /// <summary>
        /// Gets or sets whether the bubble size is shown.
        /// </summary>
        public bool ShowBubbleSize
        {
            get
            {
                if (!TryAdd(DataLabelProperty.ShowBubbleSize, false) && parentLabel != null)
                    return parentLabel.ShowBubbleSize;

                return showBubbleSize;
            }
            set
            {
                // Throws for every non-bubble chart, even when the value is false.
                if (!ChartTypeHelper.IsBubbleType(chartSource.ChartType))
                    throw new ArgumentException(ResourceStrings.ExceptionDrawingInvalidValue2);

                showBubbleSize = value;
                Dirty(DataLabelProperty.ShowBubbleSize);
            }
        }

        /// <summary>
        /// Gets or sets whether the category name is shown.
        /// </summary>
        public bool ShowCategoryName
        {
            get
            {
                if (!TryAdd(DataLabelProperty.ShowCategoryName, false) && parentLabel != null)
                    return parentLabel.ShowCategoryName;

                return showCategoryName;
            }
            set
            {
                showCategoryName = value;
                Dirty(DataLabelProperty.ShowCategoryName);
            }
        }

        public bool ShowDataLabelsRange
        {
            get
            {
                if (!TryAdd(DataLabelProperty.ShowDataLabelsRange, false) && parentLabel != null)
                    return parentLabel.ShowDataLabelsRange;

                return showDataLabelsRange;
            }
            set
            {
                showDataLabelsRange = value;
                Dirty(DataLabelProperty.ShowDataLabelsRange);
            }
        }

        /// <summary>
        /// Gets or sets whether the legend key is shown. 
        /// </summary>
        public bool ShowLegendKey
        {
            get
            {
                if (!TryAdd(DataLabelProperty.ShowLegendKey, false) && parentLabel != null)
                    return parentLabel.ShowLegendKey;

                return showLegendKey;
            }
            set
            {
                showLegendKey = value;
                Dirty(DataLabelProperty.ShowLegendKey);
            }
        }

        /// <summary>
        /// Gets or sets whether percentage is shown.
        /// </summary>
        public bool ShowPercentage
        {
            get
            {
                if (!TryAdd(DataLabelProperty.ShowPercentage, false) && parentLabel != null)
                    return parentLabel.ShowPercentage;

                return showPercentage;
            }
            set
            {
                // Only circular chart types accept this. Other chart types throw
                // ArgumentException, whatever the value.
                if (!ChartTypeHelper.IsCircularType(chartSource.ChartType))
                    throw new ArgumentException(ResourceStrings.ExceptionDrawingInvalidValue2);
                showPercentage = value;
                Dirty(DataLabelProperty.ShowPercentage);
            }
        }

        /// <summary>
        /// Gets or sets whether the series name is shown.
        /// </summary>
        public bool ShowSeriesName
        {
            get
            {
                if (!TryAdd(DataLabelProperty.ShowSeriesName, false) && parentLabel != null)
                    return parentLabel.ShowSeriesName;

                return showSeriesName;
            }
            set
            {
                showSeriesName = value;
                Dirty(DataLabelProperty.ShowSeriesName);
            }
        }

        /// <summary>
        /// Gets or sets whether the data label value is shown.
        /// </summary>
        public bool ShowValue
        {
            get
            {
                if (!TryAdd(DataLabelProperty.ShowValue, false) && parentLabel != null)
                    return parentLabel.ShowValue;

                return showValue;
            }
            set
            {
                showValue = value;
                Dirty(DataLabelProperty.ShowValue);
            }
        }

        /// <summary>
        /// Gets or sets whether leader lines should be displayed.
        /// </summary>
        public bool ShowLeaderLines
        {
            get
            {
                if (!TryAdd(DataLabelProperty.ShowLeaderLines, false) && parentLabel != null)
                    return parentLabel.ShowLeaderLines;

                return showLeaderLines;
            }
            set
            {
                showLeaderLines = value;
                Dirty(DataLabelProperty.ShowLeaderLines);
            }
        }

        public LinesFormatBase Format3
        {
            get
            {
                // Lazy creation. Because the base CreateFormat2 returns null, this property calls
                // it again on each read until a subclass returns an object.
                if (format2 == null)
                {
                    format2 = this.CreateFormat2();
                }
                return format2;
            }
        }

        internal ChartObject ChartTypeInfo
        {
            get
            {
                return chartSource.ChartGroup.Extension;
            }
        }

        internal ChartTextBox LabelFormat
        {
            get
            {
                return labelData.TextBody;
            }
        }

        internal ChartTextBox SafeLabelFormat
        {
            get
            {
                // Without a text body, a new ChartTextBox is built on every call from the
                // chart-level font, so reads see that font's defaults.
                if (this.LabelFormat == null)
                {
                    return new ChartTextBox(ChartTypeInfo.Owner, ChartTypeInfo.ChartFormat.Font as FontFormat, null, null);
                }
                return this.LabelFormat;
            }
        }

        internal ChartSeries Chart
        {
            get
            {
                return chartSource;
            }
        }
        #endregion Properties

        #region Methods

        public virtual bool Validate(bool deep = false)
        {
            // Returns true as soon as the label font, the shape format or the base holder
            // validates. Create uses this to decide whether to write Outline.
            if ((labelData.TextBody.TextFormat.Font as IHierarchyNode<FontPropertyKind>).Validate(false))
            {
                return true;
            }

            if (format != null && format.Validate(false))
            {
                return true;
            }

            return base.Validate(deep);
        }

        protected override void OnParentChanged(IHierarchyNode<DataLabelProperty> oldParent)
        {
            // The argument, named oldParent, becomes parentLabel. A non-DataLabelBase argument
            // leaves parentLabel null and skips the re-parenting.
            this.parentLabel = oldParent as DataLabelBase;

            if (this.parentLabel != null)
            {
                // Re-parents the existing format nodes to the parent's, so unset format values are
                // also inherited. Reading the parent's Format3 may create the parent's format2.
                if (format != null)
                    format.Parent = ((ChartFormatHolder<DataLabelProperty>)this.parentLabel).Format;

                if (format2 != null)
                    ((ShapeFormat)format2.Format).Parent = this.parentLabel.Format3.Format as IHierarchyNode<ShapeFormatFlags>;
            }
        }

        private void ApplyDefaultShowLabels()
        {
            ChartType t = chartSource.ChartType;
            // Only extended chart types change the flags here. Hierarchical ones show the category
            // name alone and other extended ones show the value alone. Non-extended types keep
            // whatever the fields already hold.
            if (ChartTypeHelper.IsExtendedChartType(t))
            {
                if (ChartTypeHelper.IsHierarchical(t))
                {
                    showSeriesName = false;
                    showCategoryName = true;
                    showValue = false;
                }
                else
                {
                    showSeriesName = false;
                    showCategoryName = false;
                    showValue = true;
                }
            }
        }

        private DataLabelPosition GetDefaultPosition()
        {
            ChartType t = chartSource.ChartType;
            // For example, stacked bar gives Center, clustered column gives OutsideEnd, scatter
            // gives Right, pie gives BestFit, and any unlisted type gives Center.
            if (ChartTypeHelper.IsColumnType(t) || ChartTypeHelper.IsBarType(t))
            {
                if (ChartTypeHelper.IsStackedType(t))
                    return DataLabelPosition.Center;

                return DataLabelPosition.OutsideEnd;
            }
            else if (ChartTypeHelper.IsHistogram(t) || ChartTypeHelper.IsPareto(t) || ChartTypeHelper.IsWaterfall(t))
            {
                return DataLabelPosition.OutsideEnd;
            }
            else if (ChartTypeHelper.IsLineType(t) || ChartTypeHelper.IsScatterType(t) || ChartTypeHelper.IsBubbleType(t) || ChartTypeHelper.IsBoxWhisker(t))
            {
                return DataLabelPosition.Right;
            }
            else if (ChartTypeHelper.IsPieType(t) || ChartTypeHelper.IsOfPieType(t))
            {
                return DataLabelPosition.BestFit;
            }
            return DataLabelPosition.Center;
        }

        protected bool IsPositionRestricted()
        {
            ChartType t = chartSource.ChartType;
            // For these chart types Create omits the position marker entirely.
            return ChartTypeHelper.IsAreaType(t) || ChartTypeHelper.IsRadarType(t) || ChartTypeHelper.Is2DType(t) || ChartTypeHelper.IsDoughnutType(t) || ChartTypeHelper.IsHierarchical(t) || ChartTypeHelper.IsFunnel(t);
        }

        #region OOXml
        public void Apply(OOModels.ShapeBase model, WorkbookContext3 context)
        {
            // Kept so that Create can write back into the same model, or a clone of it.
            sourceModel = model;

            if (model.TextBody != null)
            {
                // TextBody.Name carries the number format code and Visible the linked flag,
                // matching how Create writes them. Both are marked so that Create writes them out
                // again.
                numberFormatText = model.TextBody.Name;
                Dirty(DataLabelProperty.NumberFormat);
                if (model.TextBody.VisibleSet)
                {
                    numberFormatLinkedFlag = model.TextBody.Visible;
                    Dirty(DataLabelProperty.NumberFormatLinked);
                }
            }

            ApplyFormat(model.Transform, context);

            // Replaces labelData with a fresh text frame before the font is applied, so text
            // settings from an earlier load do not carry over.
            ResetModel();

            // An explicit Outline defines the label font. Otherwise hierarchical and funnel charts
            // get the default font line formatting built below.
            if (model.Outline != null)
            {
                var textModel = new GroupedExtension();
                textModel.Font = model.Outline;
                this.SafeLabelFormat.Apply(textModel, context);
            }
            else if (ChartTypeHelper.IsHierarchical(ChartTypeInfo.ChartKind) || ChartTypeHelper.IsFunnel(ChartTypeInfo.ChartKind))
            {
                var options = new DrawingObjectOptions();
                var floor = new ChartFloor();
                var fill = new SheetDrawingModel();
                fill.Payload = new byte[] { 255, 255, 255 };
                floor.Line = fill;
                options.LineFormat = floor;//set color white as default

                ((FontFormat)this.SafeLabelFormat.TextFormat.Font).Apply(options, context);
            }

            if (model.Marker != null)
            {
                // Goes through the Position setter, so a marker value the chart type does not
                // allow throws here.
                Position = ChartTypeHelper.FromModelLabelPosition(model.Marker.Marker);
            }

            // Limited to bubble charts because the ShowBubbleSize setter throws for other types.
            // The percentage flag below is limited to circular types for the same reason.
            if (model.Effect != null && ChartTypeHelper.IsBubbleType(chartSource.ChartType))
                ShowBubbleSize = model.Effect.Value;

            bool isExtended = ChartTypeHelper.IsExtendedChartType(this.Chart.ChartType);
            TextFlags flags = model.AltText;
            // Extended chart types may carry the category, series and value flags in AltText as
            // Vertical, Wrapped and Locked, instead of in Shadow, Glow and Line. Create uses the
            // same split.
            bool useFlags = isExtended && flags != null;

            BoolFlag categoryFlag = useFlags ? (BoolFlag)flags.Vertical : model.Shadow;
            // A missing flag turns the setting off rather than leaving the default.
            if (categoryFlag != null)
                ShowCategoryName = categoryFlag.Value;
            else
                ShowCategoryName = false;

            if (model.Fill != null)
                ShowLegendKey = model.Fill.Value;
            else
                ShowLegendKey = false;

            if (model.SoftEdge != null && ChartTypeHelper.IsCircularType(chartSource.ChartType))
                ShowPercentage = model.SoftEdge.Value;

            BoolFlag seriesNameFlag = useFlags ? (BoolFlag)flags.Wrapped : model.Glow;
            if (seriesNameFlag != null)
                ShowSeriesName = seriesNameFlag.Value;
            else
                ShowSeriesName = false;

            BoolFlag valueFlag = useFlags ? (BoolFlag)flags.Locked : model.Line;
            if (valueFlag != null)
                ShowValue = valueFlag.Value;
            else
                ShowValue = false;

            if (!string.IsNullOrEmpty(model.Name) && model.Name != ",")
                Separator = model.Name;

            if (model.Geometry != null)
            {
                // Absent Geometry resets isCustomized to null, so Create then writes the show
                // flags again.
                isCustomized = model.Geometry.Value;
            }
            else
            {
                isCustomized = null;
            }
        }

        public OOModels.ShapeBase Create(WorkbookContext3 context, bool reuse = true)
        {
            OOModels.ShapeBase result = null;
            if (sourceModel != null)
            {
                // With reuse set, the stored model object itself is modified and returned.
                result = reuse ? sourceModel : sourceModel.Clone();
            }
            else
            {
                result = CreateModel();
            }

            // The number format block is written only when either number-format property was
            // marked on this label.
            if (TryAdd(DataLabelProperty.NumberFormat, false) || TryAdd(DataLabelProperty.NumberFormatLinked, false))
            {
                result.TextBody = new FlaggedText();
                result.TextBody.Name = NumberFormat;
                result.TextBody.Visible = NumberFormatLinked;
            }

            result.Transform = ExtractFormat(context, reuse);

            // When neither the font nor the label validates, any Outline carried over from
            // sourceModel is cleared.
            if ((labelData.TextBody.TextFormat.Font as IHierarchyNode<FontPropertyKind>).Validate(false) || Validate(false))
            {
                result.Outline = labelData.TextBody.Create(context, reuse).Font;
            }
            else
            {
                result.Outline = null;
            }

            if (!IsPositionRestricted())
            {
                result.Marker = (MarkerRef)ChartTypeHelper.ToModelLabelPosition(Position);
            }

            bool isExtended = ChartTypeHelper.IsExtendedChartType(this.Chart.ChartType);
            // Show flags are written unless isCustomized is true. A label built for a series
            // without data labels therefore writes none until Apply sets Geometry to false or
            // absent.
            if (!isCustomized.HasValue || !isCustomized.Value)
            {
                result.Effect = (BoolFlag)ShowBubbleSize;
                result.Fill = (BoolFlag)ShowLegendKey;
                result.SoftEdge = (BoolFlag)ShowPercentage;
                if (isExtended)
                {
                    // Extended charts get the three flags in AltText. Other charts get them in
                    // Shadow, Glow and Line.
                    result.AltText = new TextFlags() { Wrapped = ShowSeriesName, Vertical = ShowCategoryName, Locked = ShowValue };
                }
                else
                {
                    result.Shadow = (BoolFlag)ShowCategoryName;
                    result.Glow = (BoolFlag)ShowSeriesName;
                    result.Line = (BoolFlag)ShowValue;
                }
            }

            if (Separator != ",")
                result.Name = Separator.ToString();

            return result;
        }
        #endregion

        private bool IsPositionAppliedFor(DataLabelPosition labelPosition)
        {
            bool result = false;
            ChartType t = chartSource.ChartType;
            // Stacked column and bar types allow Center, InsideBase and InsideEnd. Non-stacked
            // types also allow OutsideEnd.
            if (ChartTypeHelper.IsColumnType(t) || ChartTypeHelper.IsBarType(t))
            {
                if (ChartTypeHelper.IsStackedType(t))
                {
                    result = labelPosition == DataLabelPosition.Center || labelPosition == DataLabelPosition.InsideBase || labelPosition == DataLabelPosition.InsideEnd;
                }
                else
                {
                    result = labelPosition == DataLabelPosition.Center || labelPosition == DataLabelPosition.InsideBase || labelPosition == DataLabelPosition.InsideEnd || labelPosition == DataLabelPosition.OutsideEnd;
                }
            }
            else if (ChartTypeHelper.IsLineType(t) || ChartTypeHelper.IsScatterType(t) || ChartTypeHelper.IsBubbleType(t) || ChartTypeHelper.IsBoxWhisker(t))
            {
                result = labelPosition == DataLabelPosition.Center || labelPosition == DataLabelPosition.Left || labelPosition == DataLabelPosition.Right || labelPosition == DataLabelPosition.Above || labelPosition == DataLabelPosition.Below;
            }
            else if (ChartTypeHelper.IsPieType(t) || ChartTypeHelper.IsExtendedChartType(t))
            {
                //For example, bottom of pie has no sense.
                result = labelPosition == DataLabelPosition.Center || labelPosition == DataLabelPosition.InsideEnd || labelPosition == DataLabelPosition.OutsideEnd || labelPosition == DataLabelPosition.BestFit;
            }
            else if (ChartTypeHelper.IsAreaType(t) || ChartTypeHelper.IsRadarType(t) || ChartTypeHelper.Is2DType(t))
            {
                // Chart types not matched by any branch also end with false, so they reject every
                // position.
                result = false;
            }
            return result;
        }

        private void DefaultShowLabels()
        {
            ApplyDefaultShowLabels();
        }

        private void DefaultAutoText()
        {
            // Sets isCustomized and leaves autoTextFlag at its initial true.
            if (!chartSource.HasDataLabels)
            {
                isCustomized = true;
            }
        }

        private void DefaultPosition()
        {
            position = GetDefaultPosition();
        }

        /// <summary>
        /// Re-derives the show flags and position from the current chart type. Dirty marks and
        /// isCustomized are left unchanged.
        /// </summary>
        internal virtual void RefreshDefaults()
        {
            DefaultShowLabels();
            DefaultPosition();
        }

        protected virtual LinesFormatBase CreateFormat2()
        {
            return null;
        }
        #endregion Methods
    }
}

using System;
using Microsoft.DotNet.DesignTools.Protocol.DataPipe;

namespace GrapeCity.Win.Spread.Protocol.Endpoints
{
    /// <summary>Represents a data item for the Stripe.</summary>
    public class StripeItemData : IDataPipeObject
    {
        /// <summary>Gets stripe object</summary>
        public object Stripe { get; private set; }

        /// <summary>Initializes a new instance of the <see cref="StripeItemData"/>
        public StripeItemData() { }

        /// <summary>Initializes a new instance of the <see cref="StripeItemData"/>
        public StripeItemData(object stripe)
        {
            // A null stripe is rejected here, but the parameterless constructor followed by
            // ReadProperties can still leave Stripe null if the other side wrote none.
            Stripe = stripe ?? throw new ArgumentNullException(nameof(Stripe));
        }

        /// <inheritdoc/>
        public void ReadProperties(IDataPipeReader reader)
        {
            // The key comes from nameof, so renaming Stripe changes the key on the pipe. The
            // designer and the control host must then both be rebuilt, or this read will no longer
            // match what the other process wrote.
            Stripe = reader.ReadObject(nameof(Stripe));
        }

        /// <inheritdoc/>
        public void WriteProperties(IDataPipeWriter writer)
        {
            // The key must match the one ReadProperties uses. Both sides go through nameof so that
            // they stay in step.
            writer.WriteObject(nameof(Stripe), Stripe);
        }
    }

    /// <summary>Represents a data item for the NamedStyleCollectionEditor form.</summary>
    public class NamedStyleItemData : IDataPipeObject
    {
        /// <summary>Gets named style object.</summary>
        public object NamedStyle { get; private set; }

        /// <summary>Gets text.</summary>
        public string Text { get; private set; }

        /// <summary>Initializes a new instance of the <see cref="NamedStyleItemData"/>.
        public NamedStyleItemData() { }

        /// <summary>Initializes a new instance of the <see cref="NamedStyleItemData"/>.
        public NamedStyleItemData(object namedStyle, string text)
        {
            // Both values are required when the item is built in code. Deserialized items skip
            // these checks and take whatever was written.
            NamedStyle = namedStyle ?? throw new ArgumentNullException(nameof(NamedStyle));
            Text = text ?? throw new ArgumentNullException(nameof(text));
        }

        /// <inheritdoc/>
        public void ReadProperties(IDataPipeReader reader)
        {
            // NamedStyle is read before Text, in the same order WriteProperties writes them. Keep
            // both methods in step if a field is added.
            NamedStyle = reader.ReadObject(nameof(NamedStyle));
            Text = reader.ReadString(nameof(Text));
        }

        /// <inheritdoc/>
        public void WriteProperties(IDataPipeWriter writer)
        {
            // The style goes through WriteObject as an opaque object, while Text goes through the
            // plain string overload. The two use different reader calls on the other side.
            writer.WriteObject(nameof(NamedStyle), NamedStyle);
            writer.Write(nameof(Text), Text);
        }
    }

    /// <summary>Represents a data item for the SmartPrintRuleCollectionEditor form.</summary>
    public class SmartPrintRuleItemData : IDataPipeObject
    {
        /// <summary>Gets smart print rule object.</summary>
        public object SmartPrintRule { get; private set; }

        /// <summary>Initializes a new instance of the <see cref="SmartPrintRuleItemData"/>.
        public SmartPrintRuleItemData() { }

        /// <summary>Initializes a new instance of the <see cref="SmartPrintRuleItemData"/>.
        public SmartPrintRuleItemData(object smartPrintRule)
        {
            // Only this constructor enforces a non-null rule. An instance built with the empty
            // constructor holds null until ReadProperties runs.
            SmartPrintRule = smartPrintRule ?? throw new ArgumentNullException(nameof(SmartPrintRule));
        }

        /// <inheritdoc/>
        public void ReadProperties(IDataPipeReader reader)
        {
            // The property name doubles as the pipe key, so it must stay identical in both
            // processes.
            SmartPrintRule = reader.ReadObject(nameof(SmartPrintRule));
        }

        /// <inheritdoc/>
        public void WriteProperties(IDataPipeWriter writer)
        {
            writer.WriteObject(nameof(SmartPrintRule), SmartPrintRule);
        }
    }

    /// <summary>Represents a data item for the SheetCollectionEditor form.</summary>
    public class SheetItemData : IDataPipeObject
    {
        /// <summary>Gets sheet object.</summary>
        public object Sheet { get; private set; }

        /// <summary>Gets text.</summary>
        public string Text { get; private set; }

        /// <summary>Initializes a new instance of the <see cref="SheetItemData"/>.
        public SheetItemData() { }

        /// <summary>Initializes a new instance of the <see cref="SheetItemData"/>.
        public SheetItemData(object sheet, string text)
        {
            // Sheet and Text are both mandatory here. Text is what the collection editor shows for
            // the sheet, and Sheet is the object itself.
            Sheet = sheet ?? throw new ArgumentNullException(nameof(sheet));
            Text = text ?? throw new ArgumentNullException(nameof(text));
        }

        /// <inheritdoc/>
        public void ReadProperties(IDataPipeReader reader)
        {
            // The read mirrors WriteProperties key for key. A key written under one name and read
            // under another comes back missing.
            Sheet = reader.ReadObject(nameof(Sheet));
            Text = reader.ReadString(nameof(Text));            
        }

        /// <inheritdoc/>
        public void WriteProperties(IDataPipeWriter writer)
        {
            // Sheet is written as an object and Text as a string, so the reader must use
            // ReadObject and ReadString respectively.
            writer.WriteObject(nameof(Sheet), Sheet);
            writer.Write(nameof(Text), Text);
        }
    }

    /// <summary>Represents a data item for the alternate rows collection editor.</summary>

    public class AlternatingRowItemData : IDataPipeObject
    {
        /// <summary>Gets alternating row object.</summary>

        public object AlternatingRow { get; private set; }

        /// <summary>Initializes a new instance of <see cref="AlternatingRowItemData"/></summary>
        public AlternatingRowItemData() { }

        /// <summary>Initializes a new instance of<see cref="AlternatingRowItemData"/></summary>
        public AlternatingRowItemData(object alternatingRow)
        {
            // A null row is refused at construction. The pipe path sets the value only through
            // ReadProperties.
            AlternatingRow = alternatingRow ?? throw new ArgumentNullException(nameof(AlternatingRow));
        }
        /// <inheritdoc/>
        public void ReadProperties(IDataPipeReader reader)
        {
            // This restores the object written under the same nameof key by WriteProperties.
            AlternatingRow = reader.ReadObject(nameof(AlternatingRow));
        }

        /// <inheritdoc/>
        public void WriteProperties(IDataPipeWriter writer)
        {
            writer.WriteObject(nameof(AlternatingRow), AlternatingRow);
        }
    }

    /// <summary>Represents a data item for the LineSeries collection editor.</summary>
    public class LineSeriesItemData : IDataPipeObject
    {
        /// <summary>Gets LineSeries object.</summary>
        public object LineSeries { get; private set; }

        /// <summary>Initializes a new instance of <see cref="LineSeriesItemData"/></summary>
        public LineSeriesItemData() { }

        /// <summary>Initializes a new instance of<see cref="LineSeriesItemData"/></summary>
        public LineSeriesItemData(object lineSeries)
        {
            // The series object is required. A null one throws before any item is created.
            LineSeries = lineSeries ?? throw new ArgumentNullException(nameof(LineSeries));
        }

        /// <inheritdoc/>
        public void ReadProperties(IDataPipeReader reader)
        {
            // The key matches the one written in WriteProperties.
            LineSeries = reader.ReadObject(nameof(LineSeries));
        }

        /// <inheritdoc/>
        public void WriteProperties(IDataPipeWriter writer)
        {
            writer.WriteObject(nameof(LineSeries), LineSeries);
        }
    }

    /// <summary>Represents a data item for the series collection editor.</summary>
    public class SeriesItemData : IDataPipeObject
    {
        /// <summary>Gets series object.</summary>
        public object Series { get; private set; }

        /// <summary>Initializes a new instance of <see cref="SeriesItemData"/></summary>
        public SeriesItemData() { }

        /// <summary>Initializes a new instance of<see cref="SeriesItemData"/></summary>
        public SeriesItemData(object series)
        {
            // A null series throws here. Items from the pipe bypass this check.
            Series = series ?? throw new ArgumentNullException(nameof(Series));
        }

        /// <inheritdoc/>
        public void ReadProperties(IDataPipeReader reader)
        {
            // The key is shared with WriteProperties through nameof.
            Series = reader.ReadObject(nameof(Series));
        }

        /// <inheritdoc/>
        public void WriteProperties(IDataPipeWriter writer)
        {
            writer.WriteObject(nameof(Series), Series);
        }
    }

    /// <summary>Represents a data item for the Bevel.</summary>
    public class BevelItemData : IDataPipeObject
    {
        /// <summary>Gets bevel object.</summary>
        public object Bevel { get; private set; }

        /// <summary>Initializes a new instance of <see cref="BevelItemData"/></summary>
        public BevelItemData() { }

        /// <summary>Initializes a new instance of<see cref="BevelItemData"/></summary>
        public BevelItemData(object bevel)
        {
            // A null bevel is rejected only on this constructor path.
            Bevel = bevel ?? throw new ArgumentNullException(nameof(Bevel));
        }

        /// <inheritdoc/>
        public void ReadProperties(IDataPipeReader reader)
        {
            Bevel = reader.ReadObject(nameof(Bevel));
        }

        /// <inheritdoc/>
        public void WriteProperties(IDataPipeWriter writer)
        {
            writer.WriteObject(nameof(Bevel), Bevel);
        }
    }

    /// <summary>Represents a data item for the fill collection editor.</summary>
    public class FillItemData : IDataPipeObject
    {
        /// <summary>Gets fill object.</summary>
        public object Fill { get; private set; }

        /// <summary>Gets fill type.</summary>
        public string Type { get; private set; }

        /// <summary>Initializes a new instance of <see cref="FillItemData"/></summary>
        public FillItemData() { }

        /// <summary>Initializes a new instance of<see cref="FillItemData"/></summary>
        public FillItemData(object fill, string type)
        {
            // Fill must be non-null, but type is stored as given and may be null. A null Type is
            // then written and read back like any other string.
            Fill = fill ?? throw new ArgumentNullException(nameof(Fill));
            Type = type;
        }

        /// <inheritdoc/>
        public void ReadProperties(IDataPipeReader reader)
        {
            Fill = reader.ReadObject(nameof(Fill));
            // Type is read after Fill, matching the write order and keys.
            Type = reader.ReadString(nameof(Type));
        }

        /// <inheritdoc/>
        public void WriteProperties(IDataPipeWriter writer)
        {
            writer.WriteObject(nameof(Fill), Fill);
            writer.Write(nameof(Type), Type);
        }
    }

    /// <summary>Represents a data item for the Line collection editor.</summary>
    public class LineItemData : IDataPipeObject
    {
        /// <summary>Gets Line object.</summary>
        public object Line { get; private set; }

        /// <summary>Gets line type.</summary>
        public string LineType { get; private set; }

        /// <summary>Initializes a new instance of <see cref="LineItemData"/></summary>
        public LineItemData() { }

        /// <summary>Initializes a new instance of<see cref="LineItemData"/></summary>
        public LineItemData(object line, string lineType)
        {
            // Unlike the fill, light and marker items, both the object and its type string are
            // mandatory here.
            Line = line ?? throw new ArgumentNullException(nameof(Line));
            LineType = lineType ?? throw new ArgumentNullException(nameof(LineType));
        }

        /// <inheritdoc/>
        public void ReadProperties(IDataPipeReader reader)
        {
            Line = reader.ReadObject(nameof(Line));
            // The read order and keys mirror WriteProperties.
            LineType = reader.ReadString(nameof(LineType));
        }

        /// <inheritdoc/>
        public void WriteProperties(IDataPipeWriter writer)
        {
            writer.WriteObject(nameof(Line), Line);
            writer.Write(nameof(LineType), LineType);
        }
    }

    /// <summary>Represents a data item for the Light collection editor.</summary>
    public class LightItemData : IDataPipeObject
    {
        /// <summary>Gets light object.</summary>
        public object Light { get; private set; }

        /// <summary>Gets light type.</summary>
        public string Type { get; private set; }

        /// <summary>Initializes a new instance of <see cref="LightItemData"/></summary>
        public LightItemData() { }

        /// <summary>Initializes a new instance of<see cref="LightItemData"/></summary>
        public LightItemData(object light, string type)
        {
            // Light is required. Type is stored unchecked and may be null.
            Light = light ?? throw new ArgumentNullException(nameof(Light));
            Type = type;
        }

        /// <inheritdoc/>
        public void ReadProperties(IDataPipeReader reader)
        {
            Light = reader.ReadObject(nameof(Light));
            // The keys mirror WriteProperties: Light first, then Type.
            Type = reader.ReadString(nameof(Type));
        }

        /// <inheritdoc/>
        public void WriteProperties(IDataPipeWriter writer)
        {
            writer.WriteObject(nameof(Light), Light);
            writer.Write(nameof(Type), Type);
        }
    }

    /// <summary>Represents a data item for the Marker collection editor.</summary>
    public class MarkerItemData : IDataPipeObject
    {
        /// <summary>Gets marker object.</summary>
        public object Marker { get; private set; }

        /// <summary>Gets marker type.</summary>
        public string Type { get; private set; }

        /// <summary>Initializes a new instance of <see cref="MarkerItemData"/></summary>
        public MarkerItemData() { }

        /// <summary>Initializes a new instance of<see cref="MarkerItemData"/></summary>
        public MarkerItemData(object marker, string type)
        {
            // Marker is required. Type is stored unchecked and may be null.
            Marker = marker ?? throw new ArgumentNullException(nameof(Marker));
            Type = type;
        }

        /// <inheritdoc/>
        public void ReadProperties(IDataPipeReader reader)
        {
            Marker = reader.ReadObject(nameof(Marker));
            // The keys mirror WriteProperties: Marker first, then Type.
            Type = reader.ReadString(nameof(Type));
        }

        /// <inheritdoc/>
        public void WriteProperties(IDataPipeWriter writer)
        {
            writer.WriteObject(nameof(Marker), Marker);
            writer.Write(nameof(Type), Type);
        }
    }

    /// <summary>Represents a data item for the group info collection editor.</summary>
    public class GroupInfoItemData : IDataPipeObject
    {
        /// <summary>Gets groupInfo object.</summary>
        public object GroupInfo { get; private set; }

        /// <summary>Initializes a new instance of <see cref="GroupInfoItemData"/></summary>
        public GroupInfoItemData() { }

        /// <summary>Initializes a new instance of<see cref="GroupInfoItemData"/></summary>
        public GroupInfoItemData(object groupInfo)
        {
            // A null groupInfo throws here. Deserialized items are not checked.
            GroupInfo = groupInfo ?? throw new ArgumentNullException(nameof(GroupInfo));
        }

        /// <inheritdoc/>
        public void ReadProperties(IDataPipeReader reader)
        {
            GroupInfo = reader.ReadObject(nameof(GroupInfo));
        }

        /// <inheritdoc/>
        public void WriteProperties(IDataPipeWriter writer)
        {
            writer.WriteObject(nameof(GroupInfo), GroupInfo);
        }
    }

    /// <summary>Represents a data item for the spreadChart collection editor.</summary>
    public class SpreadChartItemData : IDataPipeObject
    {
        /// <summary>Gets spreadChart object.</summary>
        public object SpreadChart { get; private set; }

        /// <summary>Gets text.</summary>
        public string Text { get; private set; }

        /// <summary>Initializes a new instance of <see cref="SpreadChartItemData"/></summary>
        public SpreadChartItemData() { }

        /// <summary>Initializes a new instance of<see cref="SpreadChartItemData"/></summary>
        public SpreadChartItemData(object spreadChart, string text)
        {
            // Both the chart object and its display text are required when built in code.
            SpreadChart = spreadChart ?? throw new ArgumentNullException(nameof(SpreadChart));
            Text = text ?? throw new ArgumentNullException(nameof(text));
        }

        /// <inheritdoc/>
        public void ReadProperties(IDataPipeReader reader)
        {
            SpreadChart = reader.ReadObject(nameof(SpreadChart));
            // The read order and keys match WriteProperties.
            Text = reader.ReadString(nameof(Text));
        }

        /// <inheritdoc/>
        public void WriteProperties(IDataPipeWriter writer)
        {
            writer.WriteObject(nameof(SpreadChart), SpreadChart);
            writer.Write(nameof(Text), Text);
        }
    }

    /// <summary>Represents a data item for the plot area collection editor.</summary>

    public class PlotAreaItemData : IDataPipeObject
    {
        /// <summary>Gets PlotArea</summary>

        public object PlotArea { get; private set; }

        /// <summary>Initializes a new instance of <see cref="PlotAreaItemData"/></summary>
        public PlotAreaItemData() { }

        /// <summary>Initializes a new instance of<see cref="PlotAreaItemData"/></summary>
        public PlotAreaItemData(object plotArea)
        {
            // A null plot area is rejected only through this constructor.
            PlotArea = plotArea ?? throw new ArgumentNullException(nameof(PlotArea));
        }
        /// <inheritdoc/>
        public void ReadProperties(IDataPipeReader reader)
        {
            PlotArea = reader.ReadObject(nameof(PlotArea));
        }

        /// <inheritdoc/>
        public void WriteProperties(IDataPipeWriter writer)
        {
            writer.WriteObject(nameof(PlotArea), PlotArea);
        }
    }

    /// <summary>Represents a data item for the labelArea collection editor.</summary>
    public class LabelAreaItemData : IDataPipeObject
    {
        /// <summary>Gets label area object.</summary>
        public object LabelArea { get; private set; }

        /// <summary>Initializes a new instance of <see cref="LabelAreaItemData"/></summary>
        public LabelAreaItemData() { }

        /// <summary>Initializes a new instance of<see cref="LabelAreaItemData"/></summary>
        public LabelAreaItemData(object labelArea)
        {
            // A null label area throws here.
            LabelArea = labelArea ?? throw new ArgumentNullException(nameof(LabelArea));
        }

        /// <inheritdoc/>
        public void ReadProperties(IDataPipeReader reader)
        {
            LabelArea = reader.ReadObject(nameof(LabelArea));
        }

        /// <inheritdoc/>
        public void WriteProperties(IDataPipeWriter writer)
        {
            writer.WriteObject(nameof(LabelArea), LabelArea);
        }
    }

    /// <summary>Represents a data item for the legendArea collection editor.</summary>
    public class LegendAreaItemData : IDataPipeObject
    {
        /// <summary>Gets legend area object.</summary>
        public object LegendArea { get; private set; }

        /// <summary>Initializes a new instance of <see cref="LegendAreaItemData"/></summary>
        public LegendAreaItemData() { }

        /// <summary>Initializes a new instance of<see cref="LegendAreaItemData"/></summary>
        public LegendAreaItemData(object legendArea)
        {
            // A null legend area throws here.
            LegendArea = legendArea ?? throw new ArgumentNullException(nameof(LegendArea));
        }

        /// <inheritdoc/>
        public void ReadProperties(IDataPipeReader reader)
        {
            LegendArea = reader.ReadObject(nameof(LegendArea));
        }

        /// <inheritdoc/>
        public void WriteProperties(IDataPipeWriter writer)
        {
            writer.WriteObject(nameof(LegendArea), LegendArea);
        }
    }

    /// <summary>Represents a data item for the valueAxis collection editor.</summary>
    public class ValueAxisItemData : IDataPipeObject
    {
        /// <summary>Gets value axis object.</summary>
        public object ValueAxis { get; private set; }

        /// <summary>Initializes a new instance of <see cref="ValueAxisItemData"/></summary>
        public ValueAxisItemData() { }

        /// <summary>Initializes a new instance of<see cref="ValueAxisItemData"/></summary>
        public ValueAxisItemData(object valueAxis)
        {
            // This is the item carried back by the add-axis and updated-axis responses. A null
            // axis is refused.
            ValueAxis = valueAxis ?? throw new ArgumentNullException(nameof(ValueAxis));
        }

        /// <inheritdoc/>
        public void ReadProperties(IDataPipeReader reader)
        {
            // The key matches the one WriteProperties writes.
            ValueAxis = reader.ReadObject(nameof(ValueAxis));
        }

        /// <inheritdoc/>
        public void WriteProperties(IDataPipeWriter writer)
        {
            writer.WriteObject(nameof(ValueAxis), ValueAxis);
        }
    }

    /// <summary>Represents a data item for the snap point.</summary>
    public class TouchZoomSnapPointData : IDataPipeObject
    {
        /// <summary>Gets snap point value.</summary>
        public float Value { get; private set; }

        /// <summary>Initializes a new instance of <see cref="TouchZoomSnapPointData"/></summary>
        public TouchZoomSnapPointData() { }

        /// <summary>Initializes a new instance of<see cref="TouchZoomSnapPointData"/></summary>
        public TouchZoomSnapPointData(float value)
        {
            // Any float is accepted, including zero, negative and NaN. No range is enforced at
            // this level.
            Value = value;
        }

        /// <inheritdoc/>
        public void ReadProperties(IDataPipeReader reader)
        {
            // ReadAsSingle yields a nullable. If no value arrives under this key, .Value throws
            // InvalidOperationException instead of defaulting to zero.
            Value = reader.ReadAsSingle(nameof(Value)).Value;
        }

        /// <inheritdoc/>
        public void WriteProperties(IDataPipeWriter writer)
        {
            // This writes the float under the same key that ReadProperties reads.
            writer.Write(nameof(Value), Value);
        }
    }

    /// <summary>Represents a data item for the generic double collection editor.</summary>
    public class DoubleItemData : IDataPipeObject
    {
        /// <summary>Gets double value.</summary>
        public double Value { get; private set; }

        /// <summary>Initializes a new instance of <see cref="DoubleItemData"/></summary>
        public DoubleItemData() { }

        /// <summary>Initializes a new instance of<see cref="DoubleItemData"/></summary>
        public DoubleItemData(double item)
        {
            // Any double is kept as given. No range or NaN check is applied here.
            Value = item;
        }

        /// <inheritdoc/>
        public void ReadProperties(IDataPipeReader reader)
        {
            // If no value arrives, .Value on the nullable result throws instead of yielding 0.
            Value = reader.ReadAsDouble(nameof(Value)).Value;
        }

        /// <inheritdoc/>
        public void WriteProperties(IDataPipeWriter writer)
        {
            // The key must stay identical to the one used in ReadProperties.
            writer.Write(nameof(Value), Value);
        }
    }
}

using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;

namespace FarPoint.Win.Chart
{
    /// <summary>The settings every series has: its name (or the cells it comes from), whether it shows, and its data labels.</summary>
    public abstract partial class Series
    {
        public string SeriesName { get; set; }

        /// <summary>Where the series name comes from (a data field over cells), or null.</summary>
        public object SeriesNameDataSource { get; set; }

        /// <summary>The name of the data source's field the series name is read from.</summary>
        public string SeriesNameDataField { get; set; }

        public bool Visible { get; set; } = true;

        public bool LabelVisible { get; set; }

        public bool LabelContainsSeriesName { get; set; }

        public string LabelSeparator { get; set; }

        public string LabelNumberFormat { get; set; }

        public Font LabelTextFont { get; set; }

        public Fill LabelTextFill { get; set; }

        public Fill LabelFill { get; set; }

        public Line LabelBorder { get; set; }
    }

    /// <summary>The values of a surface: one row of values a collection.</summary>
    public partial class XYZSurfaceSeries
    {
        public DoubleCollectionCollection Values { get; } = new DoubleCollectionCollection();
    }

    /// <summary>The place, size and 3-D view of a plot area (fractions of the chart; angles in degrees).</summary>
    public abstract partial class PlotArea
    {
        public PointF Location { get; set; }

        public SizeF Size { get; set; }

        /// <summary>Whether Location and Size are kept as set instead of being laid out with the chart.</summary>
        public bool ManualLayout { get; set; }

        public float Depth { get; set; }

        public float Elevation { get; set; }

        public float Rotation { get; set; }

        public Projection Projection { get; set; }

        public Color GlobalAmbientLight { get; set; }

        public LightCollection Lights { get; } = new LightCollection();

        /// <summary>Whether each series of several takes its own colours.</summary>
        public bool VaryColorMultiSeries { get; set; }
    }

    public partial class YPlotArea
    {
        /// <summary>Whether the category axis runs up the chart (bars) instead of along it (columns).</summary>
        public bool Vertical { get; set; }
    }

    public partial class PiePlotArea
    {
        public float StartAngle { get; set; }

        public float SweepAngle { get; set; } = 360f;

        /// <summary>The hole in the middle as a part of the radius (0: a full pie).</summary>
        public float HoleSize { get; set; }

        public bool Clockwise { get; set; } = true;
    }

    /// <summary>How a 3-D plot area is projected on the chart.</summary>
    public class Projection
    {
    }

    public partial class LabelArea
    {
        public PointF Location { get; set; }

        public PaddingF Padding { get; set; }
    }

    /// <summary>Space inside a box, in fractions of the box's font size.</summary>
    public struct PaddingF
    {
        public PaddingF(float left, float top, float right, float bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        public float Left { get; set; }

        public float Top { get; set; }

        public float Right { get; set; }

        public float Bottom { get; set; }
    }

    public partial class DirectionalLight
    {
        public Color AmbientColor { get; set; }

        public Color DiffuseColor { get; set; }

        public Color SpecularColor { get; set; }

        public float DirectionX { get; set; }

        public float DirectionY { get; set; }

        public float DirectionZ { get; set; }
    }

    public enum BarShape
    {
        Box,
        Cylinder,
        Cone,
        Pyramid
    }

    /// <summary>
    /// Values of a series. A data source (a data field over cells: a list of values) fills them, again each time
    /// it tells of a change (INotifyCollectionChanged); a value that is no number reads as NaN. Without one they are set.
    /// </summary>
    public partial class DoubleCollection
    {
        private readonly DataSourceBinding binding;

        public DoubleCollection()
        {
            binding = new DataSourceBinding(values =>
            {
                Clear();
                foreach (object value in values)
                    Add(value is IConvertible number && !(value is string) && !(value is DateTime) ? number.ToDouble(System.Globalization.CultureInfo.InvariantCulture) : double.NaN);
            });
        }

        /// <summary>A collection holding the values (no data source).</summary>
        public DoubleCollection(IEnumerable<double> values)
            : this()
        {
            AddRange(values);
        }

        public object DataSource
        {
            get { return binding.Source; }
            set { binding.Source = value; }
        }

        public string DataField { get; set; }
    }

    /// <summary>Texts of a series (category names); a data source fills them as DoubleCollection's fills its values.</summary>
    public class StringCollection : List<string>
    {
        private readonly DataSourceBinding binding;

        public StringCollection()
        {
            binding = new DataSourceBinding(values =>
            {
                Clear();
                foreach (object value in values)
                    Add(Convert.ToString(value, System.Globalization.CultureInfo.CurrentCulture));
            });
        }

        public object DataSource
        {
            get { return binding.Source; }
            set { binding.Source = value; }
        }

        public string DataField { get; set; }
    }

    /// <summary>A collection's data source: the collection reads it when it is set and when it tells of a change.</summary>
    internal sealed class DataSourceBinding
    {
        private readonly Action<IEnumerable> read;
        private object source;

        public DataSourceBinding(Action<IEnumerable> read)
        {
            this.read = read;
        }

        public object Source
        {
            get { return source; }
            set
            {
                if (source is System.Collections.Specialized.INotifyCollectionChanged old)
                    old.CollectionChanged -= OnChanged;
                source = value;
                if (value is System.Collections.Specialized.INotifyCollectionChanged notifying)
                    notifying.CollectionChanged += OnChanged;
                if (value is IEnumerable values && !(value is string))
                    read(values);
            }
        }

        private void OnChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            read((IEnumerable)source);
        }
    }

    public class DoubleCollectionCollection : List<DoubleCollection>
    {
    }

    /// <summary>How far each slice of a pie is pulled out, as a part of the radius.</summary>
    public class DetachmentCollection : List<float>
    {
    }

    public partial class ChartModel : ICloneable
    {
        /// <summary>The chart's background.</summary>
        public Fill Fill { get; set; }

        /// <summary>
        /// A copy of the model: its plot, legend and label areas and their series with their settings and values;
        /// the values' data sources are not copied (the copy shares the fills, lines and markers).
        /// </summary>
        public object Clone()
        {
            return CopyOf(this);
        }

        private static object CopyOf(object source)
        {
            if (source == null || !IsModelObject(source.GetType()))
                return source;
            object copy = Activator.CreateInstance(source.GetType(), true);
            foreach (PropertyDescriptor property in TypeDescriptor.GetProperties(source))
            {
                if (property.Name == "DataSource" || property.Name == "DataField")
                    continue;
                object value = property.GetValue(source);
                if (!property.IsReadOnly)
                    property.SetValue(copy, CopyOf(value));
                else if (value is IList list && property.GetValue(copy) is IList target && !ReferenceEquals(list, target))
                    foreach (object item in list)
                        target.Add(CopyOf(item));
            }
            return copy;
        }

        /// <summary>The model's own containers are copied; fills, lines, markers and other values are shared.</summary>
        private static bool IsModelObject(Type type)
            => typeof(ChartModel).IsAssignableFrom(type) || typeof(PlotArea).IsAssignableFrom(type) || typeof(Series).IsAssignableFrom(type) || typeof(ChartArea).IsAssignableFrom(type);
    }
}

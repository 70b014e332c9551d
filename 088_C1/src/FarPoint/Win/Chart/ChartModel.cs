using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using System.Xml;

namespace FarPoint.Win.Chart
{
    /// <summary>Whether a chart is drawn flat or with depth.</summary>
    public enum ChartViewType
    {
        TwoDimensional,
        ThreeDimensional,
        // the designers' names of the same views
        View2D = TwoDimensional,
        View3D = ThreeDimensional
    }

    /// <summary>
    /// What a chart shows: its plot areas, each holding its series. The grid's charts (SpreadChart)
    /// and the insert-chart dialog exchange it; the model holds what they set and read, no drawing.
    /// </summary>
    public partial class ChartModel
    {
        public PlotAreaCollection PlotAreas { get; } = new PlotAreaCollection();

        /// <summary>The legends of the chart.</summary>
        public LegendAreaCollection LegendAreas { get; } = new LegendAreaCollection();

        /// <summary>The titles and other text areas of the chart.</summary>
        public LabelAreaCollection LabelAreas { get; } = new LabelAreaCollection();

        /// <summary>
        /// Reads the model from the reader's current element: each child element names a model class
        /// of this namespace (a plot area, a series) and makes one, its attributes set the properties
        /// of the same names, and an element named after a collection property (PlotAreas, Series)
        /// holds that collection's items. The reader moves past the element.
        /// </summary>
        public void ReadXml(XmlReader reader)
        {
            XmlDocument document = new XmlDocument();
            XmlNode node = document.ReadNode(reader);
            if (node != null)
                ReadObject((XmlElement)node, this);
        }

        private static void ReadObject(XmlElement element, object target)
        {
            PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(target);
            foreach (XmlAttribute attribute in element.Attributes)
            {
                PropertyDescriptor property = properties.Find(attribute.Name, false);
                if (property != null && !property.IsReadOnly)
                    property.SetValue(target, property.Converter.ConvertFromInvariantString(attribute.Value));
            }
            foreach (XmlNode child in element.ChildNodes)
            {
                XmlElement childElement = child as XmlElement;
                if (childElement == null)
                    continue;
                PropertyDescriptor property = properties.Find(childElement.Name, false);
                IList list = property?.GetValue(target) as IList;
                if (list == null)
                    continue;
                foreach (XmlNode itemNode in childElement.ChildNodes)
                {
                    XmlElement itemElement = itemNode as XmlElement;
                    Type type = itemElement == null ? null : typeof(ChartModel).Assembly.GetType(typeof(ChartModel).Namespace + "." + itemElement.Name, false);
                    if (type == null || type.IsAbstract)
                        continue;
                    object item = Activator.CreateInstance(type);
                    ReadObject(itemElement, item);
                    list.Add(item);
                }
            }
        }
    }

    /// <summary>The plot areas of a chart model, in drawing order.</summary>
    public partial class PlotAreaCollection : List<PlotArea>
    {
    }

    /// <summary>A box of the chart placed by its alignment (0 left or top, 1 right or bottom) in the chart.</summary>
    public abstract partial class ChartArea
    {
        public float AlignmentX { get; set; }

        public float AlignmentY { get; set; }
    }

    /// <summary>The legend: the names of the series beside their colours.</summary>
    public partial class LegendArea : ChartArea
    {
    }

    /// <summary>A text of the chart (its title); the text may come from cells (TextDataSource).</summary>
    public partial class LabelArea : ChartArea
    {
        public LabelArea()
        {
        }

        /// <summary>A label area drawn over the plot area (true) or beside it.</summary>
        public LabelArea(bool overlay)
        {
            Overlay = overlay;
        }

        public bool Overlay { get; set; }

        public string Text { get; set; }

        public object TextDataSource { get; set; }
    }

    public partial class LegendAreaCollection : List<LegendArea>
    {
    }

    public partial class LabelAreaCollection : List<LabelArea>
    {
    }
}

/*
 * Serializes chart groups and their series from the drawing object model into chart XML through an
 * XmlWriter. Each chart-group writer opens its element, writes optional single-value children, and
 * loops over its series collection, calling the matching series writer for each entry. It then
 * writes axis ids and an extension list, and closes the element. All series writers follow one
 * skeleton: idx, order, name, shape properties, type-specific parts, data points, labels, value
 * sources, extensions. Child elements always use the "c" prefix and ChartNamespace, whatever
 * prefix and namespace the caller passes for the outer element. Small helpers write one-attribute
 * elements such as grouping, scatter style and radar style.
 */
using System.Xml;
using GrapeCity.Documents.Excel.Drawing;
using GrapeCity.Documents.Excel.Drawing.OOModels;

namespace GrapeCity.Documents.Excel
{
  /// <summary>
  /// Contains methods for writing opc content (xml parts) to the specified XmlWriter. 
  /// </summary>
  internal partial class DrawingXmlWriter2
  {
    /// <summary>
    /// Writes one line-style series element; WriteLineChart, WriteLine3DChart and WriteStockChart
    /// all call it for each non-null series. The model must also be castable to PlotAreaModel and
    /// BarPlotAreaModel, or a cast throws InvalidCastException. A member name such as PrimaryAxis
    /// is read through different casts and feeds different elements, so the cast decides which
    /// member is read. Keep every cast as written when editing. Children are emitted in a fixed
    /// sequence that chart readers expect, so reordering blocks changes the document's validity,
    /// not just its layout.
    /// </summary>
    public static void WriteLineSeries(XmlWriter writer, string prefix, string localName, string namespaceUri, ShapeText model)
    {
      // Opens the element that the WriteEndElement at the end of the method closes. If a nested
      // writer throws, the element is left open and the writer's state is unusable for further
      // output.
      DrawingXmlWriter2.WriteStartElementWithNamespace(writer, prefix, localName, namespaceUri);
      // Read through PlotAreaModel, PrimaryAxis becomes idx and SecondaryAxis becomes order. The
      // same names read through BarPlotAreaModel, or directly on model, feed cat, val and smooth
      // below.
      if (((PlotAreaModel)model).PrimaryAxis != null)
      {
        DrawingXmlWriter2.WriteSignedIntValue(writer, "c", "idx", DrawingXmlWriter2.ChartNamespace, ((PlotAreaModel)model).PrimaryAxis);
      }
      if (((PlotAreaModel)model).SecondaryAxis != null)
      {
        DrawingXmlWriter2.WriteSignedIntValue(writer, "c", "order", DrawingXmlWriter2.ChartNamespace, ((PlotAreaModel)model).SecondaryAxis);
      }
      if (model.PlotFormat != null)
      {
        DrawingXmlWriter2.WriteSeriesNameSource(writer, "c", "tx", DrawingXmlWriter2.ChartNamespace, model.PlotFormat);
      }
      if (model.Fill != null)
      {
        DrawingXmlWriter2.WriteShapeProperties(writer, "c", "spPr", DrawingXmlWriter2.ChartNamespace, model.Fill, null, false);
      }
      if (model.Layout != null)
      {
        DrawingXmlWriter2.WriteMarker(writer, "c", "marker", DrawingXmlWriter2.ChartNamespace, model.Layout);
      }
      // Null entries in each list are skipped, so a list holding [a, null, b] writes two dPt
      // elements. The list itself is dereferenced without a check and must not be null.
      for (int i = 0; i < model.ChartGroups.Count; i++)
      {
        if (model.ChartGroups[i] != null)
        {
          DrawingXmlWriter2.WriteSeriesElement(writer, "c", "dPt", DrawingXmlWriter2.ChartNamespace, model.ChartGroups[i]);
        }
      }
      if (model.Frame != null)
      {
        DrawingXmlWriter2.WriteDataLabels(writer, "c", "dLbls", DrawingXmlWriter2.ChartNamespace, model.Frame);
      }
      for (int j = 0; j < model.Drawings.Count; j++)
      {
        if (model.Drawings[j] != null)
        {
          DrawingXmlWriter2.WriteTrendline(writer, "c", "trendline", DrawingXmlWriter2.ChartNamespace, model.Drawings[j]);
        }
      }
      for (int k = 0; k < model.Labels.Count; k++)
      {
        if (model.Labels[k] != null)
        {
          DrawingXmlWriter2.WriteErrorBars(writer, "c", "errBars", DrawingXmlWriter2.ChartNamespace, model.Labels[k]);
        }
      }
      // The category and value sources come after data points, labels, trendlines and error bars.
      // This keeps the element sequence the series schema requires.
      if (((BarPlotAreaModel)model).PrimaryAxis != null)
      {
        DrawingXmlWriter2.WriteCategorySource(writer, "c", "cat", DrawingXmlWriter2.ChartNamespace, ((BarPlotAreaModel)model).PrimaryAxis);
      }
      if (((BarPlotAreaModel)model).SecondaryAxis != null)
      {
        DrawingXmlWriter2.WriteNumberSource(writer, "c", "val", DrawingXmlWriter2.ChartNamespace, ((BarPlotAreaModel)model).SecondaryAxis);
      }
      // This SecondaryAxis is read on model's own type, so it is a different member from the two
      // cast reads above. Here it is written as the boolean smooth element.
      if (model.SecondaryAxis != null)
      {
        DrawingXmlWriter2.WriteBoolValue(writer, "c", "smooth", DrawingXmlWriter2.ChartNamespace, model.SecondaryAxis);
      }
      // The extension list is always the last child, after every other optional part.
      if (model.Transform != null)
      {
        DrawingXmlWriter2.WriteExtensionList(writer, "c", "extLst", DrawingXmlWriter2.ChartNamespace, model.Transform);
      }
      writer.WriteEndElement();
    }
    /// <summary>
    /// Writes one scatter series, called by WriteScatterChart for each non-null entry. The skeleton
    /// matches WriteLineSeries, except that the two value sources are read through a
    /// LinePlotAreaModel cast and written as xVal and yVal instead of cat and val. The model must
    /// be castable to both PlotAreaModel and LinePlotAreaModel.
    /// </summary>
    public static void WriteScatterSeries(XmlWriter writer, string prefix, string localName, string namespaceUri, SeriesText model)
    {
      DrawingXmlWriter2.WriteStartElementWithNamespace(writer, prefix, localName, namespaceUri);
      if (((PlotAreaModel)model).PrimaryAxis != null)
      {
        DrawingXmlWriter2.WriteSignedIntValue(writer, "c", "idx", DrawingXmlWriter2.ChartNamespace, ((PlotAreaModel)model).PrimaryAxis);
      }
      if (((PlotAreaModel)model).SecondaryAxis != null)
      {
        DrawingXmlWriter2.WriteSignedIntValue(writer, "c", "order", DrawingXmlWriter2.ChartNamespace, ((PlotAreaModel)model).SecondaryAxis);
      }
      if (model.PlotFormat != null)
      {
        DrawingXmlWriter2.WriteSeriesNameSource(writer, "c", "tx", DrawingXmlWriter2.ChartNamespace, model.PlotFormat);
      }
      if (model.Fill != null)
      {
        DrawingXmlWriter2.WriteShapeProperties(writer, "c", "spPr", DrawingXmlWriter2.ChartNamespace, model.Fill, null, false);
      }
      if (model.Layout != null)
      {
        DrawingXmlWriter2.WriteMarker(writer, "c", "marker", DrawingXmlWriter2.ChartNamespace, model.Layout);
      }
      for (int i = 0; i < model.ChartGroups.Count; i++)
      {
        if (model.ChartGroups[i] != null)
        {
          DrawingXmlWriter2.WriteSeriesElement(writer, "c", "dPt", DrawingXmlWriter2.ChartNamespace, model.ChartGroups[i]);
        }
      }
      if (model.Frame != null)
      {
        DrawingXmlWriter2.WriteDataLabels(writer, "c", "dLbls", DrawingXmlWriter2.ChartNamespace, model.Frame);
      }
      for (int j = 0; j < model.Drawings.Count; j++)
      {
        if (model.Drawings[j] != null)
        {
          DrawingXmlWriter2.WriteTrendline(writer, "c", "trendline", DrawingXmlWriter2.ChartNamespace, model.Drawings[j]);
        }
      }
      for (int k = 0; k < model.Labels.Count; k++)
      {
        if (model.Labels[k] != null)
        {
          DrawingXmlWriter2.WriteErrorBars(writer, "c", "errBars", DrawingXmlWriter2.ChartNamespace, model.Labels[k]);
        }
      }
      // X values go through WriteCategorySource and Y values through WriteNumberSource. This
      // mirrors the cat/val pair in the other series writers, with scatter-specific element names.
      if (((LinePlotAreaModel)model).PrimaryAxis != null)
      {
        DrawingXmlWriter2.WriteCategorySource(writer, "c", "xVal", DrawingXmlWriter2.ChartNamespace, ((LinePlotAreaModel)model).PrimaryAxis);
      }
      if (((LinePlotAreaModel)model).SecondaryAxis != null)
      {
        DrawingXmlWriter2.WriteNumberSource(writer, "c", "yVal", DrawingXmlWriter2.ChartNamespace, ((LinePlotAreaModel)model).SecondaryAxis);
      }
      if (model.SecondaryAxis != null)
      {
        DrawingXmlWriter2.WriteBoolValue(writer, "c", "smooth", DrawingXmlWriter2.ChartNamespace, model.SecondaryAxis);
      }
      if (model.Transform != null)
      {
        DrawingXmlWriter2.WriteExtensionList(writer, "c", "extLst", DrawingXmlWriter2.ChartNamespace, model.Transform);
      }
      writer.WriteEndElement();
    }
    /// <summary>
    /// Writes one radar series for WriteRadarChart. Compared with WriteLineSeries, it has no
    /// trendline, error bar or smooth children. The val source is read on model's own SecondaryAxis
    /// rather than through the BarPlotAreaModel cast used for cat.
    /// </summary>
    public static void WriteRadarSeries(XmlWriter writer, string prefix, string localName, string namespaceUri, PlaceholderNode model)
    {
      DrawingXmlWriter2.WriteStartElementWithNamespace(writer, prefix, localName, namespaceUri);
      if (((PlotAreaModel)model).PrimaryAxis != null)
      {
        DrawingXmlWriter2.WriteSignedIntValue(writer, "c", "idx", DrawingXmlWriter2.ChartNamespace, ((PlotAreaModel)model).PrimaryAxis);
      }
      if (((PlotAreaModel)model).SecondaryAxis != null)
      {
        DrawingXmlWriter2.WriteSignedIntValue(writer, "c", "order", DrawingXmlWriter2.ChartNamespace, ((PlotAreaModel)model).SecondaryAxis);
      }
      if (model.PlotFormat != null)
      {
        DrawingXmlWriter2.WriteSeriesNameSource(writer, "c", "tx", DrawingXmlWriter2.ChartNamespace, model.PlotFormat);
      }
      if (model.Fill != null)
      {
        DrawingXmlWriter2.WriteShapeProperties(writer, "c", "spPr", DrawingXmlWriter2.ChartNamespace, model.Fill, null, false);
      }
      if (model.Layout != null)
      {
        DrawingXmlWriter2.WriteMarker(writer, "c", "marker", DrawingXmlWriter2.ChartNamespace, model.Layout);
      }
      for (int i = 0; i < model.ChartGroups.Count; i++)
      {
        if (model.ChartGroups[i] != null)
        {
          DrawingXmlWriter2.WriteSeriesElement(writer, "c", "dPt", DrawingXmlWriter2.ChartNamespace, model.ChartGroups[i]);
        }
      }
      if (model.Frame != null)
      {
        DrawingXmlWriter2.WriteDataLabels(writer, "c", "dLbls", DrawingXmlWriter2.ChartNamespace, model.Frame);
      }
      if (((BarPlotAreaModel)model).PrimaryAxis != null)
      {
        DrawingXmlWriter2.WriteCategorySource(writer, "c", "cat", DrawingXmlWriter2.ChartNamespace, ((BarPlotAreaModel)model).PrimaryAxis);
      }
      // The value source comes from model.SecondaryAxis directly, not through a cast. So the cat
      // and val members come from different declaring types.
      if (model.SecondaryAxis != null)
      {
        DrawingXmlWriter2.WriteNumberSource(writer, "c", "val", DrawingXmlWriter2.ChartNamespace, model.SecondaryAxis);
      }
      if (model.Transform != null)
      {
        DrawingXmlWriter2.WriteExtensionList(writer, "c", "extLst", DrawingXmlWriter2.ChartNamespace, model.Transform);
      }
      writer.WriteEndElement();
    }
    /// <summary>
    /// Writes one bar series for WriteBarChart and WriteBar3DChart. Beyond the shared skeleton it
    /// adds invertIfNegative, pictureOptions and a trailing shape element. The name ChartGroups
    /// refers to two members here: the list read through the PlotAreaModel cast supplies dPt
    /// entries, while model's own ChartGroups is a single value written as shape.
    /// </summary>
    public static void WriteBarSeries(XmlWriter writer, string prefix, string localName, string namespaceUri, ShapeBody model)
    {
      DrawingXmlWriter2.WriteStartElementWithNamespace(writer, prefix, localName, namespaceUri);
      if (((PlotAreaModel)model).PrimaryAxis != null)
      {
        DrawingXmlWriter2.WriteSignedIntValue(writer, "c", "idx", DrawingXmlWriter2.ChartNamespace, ((PlotAreaModel)model).PrimaryAxis);
      }
      if (((PlotAreaModel)model).SecondaryAxis != null)
      {
        DrawingXmlWriter2.WriteSignedIntValue(writer, "c", "order", DrawingXmlWriter2.ChartNamespace, ((PlotAreaModel)model).SecondaryAxis);
      }
      if (model.PlotFormat != null)
      {
        DrawingXmlWriter2.WriteSeriesNameSource(writer, "c", "tx", DrawingXmlWriter2.ChartNamespace, model.PlotFormat);
      }
      if (model.Fill != null)
      {
        DrawingXmlWriter2.WriteShapeProperties(writer, "c", "spPr", DrawingXmlWriter2.ChartNamespace, model.Fill, null, false);
      }
      // model.PrimaryAxis on this type is a boolean-valued member, separate from the PlotAreaModel
      // and BarPlotAreaModel members of the same name. It is placed right after spPr, ahead of
      // picture options.
      if (model.PrimaryAxis != null)
      {
        DrawingXmlWriter2.WriteBoolValue(writer, "c", "invertIfNegative", DrawingXmlWriter2.ChartNamespace, model.PrimaryAxis);
      }
      // Picture options come before the data points. Moving this block after the dPt loop would
      // break the required child order.
      if (model.Layout != null)
      {
        DrawingXmlWriter2.WritePictureOptions(writer, "c", "pictureOptions", DrawingXmlWriter2.ChartNamespace, model.Layout);
      }
      // The cast is needed so that this loop reads the list member rather than model's own
      // ChartGroups, which has a different type and is used for shape below.
      for (int i = 0; i < ((PlotAreaModel)model).ChartGroups.Count; i++)
      {
        if (((PlotAreaModel)model).ChartGroups[i] != null)
        {
          DrawingXmlWriter2.WriteSeriesElement(writer, "c", "dPt", DrawingXmlWriter2.ChartNamespace, ((PlotAreaModel)model).ChartGroups[i]);
        }
      }
      if (model.Frame != null)
      {
        DrawingXmlWriter2.WriteDataLabels(writer, "c", "dLbls", DrawingXmlWriter2.ChartNamespace, model.Frame);
      }
      for (int j = 0; j < model.Drawings.Count; j++)
      {
        if (model.Drawings[j] != null)
        {
          DrawingXmlWriter2.WriteTrendline(writer, "c", "trendline", DrawingXmlWriter2.ChartNamespace, model.Drawings[j]);
        }
      }
      for (int k = 0; k < model.Labels.Count; k++)
      {
        if (model.Labels[k] != null)
        {
          DrawingXmlWriter2.WriteErrorBars(writer, "c", "errBars", DrawingXmlWriter2.ChartNamespace, model.Labels[k]);
        }
      }
      if (((BarPlotAreaModel)model).PrimaryAxis != null)
      {
        DrawingXmlWriter2.WriteCategorySource(writer, "c", "cat", DrawingXmlWriter2.ChartNamespace, ((BarPlotAreaModel)model).PrimaryAxis);
      }
      if (model.SecondaryAxis != null)
      {
        DrawingXmlWriter2.WriteNumberSource(writer, "c", "val", DrawingXmlWriter2.ChartNamespace, model.SecondaryAxis);
      }
      // The shape element is written through WriteBarDirection, which takes its val from the
      // value's Sizing member. It sits after val and before extLst.
      if (model.ChartGroups != null)
      {
        DrawingXmlWriter2.WriteBarDirection(writer, "c", "shape", DrawingXmlWriter2.ChartNamespace, model.ChartGroups);
      }
      if (model.Transform != null)
      {
        DrawingXmlWriter2.WriteExtensionList(writer, "c", "extLst", DrawingXmlWriter2.ChartNamespace, model.Transform);
      }
      writer.WriteEndElement();
    }
    /// <summary>
    /// Writes one area series for WriteAreaChart and WriteArea3DChart. It follows the shared
    /// skeleton but has no marker or smooth child. It writes pictureOptions from model's own
    /// PrimaryAxis right after the shape properties.
    /// </summary>
    public static void WriteAreaSeries(XmlWriter writer, string prefix, string localName, string namespaceUri, LineNode model)
    {
      DrawingXmlWriter2.WriteStartElementWithNamespace(writer, prefix, localName, namespaceUri);
      if (((PlotAreaModel)model).PrimaryAxis != null)
      {
        DrawingXmlWriter2.WriteSignedIntValue(writer, "c", "idx", DrawingXmlWriter2.ChartNamespace, ((PlotAreaModel)model).PrimaryAxis);
      }
      if (((PlotAreaModel)model).SecondaryAxis != null)
      {
        DrawingXmlWriter2.WriteSignedIntValue(writer, "c", "order", DrawingXmlWriter2.ChartNamespace, ((PlotAreaModel)model).SecondaryAxis);
      }
      if (model.PlotFormat != null)
      {
        DrawingXmlWriter2.WriteSeriesNameSource(writer, "c", "tx", DrawingXmlWriter2.ChartNamespace, model.PlotFormat);
      }
      if (model.Fill != null)
      {
        DrawingXmlWriter2.WriteShapeProperties(writer, "c", "spPr", DrawingXmlWriter2.ChartNamespace, model.Fill, null, false);
      }
      // On this type model.PrimaryAxis holds picture options, whereas the PlotAreaModel-cast
      // PrimaryAxis above holds the index. The same name carries a different meaning on each
      // declaring type.
      if (model.PrimaryAxis != null)
      {
        DrawingXmlWriter2.WritePictureOptions(writer, "c", "pictureOptions", DrawingXmlWriter2.ChartNamespace, model.PrimaryAxis);
      }
      for (int i = 0; i < model.ChartGroups.Count; i++)
      {
        if (model.ChartGroups[i] != null)
        {
          DrawingXmlWriter2.WriteSeriesElement(writer, "c", "dPt", DrawingXmlWriter2.ChartNamespace, model.ChartGroups[i]);
        }
      }
      if (model.Frame != null)
      {
        DrawingXmlWriter2.WriteDataLabels(writer, "c", "dLbls", DrawingXmlWriter2.ChartNamespace, model.Frame);
      }
      for (int j = 0; j < model.Drawings.Count; j++)
      {
        if (model.Drawings[j] != null)
        {
          DrawingXmlWriter2.WriteTrendline(writer, "c", "trendline", DrawingXmlWriter2.ChartNamespace, model.Drawings[j]);
        }
      }
      for (int k = 0; k < model.Labels.Count; k++)
      {
        if (model.Labels[k] != null)
        {
          DrawingXmlWriter2.WriteErrorBars(writer, "c", "errBars", DrawingXmlWriter2.ChartNamespace, model.Labels[k]);
        }
      }
      if (((BarPlotAreaModel)model).PrimaryAxis != null)
      {
        DrawingXmlWriter2.WriteCategorySource(writer, "c", "cat", DrawingXmlWriter2.ChartNamespace, ((BarPlotAreaModel)model).PrimaryAxis);
      }
      if (model.SecondaryAxis != null)
      {
        DrawingXmlWriter2.WriteNumberSource(writer, "c", "val", DrawingXmlWriter2.ChartNamespace, model.SecondaryAxis);
      }
      if (model.Transform != null)
      {
        DrawingXmlWriter2.WriteExtensionList(writer, "c", "extLst", DrawingXmlWriter2.ChartNamespace, model.Transform);
      }
      writer.WriteEndElement();
    }
    /// <summary>
    /// Writes one pie series; WritePieChart and WriteDoughnutChart both use it. It adds an
    /// explosion value after spPr and has no marker, trendline or error bars. Both idx and
    /// explosion go through WriteSignedIntValue but read different PrimaryAxis members.
    /// </summary>
    public static void WritePieSeries(XmlWriter writer, string prefix, string localName, string namespaceUri, EffectNode model)
    {
      DrawingXmlWriter2.WriteStartElementWithNamespace(writer, prefix, localName, namespaceUri);
      if (((PlotAreaModel)model).PrimaryAxis != null)
      {
        DrawingXmlWriter2.WriteSignedIntValue(writer, "c", "idx", DrawingXmlWriter2.ChartNamespace, ((PlotAreaModel)model).PrimaryAxis);
      }
      if (((PlotAreaModel)model).SecondaryAxis != null)
      {
        DrawingXmlWriter2.WriteSignedIntValue(writer, "c", "order", DrawingXmlWriter2.ChartNamespace, ((PlotAreaModel)model).SecondaryAxis);
      }
      if (model.PlotFormat != null)
      {
        DrawingXmlWriter2.WriteSeriesNameSource(writer, "c", "tx", DrawingXmlWriter2.ChartNamespace, model.PlotFormat);
      }
      if (model.Fill != null)
      {
        DrawingXmlWriter2.WriteShapeProperties(writer, "c", "spPr", DrawingXmlWriter2.ChartNamespace, model.Fill, null, false);
      }
      // Explosion is written only when set, so a series without it produces no explosion element
      // rather than a zero value.
      if (model.PrimaryAxis != null)
      {
        DrawingXmlWriter2.WriteSignedIntValue(writer, "c", "explosion", DrawingXmlWriter2.ChartNamespace, model.PrimaryAxis);
      }
      for (int i = 0; i < model.ChartGroups.Count; i++)
      {
        if (model.ChartGroups[i] != null)
        {
          DrawingXmlWriter2.WriteSeriesElement(writer, "c", "dPt", DrawingXmlWriter2.ChartNamespace, model.ChartGroups[i]);
        }
      }
      if (model.Frame != null)
      {
        DrawingXmlWriter2.WriteDataLabels(writer, "c", "dLbls", DrawingXmlWriter2.ChartNamespace, model.Frame);
      }
      if (((BarPlotAreaModel)model).PrimaryAxis != null)
      {
        DrawingXmlWriter2.WriteCategorySource(writer, "c", "cat", DrawingXmlWriter2.ChartNamespace, ((BarPlotAreaModel)model).PrimaryAxis);
      }
      if (model.SecondaryAxis != null)
      {
        DrawingXmlWriter2.WriteNumberSource(writer, "c", "val", DrawingXmlWriter2.ChartNamespace, model.SecondaryAxis);
      }
      if (model.Transform != null)
      {
        DrawingXmlWriter2.WriteExtensionList(writer, "c", "extLst", DrawingXmlWriter2.ChartNamespace, model.Transform);
      }
      writer.WriteEndElement();
    }
    /// <summary>
    /// Writes one bubble series. Unlike the other series writers, it reads tx and spPr through the
    /// PlotAreaModel cast. That is because model's own PlotFormat and Fill are reused further down
    /// for bubbleSize and bubble3D. X values come through the LinePlotAreaModel cast, while Y
    /// values, sizes and the 3-D flag come from model's own members.
    /// </summary>
    public static void WriteBubbleSeries(XmlWriter writer, string prefix, string localName, string namespaceUri, GroupNode model)
    {
      DrawingXmlWriter2.WriteStartElementWithNamespace(writer, prefix, localName, namespaceUri);
      if (((PlotAreaModel)model).PrimaryAxis != null)
      {
        DrawingXmlWriter2.WriteSignedIntValue(writer, "c", "idx", DrawingXmlWriter2.ChartNamespace, ((PlotAreaModel)model).PrimaryAxis);
      }
      if (((PlotAreaModel)model).SecondaryAxis != null)
      {
        DrawingXmlWriter2.WriteSignedIntValue(writer, "c", "order", DrawingXmlWriter2.ChartNamespace, ((PlotAreaModel)model).SecondaryAxis);
      }
      // The cast here is what separates the series name source from model.PlotFormat, which later
      // becomes bubbleSize. Removing the cast would write the size source as the name.
      if (((PlotAreaModel)model).PlotFormat != null)
      {
        DrawingXmlWriter2.WriteSeriesNameSource(writer, "c", "tx", DrawingXmlWriter2.ChartNamespace, ((PlotAreaModel)model).PlotFormat);
      }
      if (((PlotAreaModel)model).Fill != null)
      {
        DrawingXmlWriter2.WriteShapeProperties(writer, "c", "spPr", DrawingXmlWriter2.ChartNamespace, ((PlotAreaModel)model).Fill, null, false);
      }
      // Bubble series carry invertIfNegative right after spPr, like bar series.
      if (model.PrimaryAxis != null)
      {
        DrawingXmlWriter2.WriteBoolValue(writer, "c", "invertIfNegative", DrawingXmlWriter2.ChartNamespace, model.PrimaryAxis);
      }
      for (int i = 0; i < model.ChartGroups.Count; i++)
      {
        if (model.ChartGroups[i] != null)
        {
          DrawingXmlWriter2.WriteSeriesElement(writer, "c", "dPt", DrawingXmlWriter2.ChartNamespace, model.ChartGroups[i]);
        }
      }
      if (model.Frame != null)
      {
        DrawingXmlWriter2.WriteDataLabels(writer, "c", "dLbls", DrawingXmlWriter2.ChartNamespace, model.Frame);
      }
      for (int j = 0; j < model.Drawings.Count; j++)
      {
        if (model.Drawings[j] != null)
        {
          DrawingXmlWriter2.WriteTrendline(writer, "c", "trendline", DrawingXmlWriter2.ChartNamespace, model.Drawings[j]);
        }
      }
      for (int k = 0; k < model.Labels.Count; k++)
      {
        if (model.Labels[k] != null)
        {
          DrawingXmlWriter2.WriteErrorBars(writer, "c", "errBars", DrawingXmlWriter2.ChartNamespace, model.Labels[k]);
        }
      }
      // Only the X source needs the LinePlotAreaModel cast. yVal is read from model.SecondaryAxis
      // directly.
      if (((LinePlotAreaModel)model).PrimaryAxis != null)
      {
        DrawingXmlWriter2.WriteCategorySource(writer, "c", "xVal", DrawingXmlWriter2.ChartNamespace, ((LinePlotAreaModel)model).PrimaryAxis);
      }
      if (model.SecondaryAxis != null)
      {
        DrawingXmlWriter2.WriteNumberSource(writer, "c", "yVal", DrawingXmlWriter2.ChartNamespace, model.SecondaryAxis);
      }
      // bubbleSize is a number source like yVal, so it reuses WriteNumberSource with a different
      // element name.
      if (model.PlotFormat != null)
      {
        DrawingXmlWriter2.WriteNumberSource(writer, "c", "bubbleSize", DrawingXmlWriter2.ChartNamespace, model.PlotFormat);
      }
      // model.Fill on this type is a boolean-valued member written as bubble3D, distinct from the
      // cast Fill used for spPr.
      if (model.Fill != null)
      {
        DrawingXmlWriter2.WriteBoolValue(writer, "c", "bubble3D", DrawingXmlWriter2.ChartNamespace, model.Fill);
      }
      if (model.Transform != null)
      {
        DrawingXmlWriter2.WriteExtensionList(writer, "c", "extLst", DrawingXmlWriter2.ChartNamespace, model.Transform);
      }
      writer.WriteEndElement();
    }
    /// <summary>
    /// Writes one surface series: the shared index, order, name and shape properties, followed only
    /// by the cat and val sources and the extension list. No marker, data point, label, trendline
    /// or error bar children are written.
    /// </summary>
    public static void WriteSurfaceSeries(XmlWriter writer, string prefix, string localName, string namespaceUri, MarkerNode model)
    {
      DrawingXmlWriter2.WriteStartElementWithNamespace(writer, prefix, localName, namespaceUri);
      if (((PlotAreaModel)model).PrimaryAxis != null)
      {
        DrawingXmlWriter2.WriteSignedIntValue(writer, "c", "idx", DrawingXmlWriter2.ChartNamespace, ((PlotAreaModel)model).PrimaryAxis);
      }
      if (((PlotAreaModel)model).SecondaryAxis != null)
      {
        DrawingXmlWriter2.WriteSignedIntValue(writer, "c", "order", DrawingXmlWriter2.ChartNamespace, ((PlotAreaModel)model).SecondaryAxis);
      }
      if (model.PlotFormat != null)
      {
        DrawingXmlWriter2.WriteSeriesNameSource(writer, "c", "tx", DrawingXmlWriter2.ChartNamespace, model.PlotFormat);
      }
      if (model.Fill != null)
      {
        DrawingXmlWriter2.WriteShapeProperties(writer, "c", "spPr", DrawingXmlWriter2.ChartNamespace, model.Fill, null, false);
      }
      if (((BarPlotAreaModel)model).PrimaryAxis != null)
      {
        DrawingXmlWriter2.WriteCategorySource(writer, "c", "cat", DrawingXmlWriter2.ChartNamespace, ((BarPlotAreaModel)model).PrimaryAxis);
      }
      if (model.SecondaryAxis != null)
      {
        DrawingXmlWriter2.WriteNumberSource(writer, "c", "val", DrawingXmlWriter2.ChartNamespace, model.SecondaryAxis);
      }
      if (model.Transform != null)
      {
        DrawingXmlWriter2.WriteExtensionList(writer, "c", "extLst", DrawingXmlWriter2.ChartNamespace, model.Transform);
      }
      writer.WriteEndElement();
    }
    /// <summary>
    /// Writes a one-attribute element whose val is model.Mode converted with ToString. For an enum
    /// this is the member name. The attribute is always written, unlike WriteScatterStyle and
    /// WriteRadarStyle, which skip their default. Callers check the model for null, and the method
    /// relies on that.
    /// </summary>
    public static void WriteGrouping(XmlWriter writer, string prefix, string localName, string namespaceUri, ModeHolder model)
    {
      DrawingXmlWriter2.WriteStartElementWithNamespace(writer, prefix, localName, namespaceUri);
      writer.WriteAttributeString("val", model.Mode.ToString());
      writer.WriteEndElement();
    }
    /// <summary>
    /// Writes a line-formatting element such as dropLines, hiLowLines or serLines. When Settings is
    /// null the element is still written, just empty. Its presence alone is kept in the output even
    /// with no spPr child.
    /// </summary>
    public static void WriteChartLines(XmlWriter writer, string prefix, string localName, string namespaceUri, GrapeCity.Documents.Excel.Drawing.OOModels.EntryList model)
    {
      DrawingXmlWriter2.WriteStartElementWithNamespace(writer, prefix, localName, namespaceUri);
      if (model.Settings != null)
      {
        DrawingXmlWriter2.WriteShapeProperties(writer, "c", "spPr", DrawingXmlWriter2.ChartNamespace, model.Settings, null, false);
      }
      writer.WriteEndElement();
    }
    /// <summary>
    /// Writes a lineChart group. The grouping and varyColors headers come first. Then every
    /// non-null series goes through WriteLineSeries, followed by group-level labels, drop lines,
    /// high-low lines, up/down bars, marker and smooth flags, axis ids and extensions. model.Items
    /// is a single value for hiLowLines, while the ChartGroupBase-cast Items is the axis-id list,
    /// so the cast decides which member is read.
    /// </summary>
    public static void WriteLineChart(XmlWriter writer, string prefix, string localName, string namespaceUri, ChartAxisElement model)
    {
      DrawingXmlWriter2.WriteStartElementWithNamespace(writer, prefix, localName, namespaceUri);
      if (model.Mode != null)
      {
        DrawingXmlWriter2.WriteGrouping(writer, "c", "grouping", DrawingXmlWriter2.ChartNamespace, model.Mode);
      }
      if (model.Offset != null)
      {
        DrawingXmlWriter2.WriteBoolValue(writer, "c", "varyColors", DrawingXmlWriter2.ChartNamespace, model.Offset);
      }
      for (int i = 0; i < model.Items2.Count; i++)
      {
        if (model.Items2[i] != null)
        {
          DrawingXmlWriter2.WriteLineSeries(writer, "c", "ser", DrawingXmlWriter2.ChartNamespace, model.Items2[i]);
        }
      }
      if (model.Insets2 != null)
      {
        DrawingXmlWriter2.WriteDataLabels(writer, "c", "dLbls", DrawingXmlWriter2.ChartNamespace, model.Insets2);
      }
      if (model.Options != null)
      {
        DrawingXmlWriter2.WriteChartLines(writer, "c", "dropLines", DrawingXmlWriter2.ChartNamespace, model.Options);
      }
      if (model.Items != null)
      {
        DrawingXmlWriter2.WriteChartLines(writer, "c", "hiLowLines", DrawingXmlWriter2.ChartNamespace, model.Items);
      }
      if (model.Insets != null)
      {
        DrawingXmlWriter2.WriteUpDownBars(writer, "c", "upDownBars", DrawingXmlWriter2.ChartNamespace, model.Insets);
      }
      if (model.Title != null)
      {
        DrawingXmlWriter2.WriteBoolValue(writer, "c", "marker", DrawingXmlWriter2.ChartNamespace, model.Title);
      }
      if (model.Labels != null)
      {
        DrawingXmlWriter2.WriteBoolValue(writer, "c", "smooth", DrawingXmlWriter2.ChartNamespace, model.Labels);
      }
      // Each non-null axis id is written as its own axId element in list order. For example, two
      // ids produce two axId elements. The list must be non-null.
      for (int j = 0; j < ((ChartGroupBase)model).Items.Count; j++)
      {
        if (((ChartGroupBase)model).Items[j] != null)
        {
          DrawingXmlWriter2.WriteDoubleValue(writer, "c", "axId", DrawingXmlWriter2.ChartNamespace, ((ChartGroupBase)model).Items[j]);
        }
      }
      if (((ChartGroupBase)model).Insets != null)
      {
        DrawingXmlWriter2.WriteExtensionList(writer, "c", "extLst", DrawingXmlWriter2.ChartNamespace, ((ChartGroupBase)model).Insets);
      }
      writer.WriteEndElement();
    }
    /// <summary>
    /// Writes a line3DChart group. It shares the header, series loop, labels and drop lines with
    /// WriteLineChart. In place of high-low lines, up/down bars and the marker and smooth flags, it
    /// writes a gapDepth value through WriteGapWidth. Axis ids are read through the ChartGroupBase
    /// cast.
    /// </summary>
    public static void WriteLine3DChart(XmlWriter writer, string prefix, string localName, string namespaceUri, ChartTitleElement model)
    {
      DrawingXmlWriter2.WriteStartElementWithNamespace(writer, prefix, localName, namespaceUri);
      if (model.Mode != null)
      {
        DrawingXmlWriter2.WriteGrouping(writer, "c", "grouping", DrawingXmlWriter2.ChartNamespace, model.Mode);
      }
      if (model.Offset != null)
      {
        DrawingXmlWriter2.WriteBoolValue(writer, "c", "varyColors", DrawingXmlWriter2.ChartNamespace, model.Offset);
      }
      for (int i = 0; i < model.Items2.Count; i++)
      {
        if (model.Items2[i] != null)
        {
          DrawingXmlWriter2.WriteLineSeries(writer, "c", "ser", DrawingXmlWriter2.ChartNamespace, model.Items2[i]);
        }
      }
      if (model.Insets2 != null)
      {
        DrawingXmlWriter2.WriteDataLabels(writer, "c", "dLbls", DrawingXmlWriter2.ChartNamespace, model.Insets2);
      }
      if (model.Options != null)
      {
        DrawingXmlWriter2.WriteChartLines(writer, "c", "dropLines", DrawingXmlWriter2.ChartNamespace, model.Options);
      }
      if (model.Items != null)
      {
        // model.Items here is the gap-depth value, not a list; the axis-id list is reached only
        // through the cast in the next loop.
        DrawingXmlWriter2.WriteGapWidth(writer, "c", "gapDepth", DrawingXmlWriter2.ChartNamespace, model.Items);
      }
      for (int j = 0; j < ((ChartGroupBase)model).Items.Count; j++)
      {
        if (((ChartGroupBase)model).Items[j] != null)
        {
          DrawingXmlWriter2.WriteDoubleValue(writer, "c", "axId", DrawingXmlWriter2.ChartNamespace, ((ChartGroupBase)model).Items[j]);
        }
      }
      // The extension list is read from model's own Insets without a cast. The axis ids in the
      // loop above use the ChartGroupBase cast.
      if (model.Insets != null)
      {
        DrawingXmlWriter2.WriteExtensionList(writer, "c", "extLst", DrawingXmlWriter2.ChartNamespace, model.Insets);
      }
      writer.WriteEndElement();
    }
    /// <summary>
    /// Writes a stockChart group. It has no grouping or varyColors header, so the series loop comes
    /// first. Series are written with WriteLineSeries. Then come group labels, drop lines, high-low
    /// lines from Layout, up/down bars from Frame, axis ids and extensions, the last two through
    /// the ChartGroupBase cast.
    /// </summary>
    public static void WriteStockChart(XmlWriter writer, string prefix, string localName, string namespaceUri, LegendElement model)
    {
      DrawingXmlWriter2.WriteStartElementWithNamespace(writer, prefix, localName, namespaceUri);
      // model.Items is the series list on this type; the ChartGroupBase-cast Items below is a
      // separate axis-id list.
      for (int i = 0; i < model.Items.Count; i++)
      {
        if (model.Items[i] != null)
        {
          DrawingXmlWriter2.WriteLineSeries(writer, "c", "ser", DrawingXmlWriter2.ChartNamespace, model.Items[i]);
        }
      }
      if (model.Insets != null)
      {
        DrawingXmlWriter2.WriteDataLabels(writer, "c", "dLbls", DrawingXmlWriter2.ChartNamespace, model.Insets);
      }
      if (model.Options != null)
      {
        DrawingXmlWriter2.WriteChartLines(writer, "c", "dropLines", DrawingXmlWriter2.ChartNamespace, model.Options);
      }
      if (model.Layout != null)
      {
        DrawingXmlWriter2.WriteChartLines(writer, "c", "hiLowLines", DrawingXmlWriter2.ChartNamespace, model.Layout);
      }
      if (model.Frame != null)
      {
        DrawingXmlWriter2.WriteUpDownBars(writer, "c", "upDownBars", DrawingXmlWriter2.ChartNamespace, model.Frame);
      }
      for (int j = 0; j < ((ChartGroupBase)model).Items.Count; j++)
      {
        if (((ChartGroupBase)model).Items[j] != null)
        {
          DrawingXmlWriter2.WriteDoubleValue(writer, "c", "axId", DrawingXmlWriter2.ChartNamespace, ((ChartGroupBase)model).Items[j]);
        }
      }
      if (((ChartGroupBase)model).Insets != null)
      {
        DrawingXmlWriter2.WriteExtensionList(writer, "c", "extLst", DrawingXmlWriter2.ChartNamespace, ((ChartGroupBase)model).Insets);
      }
      writer.WriteEndElement();
    }
    /// <summary>
    /// Writes the scatterStyle element. The val attribute is omitted when Marker equals
    /// SeriesChartStyle.marker, so that value leaves an element with no attributes. Any other value
    /// is written as its ToString text.
    /// </summary>
    public static void WriteScatterStyle(XmlWriter writer, string prefix, string localName, string namespaceUri, MarkerHolder model)
    {
      DrawingXmlWriter2.WriteStartElementWithNamespace(writer, prefix, localName, namespaceUri);
      if (model.Marker != SeriesChartStyle.marker)
      {
        writer.WriteAttributeString("val", model.Marker.ToString());
      }
      writer.WriteEndElement();
    }
    /// <summary>
    /// Writes a scatterChart group: scatter style and varyColors first, then each non-null series
    /// in Items3 through WriteScatterSeries. After the series come group labels, axis ids from the
    /// ChartGroupBase-cast Items list, and extensions from model's own Insets. model.Items is the
    /// style holder, not the axis list.
    /// </summary>
    public static void WriteScatterChart(XmlWriter writer, string prefix, string localName, string namespaceUri, DataPointElement model)
    {
      DrawingXmlWriter2.WriteStartElementWithNamespace(writer, prefix, localName, namespaceUri);
      if (model.Items != null)
      {
        DrawingXmlWriter2.WriteScatterStyle(writer, "c", "scatterStyle", DrawingXmlWriter2.ChartNamespace, model.Items);
      }
      if (model.Text != null)
      {
        DrawingXmlWriter2.WriteBoolValue(writer, "c", "varyColors", DrawingXmlWriter2.ChartNamespace, model.Text);
      }
      for (int i = 0; i < model.Items3.Count; i++)
      {
        if (model.Items3[i] != null)
        {
          DrawingXmlWriter2.WriteScatterSeries(writer, "c", "ser", DrawingXmlWriter2.ChartNamespace, model.Items3[i]);
        }
      }
      if (model.Insets3 != null)
      {
        DrawingXmlWriter2.WriteDataLabels(writer, "c", "dLbls", DrawingXmlWriter2.ChartNamespace, model.Insets3);
      }
      for (int j = 0; j < ((ChartGroupBase)model).Items.Count; j++)
      {
        if (((ChartGroupBase)model).Items[j] != null)
        {
          DrawingXmlWriter2.WriteDoubleValue(writer, "c", "axId", DrawingXmlWriter2.ChartNamespace, ((ChartGroupBase)model).Items[j]);
        }
      }
      if (model.Insets != null)
      {
        DrawingXmlWriter2.WriteExtensionList(writer, "c", "extLst", DrawingXmlWriter2.ChartNamespace, model.Insets);
      }
      writer.WriteEndElement();
    }
    /// <summary>
    /// Writes the radarStyle element, leaving out val when Kind is RadarStyle.standard. Any other
    /// Kind is written by its ToString text.
    /// </summary>
    public static void WriteRadarStyle(XmlWriter writer, string prefix, string localName, string namespaceUri, SeriesTypeHolder model)
    {
      DrawingXmlWriter2.WriteStartElementWithNamespace(writer, prefix, localName, namespaceUri);
      if (model.Kind != RadarStyle.standard)
      {
        writer.WriteAttributeString("val", model.Kind.ToString());
      }
      writer.WriteEndElement();
    }
    /// <summary>
    /// Writes a radarChart group with the same layout as WriteScatterChart. The style comes from
    /// WriteRadarStyle, and series come from Items4 through WriteRadarSeries. Labels come from
    /// Insets4, and axis ids are read through the ChartGroupBase cast.
    /// </summary>
    public static void WriteRadarChart(XmlWriter writer, string prefix, string localName, string namespaceUri, LineSeriesElement model)
    {
      DrawingXmlWriter2.WriteStartElementWithNamespace(writer, prefix, localName, namespaceUri);
      if (model.Items != null)
      {
        DrawingXmlWriter2.WriteRadarStyle(writer, "c", "radarStyle", DrawingXmlWriter2.ChartNamespace, model.Items);
      }
      if (model.Text != null)
      {
        DrawingXmlWriter2.WriteBoolValue(writer, "c", "varyColors", DrawingXmlWriter2.ChartNamespace, model.Text);
      }
      for (int i = 0; i < model.Items4.Count; i++)
      {
        if (model.Items4[i] != null)
        {
          DrawingXmlWriter2.WriteRadarSeries(writer, "c", "ser", DrawingXmlWriter2.ChartNamespace, model.Items4[i]);
        }
      }
      if (model.Insets4 != null)
      {
        DrawingXmlWriter2.WriteDataLabels(writer, "c", "dLbls", DrawingXmlWriter2.ChartNamespace, model.Insets4);
      }
      for (int j = 0; j < ((ChartGroupBase)model).Items.Count; j++)
      {
        if (((ChartGroupBase)model).Items[j] != null)
        {
          DrawingXmlWriter2.WriteDoubleValue(writer, "c", "axId", DrawingXmlWriter2.ChartNamespace, ((ChartGroupBase)model).Items[j]);
        }
      }
      if (model.Insets != null)
      {
        DrawingXmlWriter2.WriteExtensionList(writer, "c", "extLst", DrawingXmlWriter2.ChartNamespace, model.Insets);
      }
      writer.WriteEndElement();
    }
    /// <summary>
    /// The val written here comes from the Direction member. WriteBarChart and WriteBar3DChart use
    /// this method for the grouping element.
    /// </summary>
    public static void WriteBarGrouping(XmlWriter writer, string prefix, string localName, string namespaceUri, DirectionValue model)
    {
      DrawingXmlWriter2.WriteStartElementWithNamespace(writer, prefix, localName, namespaceUri);
      writer.WriteAttributeString("val", model.Direction.ToString());
      writer.WriteEndElement();
    }
    /// <summary>
    /// The val written here comes from the Sizing member. It serves the barDir element of bar
    /// groups and the shape element of bar series and 3-D bar groups.
    /// </summary>
    public static void WriteBarDirection(XmlWriter writer, string prefix, string localName, string namespaceUri, SizingValue model)
    {
      DrawingXmlWriter2.WriteStartElementWithNamespace(writer, prefix, localName, namespaceUri);
      writer.WriteAttributeString("val", model.Sizing.ToString());
      writer.WriteEndElement();
    }
    /// <summary>
    /// Writes a barChart group. barDir comes from Sizing, grouping from Direction, then varyColors,
    /// the Items5 series through WriteBarSeries, labels, gapWidth from Caption and overlap from
    /// model.Items. After these come one serLines element per non-null entry in model.Insets, then
    /// axis ids and extLst through the ChartGroupBase cast. Both Items and Insets name two members,
    /// and the cast picks the list or value needed.
    /// </summary>
    public static void WriteBarChart(XmlWriter writer, string prefix, string localName, string namespaceUri, PlotAreaElement model)
    {
      DrawingXmlWriter2.WriteStartElementWithNamespace(writer, prefix, localName, namespaceUri);
      if (model.Sizing != null)
      {
        DrawingXmlWriter2.WriteBarDirection(writer, "c", "barDir", DrawingXmlWriter2.ChartNamespace, model.Sizing);
      }
      if (model.Direction != null)
      {
        DrawingXmlWriter2.WriteBarGrouping(writer, "c", "grouping", DrawingXmlWriter2.ChartNamespace, model.Direction);
      }
      if (model.Text != null)
      {
        DrawingXmlWriter2.WriteBoolValue(writer, "c", "varyColors", DrawingXmlWriter2.ChartNamespace, model.Text);
      }
      for (int i = 0; i < model.Items5.Count; i++)
      {
        if (model.Items5[i] != null)
        {
          DrawingXmlWriter2.WriteBarSeries(writer, "c", "ser", DrawingXmlWriter2.ChartNamespace, model.Items5[i]);
        }
      }
      if (model.Insets5 != null)
      {
        DrawingXmlWriter2.WriteDataLabels(writer, "c", "dLbls", DrawingXmlWriter2.ChartNamespace, model.Insets5);
      }
      if (model.Caption != null)
      {
        DrawingXmlWriter2.WriteGapWidth(writer, "c", "gapWidth", DrawingXmlWriter2.ChartNamespace, model.Caption);
      }
      if (model.Items != null)
      {
        DrawingXmlWriter2.WriteOverlap(writer, "c", "overlap", DrawingXmlWriter2.ChartNamespace, model.Items);
      }
      // Here model.Insets is a list of line formats, each written as serLines. The extension list
      // later comes from the ChartGroupBase-cast Insets instead.
      for (int j = 0; j < model.Insets.Count; j++)
      {
        if (model.Insets[j] != null)
        {
          DrawingXmlWriter2.WriteChartLines(writer, "c", "serLines", DrawingXmlWriter2.ChartNamespace, model.Insets[j]);
        }
      }
      for (int k = 0; k < ((ChartGroupBase)model).Items.Count; k++)
      {
        if (((ChartGroupBase)model).Items[k] != null)
        {
          DrawingXmlWriter2.WriteDoubleValue(writer, "c", "axId", DrawingXmlWriter2.ChartNamespace, ((ChartGroupBase)model).Items[k]);
        }
      }
      if (((ChartGroupBase)model).Insets != null)
      {
        DrawingXmlWriter2.WriteExtensionList(writer, "c", "extLst", DrawingXmlWriter2.ChartNamespace, ((ChartGroupBase)model).Insets);
      }
      writer.WriteEndElement();
    }
    /// <summary>
    /// Writes a bar3DChart group. It matches WriteBarChart up to gapWidth. It then writes gapDepth
    /// from model.Items through WriteGapWidth and shape from model.Insets through
    /// WriteBarDirection, in place of overlap and series lines. Axis ids and extensions are read
    /// through the ChartGroupBase cast.
    /// </summary>
    public static void WriteBar3DChart(XmlWriter writer, string prefix, string localName, string namespaceUri, ValueAxisElement model)
    {
      DrawingXmlWriter2.WriteStartElementWithNamespace(writer, prefix, localName, namespaceUri);
      if (model.Sizing != null)
      {
        DrawingXmlWriter2.WriteBarDirection(writer, "c", "barDir", DrawingXmlWriter2.ChartNamespace, model.Sizing);
      }
      if (model.Direction != null)
      {
        DrawingXmlWriter2.WriteBarGrouping(writer, "c", "grouping", DrawingXmlWriter2.ChartNamespace, model.Direction);
      }
      if (model.Text != null)
      {
        DrawingXmlWriter2.WriteBoolValue(writer, "c", "varyColors", DrawingXmlWriter2.ChartNamespace, model.Text);
      }
      for (int i = 0; i < model.Items5.Count; i++)
      {
        if (model.Items5[i] != null)
        {
          DrawingXmlWriter2.WriteBarSeries(writer, "c", "ser", DrawingXmlWriter2.ChartNamespace, model.Items5[i]);
        }
      }
      if (model.Insets5 != null)
      {
        DrawingXmlWriter2.WriteDataLabels(writer, "c", "dLbls", DrawingXmlWriter2.ChartNamespace, model.Insets5);
      }
      if (model.Caption != null)
      {
        DrawingXmlWriter2.WriteGapWidth(writer, "c", "gapWidth", DrawingXmlWriter2.ChartNamespace, model.Caption);
      }
      if (model.Items != null)
      {
        DrawingXmlWriter2.WriteGapWidth(writer, "c", "gapDepth", DrawingXmlWriter2.ChartNamespace, model.Items);
      }
      if (model.Insets != null)
      {
        DrawingXmlWriter2.WriteBarDirection(writer, "c", "shape", DrawingXmlWriter2.ChartNamespace, model.Insets);
      }
      for (int j = 0; j < ((ChartGroupBase)model).Items.Count; j++)
      {
        if (((ChartGroupBase)model).Items[j] != null)
        {
          DrawingXmlWriter2.WriteDoubleValue(writer, "c", "axId", DrawingXmlWriter2.ChartNamespace, ((ChartGroupBase)model).Items[j]);
        }
      }
      if (((ChartGroupBase)model).Insets != null)
      {
        DrawingXmlWriter2.WriteExtensionList(writer, "c", "extLst", DrawingXmlWriter2.ChartNamespace, ((ChartGroupBase)model).Insets);
      }
      writer.WriteEndElement();
    }
    /// <summary>
    /// Writes an areaChart group. The grouping and varyColors headers come first, then each
    /// non-null Items6 series through WriteAreaSeries, group labels, drop lines, axis ids and
    /// extensions. Unlike the other group writers, the axis-id list and extension list are read
    /// from model's own Items and Insets without a cast.
    /// </summary>
    public static void WriteAreaChart(XmlWriter writer, string prefix, string localName, string namespaceUri, ShapeGroupWide model)
    {
      DrawingXmlWriter2.WriteStartElementWithNamespace(writer, prefix, localName, namespaceUri);
      if (model.Mode != null)
      {
        DrawingXmlWriter2.WriteGrouping(writer, "c", "grouping", DrawingXmlWriter2.ChartNamespace, model.Mode);
      }
      if (model.Text != null)
      {
        DrawingXmlWriter2.WriteBoolValue(writer, "c", "varyColors", DrawingXmlWriter2.ChartNamespace, model.Text);
      }
      for (int i = 0; i < model.Items6.Count; i++)
      {
        if (model.Items6[i] != null)
        {
          DrawingXmlWriter2.WriteAreaSeries(writer, "c", "ser", DrawingXmlWriter2.ChartNamespace, model.Items6[i]);
        }
      }
      if (model.Insets6 != null)
      {
        DrawingXmlWriter2.WriteDataLabels(writer, "c", "dLbls", DrawingXmlWriter2.ChartNamespace, model.Insets6);
      }
      if (model.Options != null)
      {
        DrawingXmlWriter2.WriteChartLines(writer, "c", "dropLines", DrawingXmlWriter2.ChartNamespace, model.Options);
      }
      // Axis ids come from model.Items directly. The list must be non-null, and null entries are
      // skipped.
      for (int j = 0; j < model.Items.Count; j++)
      {
        if (model.Items[j] != null)
        {
          DrawingXmlWriter2.WriteDoubleValue(writer, "c", "axId", DrawingXmlWriter2.ChartNamespace, model.Items[j]);
        }
      }
      if (model.Insets != null)
      {
        DrawingXmlWriter2.WriteExtensionList(writer, "c", "extLst", DrawingXmlWriter2.ChartNamespace, model.Insets);
      }
      writer.WriteEndElement();
    }
    /// <summary>
    /// Writes an area3DChart group. It matches WriteAreaChart and adds gapDepth from model.Items
    /// after the drop lines. For that reason the axis-id list here must be reached through the
    /// ChartGroupBase cast.
    /// </summary>
    public static void WriteArea3DChart(XmlWriter writer, string prefix, string localName, string namespaceUri, ShapeGroupCaption model)
    {
      DrawingXmlWriter2.WriteStartElementWithNamespace(writer, prefix, localName, namespaceUri);
      if (model.Mode != null)
      {
        DrawingXmlWriter2.WriteGrouping(writer, "c", "grouping", DrawingXmlWriter2.ChartNamespace, model.Mode);
      }
      if (model.Text != null)
      {
        DrawingXmlWriter2.WriteBoolValue(writer, "c", "varyColors", DrawingXmlWriter2.ChartNamespace, model.Text);
      }
      for (int i = 0; i < model.Items6.Count; i++)
      {
        if (model.Items6[i] != null)
        {
          DrawingXmlWriter2.WriteAreaSeries(writer, "c", "ser", DrawingXmlWriter2.ChartNamespace, model.Items6[i]);
        }
      }
      if (model.Insets6 != null)
      {
        DrawingXmlWriter2.WriteDataLabels(writer, "c", "dLbls", DrawingXmlWriter2.ChartNamespace, model.Insets6);
      }
      if (model.Options != null)
      {
        DrawingXmlWriter2.WriteChartLines(writer, "c", "dropLines", DrawingXmlWriter2.ChartNamespace, model.Options);
      }
      if (model.Items != null)
      {
        DrawingXmlWriter2.WriteGapWidth(writer, "c", "gapDepth", DrawingXmlWriter2.ChartNamespace, model.Items);
      }
      for (int j = 0; j < ((ChartGroupBase)model).Items.Count; j++)
      {
        if (((ChartGroupBase)model).Items[j] != null)
        {
          DrawingXmlWriter2.WriteDoubleValue(writer, "c", "axId", DrawingXmlWriter2.ChartNamespace, ((ChartGroupBase)model).Items[j]);
        }
      }
      if (model.Insets != null)
      {
        DrawingXmlWriter2.WriteExtensionList(writer, "c", "extLst", DrawingXmlWriter2.ChartNamespace, model.Insets);
      }
      writer.WriteEndElement();
    }
    /// <summary>
    /// Writes a pieChart group: varyColors, each non-null Items7 series through WritePieSeries,
    /// group labels, firstSliceAng and extensions. No axis ids are written, since pie groups are
    /// not tied to axes here.
    /// </summary>
    public static void WritePieChart(XmlWriter writer, string prefix, string localName, string namespaceUri, SeriesLineElement model)
    {
      DrawingXmlWriter2.WriteStartElementWithNamespace(writer, prefix, localName, namespaceUri);
      if (model.Items != null)
      {
        DrawingXmlWriter2.WriteBoolValue(writer, "c", "varyColors", DrawingXmlWriter2.ChartNamespace, model.Items);
      }
      for (int i = 0; i < model.Items7.Count; i++)
      {
        if (model.Items7[i] != null)
        {
          DrawingXmlWriter2.WritePieSeries(writer, "c", "ser", DrawingXmlWriter2.ChartNamespace, model.Items7[i]);
        }
      }
      if (model.Insets7 != null)
      {
        DrawingXmlWriter2.WriteDataLabels(writer, "c", "dLbls", DrawingXmlWriter2.ChartNamespace, model.Insets7);
      }
      // firstSliceAng is written through WriteGrouping, so its val is the ToString text of the
      // Legend value's Mode member.
      if (model.Legend != null)
      {
        DrawingXmlWriter2.WriteGrouping(writer, "c", "firstSliceAng", DrawingXmlWriter2.ChartNamespace, model.Legend);
      }
      if (model.Insets != null)
      {
        DrawingXmlWriter2.WriteExtensionList(writer, "c", "extLst", DrawingXmlWriter2.ChartNamespace, model.Insets);
      }
      writer.WriteEndElement();
    }
    /// <summary>
    /// Writes a doughnutChart group with the same series, label and extension handling as
    /// WritePieChart, using WritePieSeries for each series. It writes no firstSliceAng and no axis
    /// ids.
    /// </summary>
    public static void WriteDoughnutChart(XmlWriter writer, string prefix, string localName, string namespaceUri, SeriesBarElement model)
    {
      DrawingXmlWriter2.WriteStartElementWithNamespace(writer, prefix, localName, namespaceUri);
      if (model.Items != null)
      {
        DrawingXmlWriter2.WriteBoolValue(writer, "c", "varyColors", DrawingXmlWriter2.ChartNamespace, model.Items);
      }
      for (int i = 0; i < model.Items7.Count; i++)
      {
        if (model.Items7[i] != null)
        {
          DrawingXmlWriter2.WritePieSeries(writer, "c", "ser", DrawingXmlWriter2.ChartNamespace, model.Items7[i]);
        }
      }
      if (model.Insets7 != null)
      {
        DrawingXmlWriter2.WriteDataLabels(writer, "c", "dLbls", DrawingXmlWriter2.ChartNamespace, model.Insets7);
      }
      if (model.Insets != null)
      {
        DrawingXmlWriter2.WriteExtensionList(writer, "c", "extLst", DrawingXmlWriter2.ChartNamespace, model.Insets);
      }
      writer.WriteEndElement();
    }
  }
}

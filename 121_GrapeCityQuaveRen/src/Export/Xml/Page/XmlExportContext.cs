/*
 * Writes report items to an XmlWriter by looking up a renderer for each item's interface in a
 * table built with the context, then passing the item and this context to it. RenderChildren asks
 * each child's renderer for a hint through GetChildReportItems and splits the children into an
 * attribute-only list and an element list. It sorts each list with the same comparer, renders the
 * attribute list with RenderType at NoOutput, then renders the element list with it at Output.
 * Renderers get this context, which exposes Writer, RenderType, the settings, the token and
 * ToXmlString. Cancel is checked before each child is classified or rendered.
 */
using System.Globalization;
using System.Threading;
using System.Xml;
using System;
using System.Collections.Generic;
using GrapeCity.QuaveRen.Export.Text.Page;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Matrix;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Table;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix;
using GrapeCity.QuaveRen.Layout;
using GrapeCity.QuaveRen.PageReportModel;
using DataElementOutput = GrapeCity.QuaveRen.Extensibility.Rendering.Components.DataElementOutput;

namespace GrapeCity.QuaveRen.Export.Xml.Page {
    internal sealed class XmlExportContext {
        /// <summary>
        /// Checked before each child in GetChildReportItems and RenderChildren, so a cancelled
        /// token stops the export between items with OperationCanceledException.
        /// </summary>
        public readonly CancellationToken Cancel;
        /// <summary>
        /// Maps an interface Type to the renderer instance for it and is filled once in the
        /// constructor. Lookups cast with as, so a stored value of another type reads as null.
        /// </summary>
        readonly System.Collections.Hashtable _rendererTable;
        /// <summary>
        /// Returned instead of a real renderer for items that are not visible on the Export target
        /// device.
        /// </summary>
        NullXmlRenderer _nullRenderer;
        readonly XmlWriter _writer;
        readonly XmlExportSettings _xmlExportSettings;

        /// <summary>
        /// Both writer and settings are required and throw ArgumentNullException when null; the
        /// token is a struct and may be default.
        /// </summary>
        internal XmlExportContext(XmlWriter writer, XmlExportSettings xmlExportSettings, CancellationToken cancel) {
            if (writer == null)
                throw new ArgumentNullException(nameof(writer));
            if (xmlExportSettings == null)
                throw new ArgumentNullException(nameof(xmlExportSettings));
            _writer = writer;
            _xmlExportSettings = xmlExportSettings;
            _rendererTable = new System.Collections.Hashtable();
            Cancel = cancel;
            // Each context builds its own renderer instances, so a context made by ForHint does
            // not share renderers with this one.
            InitializeintrinsicRenderers();
            // Starts as Output; RenderChildren switches it to NoOutput for the attribute items and
            // back to Output for the element items, and leaves it at Output.
            RenderType = DataElementOutput.Output;
        }

        /// <summary>
        /// Registration order does not matter here, because the precedence between types is decided
        /// by the order of the is-checks in GetReportItemIntrinsicRenderer.
        /// </summary>
        void InitializeintrinsicRenderers() {
            _rendererTable[typeof(ITextBox)] = new TextBoxRenderer();
            _rendererTable[typeof(ICheckBox)] = new CheckBoxRenderer();
            _rendererTable[typeof(ITable)] = new TableXmlRenderer();
            _rendererTable[typeof(IRectangle)] = new RectangleXmlRenderer();
            _rendererTable[typeof(IList)] = new ListXmlRenderer();
            _rendererTable[typeof(IMatrix)] = new MatrixXmlRenderer();
            _rendererTable[typeof(ITablix)] = new TablixRenderer();
            _rendererTable[typeof(GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.IChart)] = new ChartXmlRenderer();
            _rendererTable[typeof(GrapeCity.QuaveRen.Extensibility.Rendering.Components.DV.IChart)] = new DVChartXmlRenderer();
            _rendererTable[typeof(IMap)] = new MapXmlRenderer();
            _rendererTable[typeof(ISubreport)] = new SubreportXmlRenderer();
            _rendererTable[typeof(IBandedList)] = new BandedListRenderer();
            _rendererTable[typeof(ICustomReportItem)] = new CustomReportItemRenderer();
            _rendererTable[typeof(IReportItemContainer)] = new ReportItemContainerRenderer();
            _rendererTable[typeof(IFixedPage)] = new FixedPageRenderer();
            _nullRenderer = new NullXmlRenderer();
        }

        public DataElementOutput RenderType { get; private set; }

        /// <summary>
        /// A context on a scratch writer, where items may still be written as attributes (the renderers' hints).
        /// </summary>
        internal XmlExportContext ForHint(XmlWriter scratch) {
            // The object initializer runs after the constructor has set RenderType to Output, so
            // the scratch context starts at NoOutput; a RenderChildren call on it still leaves it
            // at Output.
            return new XmlExportContext(scratch, _xmlExportSettings, Cancel) { RenderType = DataElementOutput.NoOutput };
        }

        public XmlWriter Writer => _writer;

        public XmlExportSettings XmlExportSettings => _xmlExportSettings;

        ReportItemXmlRenderer GetReportItemIntrinsicRenderer(IReportItem reportItem) {
            // Visibility is tested before the type checks, so an item hidden for Export gets the
            // null renderer whatever its type.
            if (!LayersUtils.IsVisible((Extensibility.Rendering.Components.TargetDeviceKind)reportItem.TargetDevice, Extensibility.Rendering.Components.TargetDeviceKind.Export))
                return _nullRenderer;
            ReportItemXmlRenderer itemRenderer = null;
            // The first matching check wins. An item that implements several of these interfaces
            // gets the renderer of the earliest one, for example ITablix before IList, with
            // IReportItemContainer and IFixedPage checked last.
            if (reportItem is ITextBox)
                itemRenderer = _rendererTable[typeof(ITextBox)] as ReportItemXmlRenderer;
            else if (reportItem is ICheckBox)
                itemRenderer = _rendererTable[typeof(ICheckBox)] as ReportItemXmlRenderer;
            else if (reportItem is ITable)
                itemRenderer = _rendererTable[typeof(ITable)] as ReportItemXmlRenderer;
            else if (reportItem is IRectangle)
                itemRenderer = _rendererTable[typeof(IRectangle)] as ReportItemXmlRenderer;
            else if (reportItem is ITablix)
                itemRenderer = _rendererTable[typeof(ITablix)] as ReportItemXmlRenderer;
            else if (reportItem is IList)
                itemRenderer = _rendererTable[typeof(IList)] as ReportItemXmlRenderer;
            else if (reportItem is IMatrix)
                itemRenderer = _rendererTable[typeof(IMatrix)] as ReportItemXmlRenderer;
            else if (reportItem is GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.IChart)
                itemRenderer = _rendererTable[typeof(GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.IChart)] as ReportItemXmlRenderer;
            else if (reportItem is GrapeCity.QuaveRen.Extensibility.Rendering.Components.DV.IChart)
                itemRenderer = _rendererTable[typeof(GrapeCity.QuaveRen.Extensibility.Rendering.Components.DV.IChart)] as ReportItemXmlRenderer;
            else if (reportItem is ISubreport)
                itemRenderer = _rendererTable[typeof(ISubreport)] as ReportItemXmlRenderer;
            else if (reportItem is IBandedList)
                itemRenderer = _rendererTable[typeof(IBandedList)] as ReportItemXmlRenderer;
            else if (reportItem is IMap)
                itemRenderer = _rendererTable[typeof(IMap)] as ReportItemXmlRenderer;
            else if (reportItem is ICustomReportItem)
                itemRenderer = _rendererTable[typeof(ICustomReportItem)] as ReportItemXmlRenderer;
            else if (reportItem is IReportItemContainer)
                itemRenderer = _rendererTable[typeof(IReportItemContainer)] as ReportItemXmlRenderer;
            else if (reportItem is IFixedPage)
                itemRenderer = _rendererTable[typeof(IFixedPage)] as ReportItemXmlRenderer;
            // Stays null when no interface matches.
            return itemRenderer;
        }

        /// <summary>
        /// A null result means no renderer is available for the item, and both callers below turn
        /// that into NoContent.
        /// </summary>
        public ReportItemXmlRenderer GetRendererFor(IReportItem reportItem) {
            ReportItemXmlRenderer itemRenderer = GetReportItemIntrinsicRenderer(reportItem);
            if (itemRenderer == null && reportItem != null) {
                if (reportItem is IImage || reportItem is ILine)
                    return null;
            }
            return itemRenderer;
        }

        public DataElementOutputResults RenderReportItem(IReportItem reportItem) {
            ReportItemXmlRenderer renderer = GetRendererFor(reportItem);
            // Nothing is written for an item without a renderer, and it adds no flags to the
            // caller's OR.
            if (renderer == null)
                return DataElementOutputResults.NoContent;
            return renderer.Render(this, reportItem);
        }

        /// <summary>
        /// Does the same lookup as RenderReportItem but asks the renderer which kind of output it
        /// would produce. GetChildReportItems uses this answer to decide whether an item is an
        /// attribute or an element before anything is written.
        /// </summary>
        internal DataElementOutputResults GetRenderResultHint(IReportItem reportItem) {
            ReportItemXmlRenderer renderer = GetRendererFor(reportItem);
            if (renderer == null)
                return DataElementOutputResults.NoContent;
            return renderer.GetRenderResultHint(this, reportItem);
        }

        /// <summary>
        /// Turns a value into XmlConvert's culture-invariant text, so true gives "true" and 1.5
        /// gives "1.5". The primitive checks come before IFormattable and IConvertible because
        /// these types implement both, and the later fallbacks would not use XmlConvert's forms.
        /// </summary>
        internal string ToXmlString(Object value) {
            string dateTimeFormat = _xmlExportSettings.DefaultDateFormat;
            if (value is bool)
                return XmlConvert.ToString((bool)value);
            if (value is byte)
                return XmlConvert.ToString((byte)value);
            if (value is char)
                return XmlConvert.ToString((char)value);
            if (value is DateTime) {
                // With no default format set, Local mode writes the value with the machine's local
                // offset. Otherwise the setting is used as a custom format string.
                if (string.IsNullOrEmpty(dateTimeFormat))
                    return XmlConvert.ToString((DateTime)value, XmlDateTimeSerializationMode.Local);
                else
                    return XmlConvert.ToString((DateTime)value, dateTimeFormat);
            }
            if (value is decimal)
                return XmlConvert.ToString((decimal)value);
            if (value is double)
                return XmlConvert.ToString((double)value);
            if (value is Guid)
                return XmlConvert.ToString((Guid)value);
            if (value is short)
                return XmlConvert.ToString((short)value);
            if (value is int)
                return XmlConvert.ToString((int)value);
            if (value is long)
                return XmlConvert.ToString((long)value);
            if (value is sbyte)
                return XmlConvert.ToString((sbyte)value);
            if (value is float)
                return XmlConvert.ToString((float)value);
            if (value is TimeSpan)
                return XmlConvert.ToString((TimeSpan)value);
            if (value is ushort)
                return XmlConvert.ToString((ushort)value);
            if (value is uint)
                return XmlConvert.ToString((uint)value);
            if (value is ulong)
                return XmlConvert.ToString((ulong)value);
            // Other formattable values use a null format with the invariant culture, so the same
            // input gives the same text on any machine.
            if (value is IFormattable)
                return ((IFormattable)value).ToString(null, CultureInfo.InvariantCulture);
            if (value is IConvertible)
                return ((IConvertible)value).ToString(CultureInfo.InvariantCulture);
            // Byte arrays produce no text, the same as a null value.
            if (value is byte[])
                return null;
            if (value != null)
                return Convert.ToString(value, CultureInfo.InvariantCulture);
            return null;
        }

        /// <summary>
        /// Attribute items are rendered first because XmlWriter only accepts attributes while the
        /// start tag is still open. After any child element is written, attributes can no longer be
        /// added. The result is the OR of every child's flags. A report's sections ask for the
        /// attribute or the element items alone.
        /// </summary>
        internal DataElementOutputResults RenderChildren(IEnumerable<IReportItem> children, bool attributes = true, bool elements = true) {
            // Children are first split by their hint and then written, so all attribute-only items
            // come out before any element item, whatever their order in the input.
            var listReportItemsRenderingAsXmlAttribute = new List<IReportItem>();
            var listReportItemsRenderingAsXmlElement = new List<IReportItem>();
            DataElementOutputResults results = DataElementOutputResults.NoContent;
            GetChildReportItems(children, listReportItemsRenderingAsXmlAttribute, listReportItemsRenderingAsXmlElement);
            var comparer = new TopDownLeftRightComparer();

            // Each list is sorted on its own, so the comparer only orders items within the
            // attribute group or within the element group.
            listReportItemsRenderingAsXmlAttribute.Sort(comparer);
            // NoOutput while the attribute-only items are written, then Output for the element
            // items.
            RenderType = DataElementOutput.NoOutput;
            // Passing false swaps in an empty list, so the classification still runs but no
            // attribute item is written.
            foreach (IReportItem reportItem in attributes ? listReportItemsRenderingAsXmlAttribute : new List<IReportItem>()) {
                Cancel.ThrowIfCancellationRequested();
                // The flags are ORed, so a child that wrote an attribute and another that wrote an
                // element give a result with both flags.
                results |= RenderReportItem(reportItem);
            }

            listReportItemsRenderingAsXmlElement.Sort(comparer);
            // Set even when elements is false, so the context always ends this call at Output.
            RenderType = DataElementOutput.Output;
            foreach (IReportItem reportItem in elements ? listReportItemsRenderingAsXmlElement : new List<IReportItem>()) {
                Cancel.ThrowIfCancellationRequested();
                results |= RenderReportItem(reportItem);
            }
            // Stays NoContent when there are no children or none of them produced output.
            return results;
        }

        /// <summary>
        /// An item whose hint has XmlAttribute without XmlElement goes to the attribute list. Any
        /// hint with XmlElement goes to the element list, even if it also has XmlAttribute.
        /// NoContent and hints with neither flag drop the item, so it is never rendered.
        /// </summary>
        internal void GetChildReportItems(IEnumerable<IReportItem> children, List<IReportItem> reportItemsRenderingAsXmlAttribute, List<IReportItem> reportItemsRenderingAsXmlElement) {
            foreach (IReportItem reportItem in children) {
                Cancel.ThrowIfCancellationRequested();
                // The hint is asked on this context, so the renderer sees this context's current
                // RenderType while it answers.
                DataElementOutputResults result = GetRenderResultHint(reportItem);
                if (result != DataElementOutputResults.NoContent) {
                    if ((result & DataElementOutputResults.XmlAttribute) != 0 && (result & DataElementOutputResults.XmlElement) == 0)
                        reportItemsRenderingAsXmlAttribute.Add(reportItem);
                    else if ((result & DataElementOutputResults.XmlElement) != 0)
                        reportItemsRenderingAsXmlElement.Add(reportItem);
                }
            }
        }
    }
}

/*
 * Writes report items into an XML data document. XmlRenderContext holds the writer, the export
 * settings and one renderer per report-item interface, and it picks a renderer for each item by
 * testing the item's type. RenderItems first asks every item for a render hint and splits the
 * items into attribute and element lists. It sorts each list by position, then renders the
 * attribute list with RenderType set to ContentsOnly and the element list with RenderType set to
 * Output. TextBoxRenderer reads that shared RenderType to choose between an XML attribute and an
 * element, and it gets its text from ToXmlString, which formats values in an invariant,
 * XML-friendly form.
 */
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Export.Xml.Page;

namespace GrapeCity.QuaveRen.Core.Export.Text.Page.Data
{
    /// <summary>
    /// IfNotNull calls the getter only when the value differs from default(TI), so for value types
    /// the default value counts as missing too: 0.IfNotNull(x =&gt; x + 1) returns default(TR),
    /// which is 0, not 1.
    /// </summary>
    internal static class NullSafeExtensions
    {
        
        public static TR IfNotNull<TI, TR>(this TI i, System.Func<TI, TR> getter)
        {
            if (!System.Object.Equals(i, default(TI)))
            {
                return getter(i);
            }

            return default(TR);
        }
        
        /// <summary>
        /// Same test as the two-argument overload, but a missing value returns the given fallback
        /// instead of default(TR).
        /// </summary>
        public static TR IfNotNull<TI, TR>(this TI i, System.Func<TI, TR> getter, TR fallbackValue)
        {
            if (!System.Object.Equals(i, default(TI)))
            {
                return getter(i);
            }

            return fallbackValue;
        }
    }

    /// <summary>
    /// This is the serializer that writes the output for a TextBox into the xml document.
    /// </summary>
    internal sealed class TextBoxRenderer : DataElementRendererBase
    {
        /// <summary>
        /// A null or empty value is skipped unless WriteEmptyAttributes is set. A text box becomes
        /// an attribute only when its style is AttributeNormal and the context is not in the Output
        /// pass, which is the ContentsOnly pass of RenderItems or the initial Auto state. Every
        /// other case writes a child element named after DataElementName.
        /// </summary>
        protected override DataElementOutputResults WriteDataElement(XmlRenderContext context, ITextItem textBox, string value, DataElementStyle elementStyle)
        {
            if ((string.IsNullOrEmpty(value)) && 
                (!context.XmlExportSettings.WriteEmptyAttributes))
            {
                return DataElementOutputResults.NoContent;
            }

            // XmlWriter accepts attributes only before any child content of the open element, so
            // attributes are written only in the pass that RenderItems runs before the element
            // pass.
            if (elementStyle == DataElementStyle.AttributeNormal && 
                context.RenderType != DataElementOutput.Output)
            {
                context.Writer.WriteAttributeString(textBox.DataElementName, value);
                // The XmlAttribute flag in the result is what PartitionItems checks to place an
                // item in the attribute list.
                return DataElementOutputResults.XmlAttribute | DataElementOutputResults.DynamicContent;
            }

            context.Writer.WriteElementString(textBox.DataElementName, value);
            return DataElementOutputResults.Default;
        }
    }

    /// <summary>
    /// Shared path for text-like items. Render casts the item to ITextItem, so any other item type
    /// throws InvalidCastException. It drops Auto-mode items unless constant values are to be
    /// output, converts the value with ToXmlString, and passes the string and the element style to
    /// the subclass.
    /// </summary>
    internal abstract class DataElementRendererBase : ReportItemRenderer
    {
        
        protected abstract DataElementOutputResults WriteDataElement(XmlRenderContext context, ITextItem textBox, string value, DataElementStyle elementStyle);

        /// <summary>
        /// Performs the rendering of the report item.
        /// </summary>
        /// <param name="context">
        /// The context object that contains the target XML writer and the render method.
        /// </param>
        /// <param name="reportItem">
        /// The report item to render.
        /// </param>
        public override DataElementOutputResults Render(XmlRenderContext context, IReportItem reportItem)
        {
            var textBox = (ITextItem) reportItem;

            var outputMode = textBox.DataElementOutput;
            var outputTextboxConstantValues = context.XmlExportSettings.OutputTextboxConstantValues;

            // Only the Auto mode depends on OutputTextboxConstantValues; items in any other mode
            // always reach WriteDataElement.
            if (outputMode == DataElementOutput.Auto &&
                !outputTextboxConstantValues)
            {
                return DataElementOutputResults.NoContent;
            }

            var textBoxStyle = textBox.DataElementStyle;
            // ToXmlString returns null for a null value or a byte array, and WriteDataElement then
            // treats it as empty.
            var value = context.ToXmlString(textBox.Value);

            return WriteDataElement(context, textBox, value, textBoxStyle);
        }
    }

    /// <summary>
    /// Represents a <see cref="System.Collections.Generic.IComparer" /> implementation to sort report items.
    /// </summary>
    internal sealed class ReportItemPositionComparer : System.Collections.Generic.IComparer<IReportItem>
    {
        
        /// <summary>
        /// Single shared instance; the comparer holds no state.
        /// </summary>
        public static readonly ReportItemPositionComparer Default = new ReportItemPositionComparer();

        /// <summary>
        /// Implements an override of IComparer interface.
        /// </summary>
        /// <param name="x">The first object to be compared.</param>
        /// <param name="y">The second object to be compared.</param>
        int System.Collections.Generic.IComparer<IReportItem>.Compare(IReportItem x, IReportItem y)
        {
            // Orders items top to bottom, then left to right within the same Top. An item at Top
            // 1in, Left 3in sorts before one at Top 2in, Left 0in.
            var compareResult = x.Top.CompareTo(y.Top);

            if (compareResult != 0)
                return compareResult;

            compareResult = x.Left.CompareTo(y.Left);

            return compareResult;
        }
    }

    internal sealed class XmlNameHelper
    {
        /// <summary>
        /// Replaces every colon with an underscore, so "ns:name" becomes "ns_name". A null or empty
        /// input is returned as is.
        /// </summary>
        public static string XmlEncode(string str)
        {
            if (string.IsNullOrEmpty(str)) return str;

            return str.Replace(':', '_');
        }
    }

    /// <summary>
    /// Represents a context for drawing a Document.
    /// </summary>
    internal sealed class XmlRenderContext
    {
        /// <summary>
        /// The cancellation token for the long running operations.
        /// </summary>
        public readonly System.Threading.CancellationToken Cancel;

        /// <summary>
        /// Maps an interface Type to the renderer used for it; it is filled once by
        /// InitializeRenderers and only read afterwards.
        /// </summary>
        private readonly System.Collections.Hashtable renderers;
        /// <summary>
        /// Returned for items that are not visible on the Renderer target device, whatever their
        /// type.
        /// </summary>
        private EmptyRenderer emptyRenderer;
        private readonly System.Xml.XmlWriter writer;
        private readonly GrapeCity.QuaveRen.Export.Text.Page.XmlExportSettings xmlExportSettings;
        /// <summary>
        /// Current pass mode read by renderers. It starts as Auto and keeps the value set by the
        /// last pass of RenderItems.
        /// </summary>
        private DataElementOutput renderType;

        /// <summary>
        /// Creates an instance of <see cref="XmlRenderContext" />.
        /// </summary>
        internal XmlRenderContext(System.Xml.XmlWriter writer, GrapeCity.QuaveRen.Export.Text.Page.XmlExportSettings xmlExportSettings, System.Threading.CancellationToken cancel)
        {
            // Both writer and settings are dereferenced later without checks, so nulls are
            // rejected here.
            if (writer == null)
                throw new System.ArgumentNullException("writer");
            if (xmlExportSettings == null)
                throw new System.ArgumentNullException("xmlExportSettings");

            this.writer = writer;

            this.xmlExportSettings = xmlExportSettings;

            renderers = new System.Collections.Hashtable();

            Cancel = cancel;

            // Must run before any lookup, because FindRenderer reads the table with no fallback
            // for missing keys.
            InitializeRenderers();

            RenderType = DataElementOutput.Auto;
        }
        /// <summary>
        /// Fills the hashtable of the element serializer instances.
        /// </summary>
        private void InitializeRenderers()
        {
            // One renderer instance per interface, shared by every item of that kind rendered
            // through this context.
            renderers[typeof(ITextBox)] = new TextBoxRenderer();
            renderers[typeof(ICheckBox)] = new CheckBoxXmlRenderer();
            renderers[typeof(GrapeCity.QuaveRen.Extensibility.Rendering.Components.Table.ITable)] = new TableRenderer();
            renderers[typeof(IRectangle)] = new RectangleRenderer();
            renderers[typeof(IList)] = new ListRenderer();
            renderers[typeof(GrapeCity.QuaveRen.Extensibility.Rendering.Components.Matrix.IMatrix)] = new MatrixRenderer();
            renderers[typeof(GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix.ITablix)] = new TablixXmlRenderer();
            renderers[typeof(GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.IChart)] = new ChartXmlRenderer();
            renderers[typeof(GrapeCity.QuaveRen.Extensibility.Rendering.Components.DV.IChart)] = new DvChartXmlRenderer();
            renderers[typeof(GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map.IMap)] = new MapRenderer();
            renderers[typeof(ISubreport)] = new SubreportRenderer();
            renderers[typeof(IBandedList)] = new BandedListXmlRenderer();
            renderers[typeof(ICustomReportItem)] = new CustomReportItemXmlRenderer();
            renderers[typeof(GrapeCity.QuaveRen.Rendering.RenderingTree.Components.Interfaces.IPartItem)] = new PartItemRenderer();
            renderers[typeof(IReportItemContainer)] = new ContainerRenderer();
            renderers[typeof(IFixedPage)] = new FixedPageRenderer();

            emptyRenderer = new EmptyRenderer();
        }

        /// <summary>
        /// Gets the output mode applied to the report items being rendered.
        /// </summary>
        public DataElementOutput RenderType
        {
            get
            {
                return renderType;
            }
            private set
            {
                renderType = value;
            }
        }

        /// <summary>
        /// Gets the current report output document for this context.
        /// </summary>
        public System.Xml.XmlWriter Writer
        {
            get
            {
                return writer;
            }
        }

        /// <summary>
        /// Gets the xml export settings.
        /// </summary>
        public GrapeCity.QuaveRen.Export.Text.Page.XmlExportSettings XmlExportSettings
        {
            get
            {
                return xmlExportSettings;
            }
        }

        /// <summary>
        /// Invisible items get the empty renderer. Otherwise the type tests run in this fixed order
        /// and the first match wins, so an item that implements several interfaces, for example
        /// IRectangle and IReportItemContainer, gets the earlier renderer. The test order differs
        /// from the registration order: ITablix is tested before IList. If nothing matches, the
        /// result is null.
        /// </summary>
        private ReportItemRenderer FindRenderer(IReportItem reportItem)
        {
            if (!GrapeCity.QuaveRen.Layout.LayersUtils.IsVisible(reportItem.TargetDevice, GrapeCity.QuaveRen.PageReportModel.TargetDeviceKind.Renderer))
            {
                return emptyRenderer;
            }

            ReportItemRenderer renderer = null;
            if (reportItem is ITextBox)
            {
                renderer = renderers[typeof(ITextBox)] as ReportItemRenderer;
            }
            else if (reportItem is ICheckBox)
            {
                renderer = renderers[typeof(ICheckBox)] as ReportItemRenderer;
            }
            else if (reportItem is GrapeCity.QuaveRen.Extensibility.Rendering.Components.Table.ITable)
            {
                renderer = renderers[typeof(GrapeCity.QuaveRen.Extensibility.Rendering.Components.Table.ITable)] as ReportItemRenderer;
            }
            else if (reportItem is IRectangle)
            {
                renderer = renderers[typeof(IRectangle)] as ReportItemRenderer;
            }
            else if (reportItem is GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix.ITablix)
            {
                renderer = renderers[typeof(GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix.ITablix)] as ReportItemRenderer;
            }
            else if (reportItem is IList)
            {
                renderer = renderers[typeof(IList)] as ReportItemRenderer;
            }
            else if (reportItem is GrapeCity.QuaveRen.Extensibility.Rendering.Components.Matrix.IMatrix)
            {
                renderer = renderers[typeof(GrapeCity.QuaveRen.Extensibility.Rendering.Components.Matrix.IMatrix)] as ReportItemRenderer;
            }
            else if (reportItem is GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.IChart)
            {
                renderer = renderers[typeof(GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.IChart)] as ReportItemRenderer;
            }
            else if (reportItem is GrapeCity.QuaveRen.Extensibility.Rendering.Components.DV.IChart)
            {
                renderer = renderers[typeof(GrapeCity.QuaveRen.Extensibility.Rendering.Components.DV.IChart)] as ReportItemRenderer;
            }
            else if (reportItem is ISubreport)
            {
                renderer = renderers[typeof(ISubreport)] as ReportItemRenderer;
            }
            else if (reportItem is IBandedList)
            {
                renderer = renderers[typeof(IBandedList)] as ReportItemRenderer;
            }
            else if (reportItem is GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map.IMap)
            {
                renderer = renderers[typeof(GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map.IMap)] as ReportItemRenderer;
            }
            else if (reportItem is GrapeCity.QuaveRen.Rendering.RenderingTree.Components.Interfaces.IPartItem)
            {
                renderer = renderers[typeof(GrapeCity.QuaveRen.Rendering.RenderingTree.Components.Interfaces.IPartItem)] as ReportItemRenderer;
            }
            else if (reportItem is ICustomReportItem)
            {
                renderer = renderers[typeof(ICustomReportItem)] as ReportItemRenderer;
            }
            else if (reportItem is IReportItemContainer)
            {
                renderer = renderers[typeof(IReportItemContainer)] as ReportItemRenderer;
            }
            else if (reportItem is IFixedPage)
            {
                renderer = renderers[typeof(IFixedPage)] as ReportItemRenderer;
            }

            return renderer;
        }

        /// <summary>
        /// Gets a renderer for the specific report item.
        /// </summary>
        /// <param name="reportItem">The report item.</param>
        public ReportItemRenderer GetRendererFor(IReportItem reportItem)
        {
            // Images, lines and any other unmatched item all end up with a null renderer here,
            // which callers treat as no content.
            ReportItemRenderer renderer = FindRenderer(reportItem);
            if (renderer != null)
                return renderer;

            switch (reportItem)
            {
                case IImage _:
                case ILine _:
                    return null;
            }

            return renderer;
        }

        /// <summary>
        /// Renders the specific report item.
        /// </summary>
        /// <param name="reportItem">The report item to render.</param>
        public DataElementOutputResults RenderReportItem(IReportItem reportItem)
        {
            // Items without a renderer produce NoContent and write nothing.
            ReportItemRenderer renderer = GetRendererFor(reportItem);
            if (renderer == null)
            {
                return DataElementOutputResults.NoContent;
            }

            return renderer.Render(this, reportItem);
        }

        /// <summary>
        /// Same lookup as RenderReportItem, but it asks the renderer for its expected result
        /// without writing. PartitionItems uses this to sort items into passes before anything is
        /// written.
        /// </summary>
        internal DataElementOutputResults GetRenderHint(IReportItem reportItem)
        {
            ReportItemRenderer renderer = GetRendererFor(reportItem);
            if (renderer == null)
            {
                return DataElementOutputResults.NoContent;
            }

            return renderer.GetRenderResultHint(this, reportItem);
        }

        /// <summary>
        /// The primitive cases come before IFormattable and IConvertible because those types also
        /// implement the interfaces; listed first, they get XmlConvert's schema forms, such as true
        /// -&gt; "true" and 1.5 -&gt; "1.5". A null value matches no type pattern, falls to default
        /// and returns null.
        /// </summary>
        internal string ToXmlString(object value)
        {
            var dateFmt = xmlExportSettings.DefaultDateFormat;
            switch (value)
            {
                case bool _:
                    return System.Xml.XmlConvert.ToString((bool)value);

                case byte _:
                    return System.Xml.XmlConvert.ToString((byte)value);

                case char _:
                    return System.Xml.XmlConvert.ToString((char)value);

                case System.DateTime _:
                    // With no DefaultDateFormat, the date is written in XmlConvert Local mode,
                    // which includes the local time-zone offset.
                    if (string.IsNullOrEmpty(dateFmt))
                        return System.Xml.XmlConvert.ToString((System.DateTime)value, System.Xml.XmlDateTimeSerializationMode.Local);
                    return System.Xml.XmlConvert.ToString((System.DateTime)value, dateFmt);

                case decimal _:
                    return System.Xml.XmlConvert.ToString((decimal)value);

                case double _:
                    return System.Xml.XmlConvert.ToString((double)value);

                case System.Guid _:
                    return System.Xml.XmlConvert.ToString((System.Guid)value);

                case short _:
                    return System.Xml.XmlConvert.ToString((short)value);

                case int _:
                    return System.Xml.XmlConvert.ToString((int)value);

                case long _:
                    return System.Xml.XmlConvert.ToString((long)value);

                case sbyte _:
                    return System.Xml.XmlConvert.ToString((sbyte)value);

                case float _:
                    return System.Xml.XmlConvert.ToString((float)value);

                case System.TimeSpan _:
                    return System.Xml.XmlConvert.ToString((System.TimeSpan)value);

                case ushort _:
                    return System.Xml.XmlConvert.ToString((ushort)value);

                case uint _:
                    return System.Xml.XmlConvert.ToString((uint)value);

                case ulong _:
                    return System.Xml.XmlConvert.ToString((ulong)value);

                // Reached only by formattable types not listed above, such as enums. They are
                // formatted with a null format string and the invariant culture.
                case System.IFormattable _:
                    return ((System.IFormattable)value).ToString(
                        null,
                        System.Globalization.CultureInfo.InvariantCulture);

                case System.IConvertible _:
                    return ((System.IConvertible)value).ToString(System.Globalization.CultureInfo.InvariantCulture);

                // A byte array implements neither IFormattable nor IConvertible, so this case is
                // reachable. The null result makes text boxes treat it as empty.
                case byte[] _:
                    // Do not try to write byte arrays
                    return null;

                default:
                    if (value != null)
                        return System.Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
                    break;
            }

            return null;
        }

        /// <summary>
        /// Renders all output elements, first the attribute type, then the element type.
        /// </summary>
        /// <param name="reportItems">
        /// The collection of report items.
        /// </param>
        internal DataElementOutputResults RenderItems(System.Collections.Generic.IEnumerable<IReportItem> reportItems, bool rendersAttributeType = true, bool rendersElementType = true)
        {
            // All items are partitioned, even when a pass is turned off. Each list is sorted by
            // position, and attributes are written before elements because XmlWriter needs
            // attributes before the current element's children. Cancellation is checked before
            // each item. The results of all rendered items are OR-combined, so the return is
            // NoContent only if every item produced nothing.
            var elementReportItems = new System.Collections.Generic.List<IReportItem>();
            var attributeReportItems = new System.Collections.Generic.List<IReportItem>();

            var result = DataElementOutputResults.NoContent;
            PartitionItems(reportItems, attributeReportItems, elementReportItems);

            var itemsComparer = new ReportItemPositionComparer();

            if (rendersAttributeType)
            {
                attributeReportItems.Sort(itemsComparer);

                // ContentsOnly makes TextBoxRenderer write AttributeNormal text boxes as
                // attributes.
                RenderType = DataElementOutput.ContentsOnly;
                foreach (var item in attributeReportItems)
                {
                    Cancel.ThrowIfCancellationRequested();
                    result |= RenderReportItem(item);
                }
            }

            if (rendersElementType)
            {
                elementReportItems.Sort(itemsComparer);

                // Output makes every text box, whatever its style, write a child element.
                RenderType = DataElementOutput.Output;
                foreach (var item in elementReportItems)
                {
                    Cancel.ThrowIfCancellationRequested();
                    result |= RenderReportItem(item);
                }
            }

            return result;
        }
        
        /// <summary>
        /// Items with a NoContent hint are skipped. A hint with XmlAttribute but without XmlElement
        /// goes to the attribute list, and any hint with XmlElement goes to the element list. A
        /// hint with neither flag is dropped. For example, XmlAttribute|DynamicContent goes to
        /// attributes, while XmlAttribute|XmlElement goes to elements. Input order is kept until
        /// RenderItems sorts the lists.
        /// </summary>
        internal void PartitionItems(System.Collections.Generic.IEnumerable<IReportItem> reportItems, System.Collections.Generic.List<IReportItem> attributeReportItems, System.Collections.Generic.List<IReportItem> elementReportItems)
        {
            foreach (var reportItem in reportItems)
            {
                Cancel.ThrowIfCancellationRequested();
                var itemRenderType = GetRenderHint(reportItem);
                if (itemRenderType == DataElementOutputResults.NoContent)
                    continue;

                if (((itemRenderType & DataElementOutputResults.XmlAttribute) != 0) && ((itemRenderType & DataElementOutputResults.XmlElement) == 0))
                {
                    attributeReportItems.Add(reportItem);
                    continue;
                }

                if ((itemRenderType & DataElementOutputResults.XmlElement) != 0)
                {
                    elementReportItems.Add(reportItem);
                }
            }
        }
    }
}

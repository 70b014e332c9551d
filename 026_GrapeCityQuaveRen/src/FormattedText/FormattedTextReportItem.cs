/*
 * Holds the HTML of a formatted text report item after replacing embedded field placeholders with
 * their evaluated values, and parses it lazily into an HTML document for the layout manager. The
 * layout manager stores its measured block in ContainingBlock. The renderer reads that block back
 * to draw and to fill the actions map that OnClick consults. Placeholders with a missing end
 * marker or an empty value are escaped, so they show as literal text.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Xml;
using System.Xml.Xsl;
using GrapeCity.QuaveRen.Core.Rendering.Charts;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Extensibility;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering;
using GrapeCity.QuaveRen.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.RenderingTree.Components.FormattedText;
using CustomData = GrapeCity.QuaveRen.Extensibility.Rendering.CustomData;

namespace GrapeCity.QuaveRen.FormattedText
{
    [LayoutManager(typeof(FormattedTextLayoutManager))]
    [Guid("6506BA6D-292E-40cc-945E-FDED21347890")]
    [ToolboxItem(true)]
    internal sealed class FormattedTextReportItem : ReportItemRendererBase, IFormattedText, IHasActionsMap
    {
        /// <summary>
        /// A placeholder looks like &lt;% FieldName /%&gt;.
        /// </summary>
        private const string EmbeddedFieldBegin = "<%";
        private const string EmbeddedFieldEnd = "/%>";

        private HtmlDocument _parsedHtml;
        private bool _wasParsed;

        /// <summary>
        /// Each evaluated placeholder value, keyed by trimmed field name. A repeated name keeps the
        /// last value.
        /// </summary>
        private readonly IDictionary<string, object> _fieldsData = new Dictionary<string, object>();
        public Dictionary<string, IAction> Actions { get; } = new Dictionary<string, IAction>();
        public FormattedTextReportItem(IReportItemProgram<ReportItem> program, IDataScopeInternal dataScope) : base(program, dataScope)
        {
            var itemFormatter = new ReportItemPropertyBag(ReportItemDefinition, RenderingContext, dataScope, program);
            var htmlString = Convert.ToString(itemFormatter.GetValue("Html")).Trim();

            // Substituted values are encoded unless EncodeMailMergeFields parses as false. A
            // missing or unparseable setting keeps encoding on.
            var isEncodeEnabled = true;
            {
                var value = itemFormatter.GetValue("EncodeMailMergeFields");
                if (value != null && !bool.TryParse(value.ToString(), out isEncodeEnabled))
                {
                    isEncodeEnabled = true;
                }
            }

            var startInd = htmlString.IndexOf(EmbeddedFieldBegin);
            while (startInd != -1)
            {
                var endInd = htmlString.IndexOf(EmbeddedFieldEnd, startInd);
                // With no end marker after this start, endInd is -1, so the start is escaped to
                // &lt;% and the next search skips it.
                if (startInd > endInd)
                {
                    htmlString = htmlString.Remove(startInd, EmbeddedFieldBegin.Length).Insert(startInd, "&lt;%");
                }
                else
                {
                    var fieldName = htmlString.Substring((startInd + EmbeddedFieldBegin.Length), (endInd - (startInd + EmbeddedFieldBegin.Length)));
                    fieldName = fieldName.Trim();
                    // Example: "Hi <% Name /%>!" with Name = Bob becomes "Hi Bob!".
                    var value = itemFormatter.GetValue(fieldName);
                    _fieldsData[fieldName] = value;
                    var valueStr = Convert.ToString(value);
                    if (string.IsNullOrEmpty(valueStr))
                    {
                        // An empty value escapes the start marker, which leaves the placeholder
                        // visible as text.
                        htmlString = htmlString.Remove(startInd, EmbeddedFieldBegin.Length).Insert(startInd, "&lt;%");
                    }
                    else
                    {
                        if (isEncodeEnabled)
                        {
                            valueStr = HtmlEncoder.HtmlEncode(valueStr);
                        }
                        // Replace swaps every copy of this exact placeholder text, so repeated
                        // placeholders are filled in one pass.
                        htmlString = htmlString.Replace(htmlString.Substring(startInd, (endInd + EmbeddedFieldEnd.Length) - startInd), valueStr);
                    }
                }
                // The search restarts from the beginning and relies on each handled marker having
                // been removed or escaped.
                startInd = htmlString.IndexOf(EmbeddedFieldBegin);
            }
            Html = htmlString;
        }

        internal string Html { get; private set; }

        /// <summary>
        /// Parsed at most once. _wasParsed is set in finally, so a failed parse is not retried and
        /// keeps returning null.
        /// </summary>
        public XmlDocument ParsedHtml
        {
            get
            {
                if (string.IsNullOrEmpty(Html))
                    return null;
                if (!_wasParsed)
                {
                    try
                    {
                        _parsedHtml = HtmlDocumentReader.FromString(Html);
                        _parsedHtml.ResourceLocator = GetService(typeof(ResourceLocator)) as ResourceLocator;
                    }
                    catch (XmlException)
                    {
                        _parsedHtml = null;
                    }
                    finally
                    {
                        _wasParsed = true;
                    }
                }
                return _parsedHtml;
            }
        }

        internal LayoutBox2 ContainingBlock { get; set; }

        /// <summary>
        /// A click on a region whose map id is in Actions produces that action. Other clicks go to
        /// the base handling.
        /// </summary>
        public override ChangeResult OnClick(IReportItem reportItem, int xPosition, int yPosition, string imageMapId, MouseButton button)
        {
            if (Actions.TryGetValue(imageMapId, out var action))
            {
                return new ChangeResult(action, ChangeType.Action);
            }
            return base.OnClick(reportItem, xPosition, yPosition, imageMapId, button);
        }

        public CustomData CustomData => null;

        /// <summary>
        /// The substituted HTML is encoded, so export shows the markup as text.
        /// </summary>
        public string DataElementValue => HtmlEncoder.HtmlEncode(Html);
    }
}

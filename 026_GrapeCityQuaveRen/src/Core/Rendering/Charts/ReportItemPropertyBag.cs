/*
 * Exposes one report item's definition as a name-keyed property bag for chart rendering. The
 * constructor checks its inputs, then Initialize fills a hybrid dictionary once with plain
 * definition values, expression objects and deferred delegates. GetValue resolves an entry when it
 * is read: it evaluates ExpressionInfo entries in the data scope, invokes DynamicValueProvider
 * entries, and builds "Style" on first request and caches it. GetPropertyContent returns the
 * stored entry as it is.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using GrapeCity.QuaveRen.Rendering.Components;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Rendering;
using GrapeCity.QuaveRen.Rendering.Components.Interfaces;
using ExpressionInfo = GrapeCity.Enterprise.Data.Expressions.ExpressionInfo;
using DataElementOutput = GrapeCity.QuaveRen.Extensibility.Rendering.Components.DataElementOutput;
namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
    internal sealed class ReportItemPropertyBag : IPropertyBag
    {
        private readonly PageReportModel.ReportItem _reportItem;
        private readonly IReportRenderingContext _renderingContext;
        private readonly IDataScopeInternal _dataScope;
        private readonly IDictionary _properties;
        private IStyle _style;
        public ReportItemPropertyBag(PageReportModel.ReportItem reportItemDefinition, IReportRenderingContext renderingContext, IDataScopeInternal dataScope, IReportItemProgram<PageReportModel.ReportItem> program)
        {
            if (reportItemDefinition == null)
                throw new ArgumentNullException(nameof(reportItemDefinition));
            if (renderingContext == null)
                throw new ArgumentNullException(nameof(renderingContext));
            if (dataScope == null) throw new ArgumentNullException(nameof(dataScope));
            _reportItem = reportItemDefinition;
            _renderingContext = renderingContext;
            _dataScope = dataScope;
            // Keys are case-sensitive, and Add throws ArgumentException on a duplicate key, so
            // every key added in Initialize must be distinct.
            _properties = new HybridDictionary(31);
            Initialize(program);
        }

        /// <summary>
        /// GetValue uses this delegate type to tell values computed at read time from values that
        /// were stored directly.
        /// </summary>
        private delegate Object DynamicValueProvider();

        private void Initialize(IReportItemProgram<PageReportModel.ReportItem> program)
        {
            _properties.Add("Report", _renderingContext.Report);
            _properties.Add("ReportItemDefinition", _reportItem);
            if (_reportItem is DataRegion region)
            {
                _properties.Add("DataSetName", region.DataSetName);
                _properties.Add("PageBreakAtStart", region.PageBreakAtStart);
                _properties.Add("PageBreakAtEnd", region.PageBreakAtEnd);
            }
            _properties.Add("KeepTogether", _reportItem.KeepTogether);
            // Falls back to the item's Name when DataElementName is null or empty.
            if (string.IsNullOrEmpty(_reportItem.DataElementName))
                _properties.Add("DataElementName", _reportItem.Name);
            else
                _properties.Add("DataElementName", _reportItem.DataElementName);
            var output = RenderTools.ConvertRdlDataElementOutput(_reportItem.DataElementOutput, _reportItem);
            _properties.Add("DataElementOutput", output);
            _properties.Add("Left", _reportItem.Left);
            _properties.Add("Name", _reportItem.Name);
            _properties.Add("Top", _reportItem.Top);
            _properties.Add("Width", _reportItem.Width);
            _properties.Add("Height", _reportItem.Height);
            _properties.Add("Hidden", _reportItem.Visibility.Hidden);
            _properties.Add("ToggleItem", _reportItem.Visibility.ToggleItem);
            _properties.Add("Bookmark", _reportItem.Bookmark);
            _properties.Add("ToolTip", _reportItem.ToolTip);
            _properties.Add("Label", _reportItem.Label);
            _properties.Add("ZIndex", _reportItem.ZIndex);
            // Reads "Hidden" from the dictionary at call time and reports true only when it holds
            // a non-constant ExpressionInfo; a plain value or a constant expression gives false.
            _properties.Add("IsDynamicallyHidden", (DynamicValueProvider)(() => 
            {
                ExpressionInfo hidden = _properties["Hidden"] as ExpressionInfo;
                if (hidden != null)
                    return !hidden.IsConstant;
                return false;
            }));
            _properties.Add("Target", RomUtils.GetTargetDevice(_reportItem));
            _properties.Add("StyleName", _reportItem.Style.Name);
            // Evaluates the compiled Hidden program in the current data scope and inverts the
            // result when a toggle item is set and its toggle state has changed. It is stored as
            // Func<bool>, not DynamicValueProvider, so GetValue returns the delegate itself and
            // the caller must invoke it.
            Func<bool> func = () => 
            {
                PageReportModel.Visibility visibility = _reportItem.Visibility;
                if (visibility == null)
                    return false;
                if (!string.IsNullOrEmpty(visibility.ToggleItem))
                {
                    if (ScopeExtensions.IsToggleStateChanged(_dataScope, _renderingContext, _reportItem, visibility.ToggleItem))
                    {
                        return !program.Hidden.Invoke(_dataScope);
                    }
                    else
                    {
                        return program.Hidden.Invoke(_dataScope);
                    }
                }
                return program.Hidden.Invoke(_dataScope);
            };
            _properties.Add("HiddenFunc", func);
            if (_reportItem is CustomReportItem customReportItem)
            {
                // Each custom property is stored under its own name, so a name equal to an earlier
                // key such as "Name" makes Add throw.
                foreach (CustomPropertyDefinition definition in customReportItem.CustomProperties)
                    _properties.Add(definition.Name, definition.Value);
            }
        }

        private IStyle Style
        {
            get
            {
                // The style is created once per bag, on first access.
                if (_style == null)
                {
                    // The cast throws InvalidCastException when the rendering context is not a
                    // ReportContext2.
                    ServiceContainer container = new ServiceContainer((ReportContext2)_renderingContext);
                    _style = _renderingContext.CreateStyle(_reportItem.Style, container);
                }
                return _style;
            }
        }

        /// <summary>
        /// The data scope itself serves as the expression evaluator, so expressions resolve against
        /// the scope the bag was built with.
        /// </summary>
        private IExpressionEvaluatorService ExpressionEvaluator { get { return _dataScope; } }

        public IEnumerable<string> PropertyNames
        {
            get
            {
                // Yields the keys present at enumeration time; "Style" appears only after the
                // first GetValue("Style").
                foreach (string str in _properties.Keys)
                    yield return str;
            }
        }

        public object GetValue(string name)
        {
            // The dictionary indexer returns null for an unknown name, so a missing property comes
            // back as null.
            object o = _properties[name];
            // The match is case-sensitive. After the first call, "Style" is found as a non-null
            // IStyle and is returned by the final return.
            if (o == null && string.Compare("Style", name, StringComparison.InvariantCulture) == 0)
            {
                _properties.Add("Style", Style); //Cache returned value
                return Style;
            }
            switch (o)
            {
                // Evaluate expression and return the result.
                case ExpressionInfo expressionInfo:
                    return ExpressionEvaluator.Evaluate(expressionInfo);
                case DynamicValueProvider provider:
                    return provider();
            }
            return o;
        }

        /// <summary>
        /// Returns the raw entry: an ExpressionInfo unevaluated, or a delegate uninvoked.
        /// </summary>
        public object GetPropertyContent(string name) { return _properties[name]; }
    }
}

/*
 * Builds a name-keyed property bag for one runtime report item. The constructor rejects null
 * arguments and then fills a dictionary from the report item definition with plain values,
 * ExpressionInfo expressions, Getter delegates and one Func<bool>. GetValue resolves an entry when
 * it is read: expressions are evaluated through the data scope, Getter delegates are invoked, and
 * anything else is returned as stored. The "Style" entry is absent until the first
 * GetValue("Style"), which creates the style evaluator and caches it. GetPropertyContent skips all
 * of this and hands back the stored entry as is.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Components.Interfaces;
using GrapeCity.QuaveRen.Rendering.Data;
using GrapeCity.QuaveRen.ReportsCore.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Core.Rendering;
using GrapeCity.QuaveRen.Core.Rendering.Tools;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.QuaveRen.Expressions;

namespace GrapeCity.QuaveRen.Rendering.Tools
{
    internal sealed class ReportItemPropertyBag : IPropertyBag
    {
        private readonly ReportItem _reportItemDefinition;
        private readonly IReportRenderingContext _renderingContext;
        private readonly IDataScopeInternal _dataScope;
        /// <summary>
        /// Stays null until StyleEvaluator first builds it.
        /// </summary>
        private IStyle _styleEvaluator;
        /// <summary>
        /// Holds raw values and unevaluated expressions under their property names. Add throws on a
        /// duplicate key, so each name can be added only once.
        /// </summary>
        private readonly IDictionary _properties;

        /// <summary>
        /// GetValue calls entries of this type at read time instead of returning the delegate.
        /// </summary>
        private delegate object Getter();

        public ReportItemPropertyBag(
            ReportItem reportItemDefinition,
            IReportRenderingContext renderingContext,
            IDataScopeInternal dataScope,
            IReportItemProgram<ReportItem> program)
        {
            if (reportItemDefinition == null)
                throw new System.ArgumentNullException(nameof(reportItemDefinition));

            if (renderingContext == null)
                throw new ArgumentNullException(nameof(renderingContext));

            if (dataScope == null)
                throw new ArgumentNullException(nameof(dataScope));

            _reportItemDefinition = reportItemDefinition;
            _renderingContext = renderingContext;
            _dataScope = dataScope;
            // The 31 is only an initial capacity. Keys are compared case-sensitively.
            _properties = new System.Collections.Specialized.HybridDictionary(31);

            // Runs last because Initialize reads the fields set above, and its lambda captures
            // this instance.
            Initialize(program);
        }

        /// <summary>
        /// Fill property bag with ReportItem properties expressions
        /// </summary>
        private void Initialize(IReportItemProgram<ReportItem> program)
        {
            // Report is the parent of this report-item
            _properties.Add("Report", _renderingContext.Report);

            // ReportItem definition that this runtime report-item is based on.
            _properties.Add("ReportItemDefinition", _reportItemDefinition);


            // Only data regions get these four entries. For any other item, GetValue returns null
            // for these names.
            if (_reportItemDefinition is DataRegion dataRegionDef)
            {
                _properties.Add("DataSetName", dataRegionDef.DataSetName);
                _properties.Add("PageBreakAtStart", dataRegionDef.PageBreakAtStart);
                _properties.Add("PageBreakAtEnd", dataRegionDef.PageBreakAtEnd);
                _properties.Add("NewPage", dataRegionDef.NewPage);
            }

            _properties.Add("KeepTogether", _reportItemDefinition.KeepTogether);

            if (string.IsNullOrEmpty(_reportItemDefinition.DataElementName))
            {
                // Default the data element name to name of report item if not defined
                _properties.Add("DataElementName", _reportItemDefinition.Name);
            }
            else
            {
                _properties.Add("DataElementName", _reportItemDefinition.DataElementName);
            }

            DataElementOutput elementOutput = _reportItemDefinition.DataElementOutput.ConvertRdlDataElementOutput(_reportItemDefinition);
            _properties.Add("DataElementOutput", elementOutput);

            // get expressions of report item
            _properties.Add("Left", _reportItemDefinition.Left);
            _properties.Add("Name", _reportItemDefinition.Name);
            _properties.Add("Top", _reportItemDefinition.Top);
            _properties.Add("Width", _reportItemDefinition.Width);
            _properties.Add("Height", _reportItemDefinition.Height);

            // When there is no Visibility block, Hidden falls back to ExpressionInfo.EmptyString
            // and ToggleItem to an empty string, so both keys are always present.
            _properties.Add("Hidden", _reportItemDefinition.Visibility?.Hidden ?? ExpressionInfo.EmptyString);
            _properties.Add("ToggleItem", _reportItemDefinition.Visibility?.ToggleItem ?? string.Empty);
            _properties.Add("Bookmark", _reportItemDefinition.Bookmark);
            _properties.Add("ToolTip", _reportItemDefinition.ToolTip);
            _properties.Add("Label", _reportItemDefinition.Label);
            _properties.Add("ZIndex", _reportItemDefinition.ZIndex);

            // Wrapped in a Getter so the result is worked out on each read rather than stored
            // once.
            _properties.Add("IsDynamicallyHidden", new Getter(this.IsDynamicallyHidden));

            _properties.Add("Target", RomUtils.GetTargetDevice(_reportItemDefinition));

            _properties.Add("StyleName", _reportItemDefinition.Style.Name);

            // runtime property for getting changed visibility value based on toggle state
            Func<bool> hidden = () =>
            {
                // Evaluates program.Hidden in the current data scope and inverts the result when a
                // toggle item is set and its toggle state has changed. For example, if Hidden
                // evaluates to true and the toggle changed, the item reports false and is shown.
                var visibility = _reportItemDefinition.Visibility;
                if (visibility == null)
                    return false;

                if (!string.IsNullOrEmpty(visibility.ToggleItem))
                {
                    var toggleStateChanged = _dataScope.IsToggleStateChanged(_renderingContext, _reportItemDefinition, visibility.ToggleItem);
                    return toggleStateChanged ? !program.Hidden(_dataScope) : program.Hidden(_dataScope);
                }
                return program.Hidden(_dataScope);
            };
            // Stored as a Func<bool>, not a Getter, so GetValue returns the delegate itself and
            // the caller has to invoke it.
            _properties.Add("HiddenFunc", hidden);

            // custom properties
            if (_reportItemDefinition is CustomReportItem customReportItem)
            {
                // The cast yields null for any other program type. In that case every custom
                // property falls back to its static Value.
                var customReportItemProgram = program as CustomReportItemProgram;
                _properties.Add("AccessibleDescription", customReportItem.AccessibleDescription);
                // Custom property names share the key space with the fixed names above. A clash,
                // such as a property named "Left", makes Add throw.
                foreach (var customProperty in _reportItemDefinition.CustomProperties)
                {
                    EvalFunc<object> value = null;
                    if (customReportItemProgram?.CustomProperties?.TryGetValue(customProperty.Name, out value) ?? false)
                    {
                        // A compiled custom property is evaluated once, here during construction,
                        // against the data scope. Later reads return that stored result.
                        _properties.Add(customProperty.Name, value(_dataScope));
                    }
                    else
                    {
                        _properties.Add(customProperty.Name, customProperty.Value);
                    }
                }
            }
        }

        /// <summary>
        /// Property that returns <see cref="IStyle"/>. Style evaluator is used to calculate
        /// style values.
        /// </summary>
        private IStyle StyleEvaluator
        {
            get
            {
                if (_styleEvaluator == null)
                {
                    // This cast throws if the rendering context is any implementation other than
                    // ReportRenderingContext.
                    var composite = new ServiceContainer((ReportRenderingContext)_renderingContext);
                    _styleEvaluator = _renderingContext.CreateStyle(_reportItemDefinition.Style, composite);
                }

                return _styleEvaluator;
            }
        }

        /// <summary>
        /// The data scope itself serves as the expression evaluator.
        /// </summary>
        private IExpressionEvaluatorService ExpressionEvaluator => _dataScope;

        /// <summary>
        /// Get hidden value and analyze if it is static or dynamic
        /// </summary>
        /// <returns>true if hidden value definition is dynamic</returns>
        private object IsDynamicallyHidden()
        {
            // Checks the stored entry, not its evaluated value. A constant expression means static
            // visibility and gives false, and a non-constant one gives true.
            if (_properties["Hidden"] is ExpressionInfo expInfo)
            {
                return !expInfo.IsConstant;
            }
            else
            {
                // default value
                return false;
            }
        }


        #region Implementation of IPropertyBag

        /// <summary>
        /// Returns all property names
        /// </summary>
        public IEnumerable<string> PropertyNames => _properties.Keys.Cast<string>();

        public object GetValue(string name)
        {
            // get stored expression/value
            var value = _properties[name];
            // Both a missing key and a key stored with a null value take this branch.
            if (value == null)
            {
                // style is lazy evaluated property
                if (string.Compare("Style", name, StringComparison.InvariantCulture) == 0)
                {
                    // cache style in properties array. no reason evaluate it many times
                    _properties.Add("Style", StyleEvaluator);
                    // After the Add, later calls find a non-null entry that is neither an
                    // expression nor a Getter, so it is returned directly.
                    return StyleEvaluator;
                }
            }
            else
            {
                // properties are evaluate as expressions
                if (value is ExpressionInfo expressionInfo)
                {
                    // Nothing is cached, so an expression is evaluated again on every call.
                    return ExpressionEvaluator.Evaluate(expressionInfo);
                }

                if (value is Getter getter)
                {
                    return getter();
                }
            }

            // Plain values come back unchanged, as does null for any unknown name other than
            // "Style".
            return value;
        }

        public object GetPropertyContent(string name)
        {
            // Expressions come back unevaluated and Getter delegates uninvoked, and "Style" is
            // missing until GetValue("Style") has run.
            return _properties[name];
        }


        #endregion
    }
}

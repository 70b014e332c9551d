/*
 * Applies one rule action option to a target view by setting each named property, either to its
 * literal value or, for string values, to a result computed by an "additional" calculation engine.
 * _apply records the target first, so identities that the engine resolves through this object as
 * proxy are evaluated against that target. Assignment goes through _assign, which subclasses
 * override; by default it uses path bindings cached by name, and identity expressions are cached
 * the same way. The color helpers convert raw values into color objects or color options for
 * subclasses.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class _TargetElementAction<TView> : ITargetElementAction<TView>, ICalculationEngineProxy where TView : IView
    {
        private readonly IRuleActionOption option;
        private readonly ICalculationEngine calculationEngine;
        private readonly _Map<string, IExpression> _cacheExpression;
        /// <summary>
        /// Bindings are keyed by property name and reused across every _apply call on this action.
        /// </summary>
        private readonly _Map<string, IBinding<object>> _cacheBinding;
        /// <summary>
        /// Set by _apply and read by _getExpressionValue; it holds the most recently applied
        /// target.
        /// </summary>
        private TView currentTarget;

        public _TargetElementAction(IRuleActionOption option, List<IConfigPluginOption> pluginOptions, PluginCollection pluginCollction)
        {
            this.option = option;
            this._cacheBinding = new _Map<string, IBinding<object>>();
            this._cacheExpression = new _Map<string, IExpression>();
            // Unlike the rule's engine, this engine is built unconditionally, with this object
            // passed as its proxy.
            this.calculationEngine = _BuildInCalculationEngineBuilderCollection._defaultBuildInCalculationEngineBuilders().
                _calculationEngine("additional",
                    this,
                    pluginOptions,
                    pluginCollction);
        }
        protected IBinding<object> _createBinding(string path)
        {
            return new _AnyValueBinding(path);
        }
        protected IBinding<object> _getBinding(string path)
        {
            // A cached binding is returned directly; otherwise an _AnyValueBinding for the path is
            // created and stored.
            IBinding<object>? binding = this._cacheBinding._get(path);
            if (binding != null)
                return binding;
            binding = this._createBinding(path);
            this._cacheBinding._set(path, binding);
            return binding!;
        }
        protected IExpression? _createExpression(string identity)
        {
            IExpression? expression = this._cacheExpression._get(identity);
            if (expression != null)
                return expression;
            expression = _RuleExpressionBuilder._defaultBuilder()
                .build(identity);
            this._cacheExpression._set(identity, expression);
            return expression!;
        }
        protected object? _getExpressionValue(IExpression? expression)
        {
            if (expression is IRuleExpression condition)
            {
                var result = condition._evaluate(this.currentTarget);
                if (result != null)
                {
                    // CSS color results are unwrapped to their color value, so assignments receive
                    // the plain color rather than the wrapper object.
                    if (result is ICssColor)
                    {
                        result = ((ICssColor)result).color;
                    }
                }

                return result;
            }
            return null;
        }
        public void _apply(TView target)
        {
            this.currentTarget = target;
            foreach (var p in this.option.properties)
            {
                // Properties without a name are skipped entirely.
                if (p.name != null)
                {
                    // Non-string values, and strings that produce no match, are assigned
                    // unchanged.
                    object? result = p.value;
                    if (Functions.TypeOf(p.value) == "string")
                    {
                        string? text = _AnyTypeUtility._toStringOrNull(p.value);
                        RegExp regex = new RegExp("", "");
                        RegExpArray? match = regex.exec(text);
                        if (match != null)
                        {
                            // The first match is trimmed and its first character is dropped before
                            // the remainder is evaluated as an expression.
                            string? expressionText = StringExtension.substring(
                                _EscapedCharacterStringUtility._trim(ArrayExtension.get<string>((List<string>)match, 0)), 1);
                            if (this.calculationEngine != null)
                            {
                                result = this.calculationEngine.evaluate("EXPRESSION", expressionText!);
                                if (Functions.TypeOf(result) != "undefined" && Functions.TypeOf(result) != "object" && Functions.TypeOf(result) != "string")
                                {
                                    result = result is Date ? result as Date : default;
                                }
                            }
                        }
                    }

                    // Every named property is assigned, whether result holds the literal value or
                    // the engine's value.
                    this._assign(target, p.name, result);
                }
            }
        }

        protected virtual void _assign(TView target, string name, object? value)
        {
            // The default assignment writes through the cached binding for the name, passing a
            // null value through as it is.
            this._getBinding(name)._setValue(target, value);
        }

        public bool isIdentityExpression(string expression)
        {
            // An identity is reported as known when an expression is built for it.
            return _createExpression(expression) != null;
        }

        public object? getIdentityValue(string identity)
        {
            var expression = _createExpression(identity);
            if (expression != null)
                return _getExpressionValue(expression);
            return null;
        }

        protected IColor? _parseColorValue(object? value)
        {
            if (value == null)
                return null;

            // Color objects that are already built are returned as they are; anything else is
            // converted to a color option and then into a color.
            if (value is ICssColor ||
                value is ILinearGradientColor ||
                value is IRadialGradientColor ||
                value is IPatternColor)
                return value as IColor;

            return _OptionUtility._colorFromOption(_AnyTypeUtility._toColorOption(value)!);
        }

        protected IColorOption? _parseColorOptionValue(object? value)
        {
            // Null stays null instead of being converted.
            if (value == null)
                return null;

            return _AnyTypeUtility._toColorOption(value);
        }
    }
}

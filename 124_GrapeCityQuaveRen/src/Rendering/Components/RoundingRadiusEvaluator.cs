/*
 * Supplies the default radius and the four corner radii of a rounded shape as lengths, evaluating
 * each RoundingRadius expression on demand through the expression evaluator taken from the service
 * provider. Each getter keeps its last result and reuses it while the expression is constant or
 * absent; dynamic expressions are evaluated again on every read. Constant expressions are also
 * cached across all instances by their text, so shapes sharing a constant radius evaluate it once.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using GrapeCity.QuaveRen.Core.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.PageReportModel;
using RocketExpressions = GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.QuaveRen.Expressions;
namespace GrapeCity.QuaveRen.Rendering.Components
{
    internal sealed class RoundingRadiusEvaluator : IRoundingRadius
    {
        /// <summary>
        /// Shared by all instances and guarded by SyncRootCache; keys are expression text, and only
        /// constant expressions are stored.
        /// </summary>
        private static readonly Dictionary<string, Length?> LengthCache = new Dictionary<string, Length?>();
        private static readonly object SyncRootCache = new object();
        private readonly RoundingRadius _radius;
        private readonly IServiceProvider _serviceProvider;
        private IExpressionEvaluatorService _expressionEvaluator;
        private Length? _defaultRadius;
        private Length? _topLeft;
        private Length? _topRight;
        private Length? _bottomLeft;
        private Length? _bottomRight;

        internal RoundingRadiusEvaluator(RoundingRadius radius, IServiceProvider serviceProvider)
        {
            _radius = radius;
            _serviceProvider = serviceProvider;
        }

        /// <summary>
        /// Resolved on first use; while it resolves to null it is looked up again on the next
        /// access.
        /// </summary>
        private IExpressionEvaluatorService ExpressionEvaluator =>
            _expressionEvaluator ?? (_expressionEvaluator = (IExpressionEvaluatorService)_serviceProvider?.GetService(typeof(IExpressionEvaluatorService)));

        private static bool IsDynamic(RocketExpressions.ExpressionInfo expression)
        {
            if (expression == null)
                return false;
            return !expression.IsConstant;
        }

        public Length Default
        {
            get
            {
                // EvaluateAsLength always returns a value converted from a Length, so reading
                // Value after this step cannot fail.
                if (_defaultRadius == null || IsDynamic(_radius.Default))
                    _defaultRadius = EvaluateAsLength(_radius.Default);
                return _defaultRadius.Value;
            }
        }

        public Length TopLeft
        {
            get
            {
                if (_topLeft == null || IsDynamic(_radius.TopLeft))
                    _topLeft = EvaluateAsLength(_radius.TopLeft);
                return _topLeft.Value;
            }
        }

        public Length TopRight
        {
            get
            {
                if (_topRight == null || IsDynamic(_radius.TopRight))
                    _topRight = EvaluateAsLength(_radius.TopRight);
                return _topRight.Value;
            }
        }

        public Length BottomLeft
        {
            get
            {
                if (_bottomLeft == null || IsDynamic(_radius.BottomLeft))
                    _bottomLeft = EvaluateAsLength(_radius.BottomLeft);
                return _bottomLeft.Value;
            }
        }

        public Length BottomRight
        {
            get
            {
                if (_bottomRight == null || IsDynamic(_radius.BottomRight))
                    _bottomRight = EvaluateAsLength(_radius.BottomRight);
                return _bottomRight.Value;
            }
        }

        private Length? EvaluateAsLength(RocketExpressions.ExpressionInfo exInfo)
        {
            // Missing expressions and empty strings yield fixed lengths without calling the
            // evaluator.
            if (exInfo == null)
                return (Length)string.Empty;
            if (exInfo.IsEmptyString)
                return Length.Empty;
            Length? retVal = null;
            // The lock also covers evaluation, so lookups and evaluations from all instances run
            // one at a time.
            lock (SyncRootCache)
            {
                // For a non-constant expression retVal stays null, which forces evaluation below.
                if (exInfo.IsConstant && !LengthCache.TryGetValue(exInfo.Expression, out retVal))
                    retVal = null;
                if (retVal == null)
                {
                    // Converted with the invariant culture, the culture the Length parse expects.
                    retVal = (Length)Convert.ToString(ExpressionEvaluator.Evaluate(exInfo), CultureInfo.InvariantCulture);
                    if (exInfo.IsConstant)
                        LengthCache[exInfo.Expression] = retVal;
                }
            }
            return retVal;
        }

        [Conditional("Never")]
        private void Validate()
        {
        }
    }


}

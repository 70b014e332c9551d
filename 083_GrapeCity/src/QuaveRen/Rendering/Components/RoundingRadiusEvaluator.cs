/*
 * Supplies a shape's corner radii as Length values by evaluating the expressions in the radius
 * definition. The default radius and each corner keep their own cached result. A constant or
 * absent expression is evaluated once per instance, while a non-constant one is evaluated again on
 * every read. Beneath that sits a static cache, shared by all instances and guarded by one lock,
 * that maps constant expression text to its Length. Evaluation uses an expression service fetched
 * lazily from the service provider.
 */
using System;
using System.Collections.Generic;
using GrapeCity.QuaveRen.Diagnostics;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.Extensibility.Definition.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;

namespace GrapeCity.QuaveRen.Rendering.Components
{
    internal sealed class RoundingRadiusEvaluator : IRoundingRadius
    {
        private IExpressionEvaluatorService _expressionEvaluator;
        private readonly RoundingRadius _radius;
        private readonly IServiceProvider _serviceProvider;
        /// <summary>
        /// Keyed by expression text and holding constant expressions only. One entry serves every
        /// evaluator that meets the same text, and nothing here ever removes entries.
        /// </summary>
        private static readonly Dictionary<string, Length?> LengthCache = new Dictionary<string, Length?>();
        private static readonly object SyncRootCache = new object();
        /// <summary>
        /// Null means not yet evaluated. EvaluateAsLength always returns a value, so each of these
        /// stays set after its first read.
        /// </summary>
        private Length? _defaultRadius;
        private Length? _topLeft;
        private Length? _topRight;
        private Length? _bottomLeft;
        private Length? _bottomRight;

        internal RoundingRadiusEvaluator(RoundingRadius radius, IServiceProvider serviceProvider)
        {
            DiagContext.Data.Assert(radius != null && serviceProvider != null, "Invalid parameters");
            _radius = radius;
            _serviceProvider = serviceProvider;
        }

        /// <summary>
        /// The service is looked up on first use and kept, so later reads skip the provider.
        /// </summary>
        private IExpressionEvaluatorService ExpressionEvaluator
        {
            get
            {
                if (_expressionEvaluator == null && _serviceProvider != null)
                    _expressionEvaluator = (IExpressionEvaluatorService)_serviceProvider.GetService(typeof(IExpressionEvaluatorService));

                return _expressionEvaluator;
            }
        }

        /// <summary>
        /// A missing expression counts as static, so a corner with no expression is evaluated once
        /// and its empty result is kept.
        /// </summary>
        private static bool IsDynamic(ExpressionInfo expression)
        {
            if (expression == null)
                return false;
            return !expression.IsConstant;
        }

        public Length Default
        {
            get
            {
                // A constant expression is computed only on the first read, while one whose
                // IsConstant is false is recomputed on every read and overwrites the cached value.
                if (!_defaultRadius.HasValue || IsDynamic(_radius.Default))
                {
                    _defaultRadius = EvaluateAsLength(_radius.Default);
                }
                return _defaultRadius.Value;
            }
        }
        public Length TopLeft
        {
            get
            {
                if (!_topLeft.HasValue || IsDynamic(_radius.TopLeft))
                {
                    _topLeft = EvaluateAsLength(_radius.TopLeft);
                }
                return _topLeft.Value;
            }
        }
        public Length TopRight
        {
            get
            {
                if (!_topRight.HasValue || IsDynamic(_radius.TopRight))
                {
                    _topRight = EvaluateAsLength(_radius.TopRight);
                }
                return _topRight.Value;
            }
        }
        public Length BottomLeft
        {
            get
            {
                if (!_bottomLeft.HasValue || IsDynamic(_radius.BottomLeft))
                {
                    _bottomLeft = EvaluateAsLength(_radius.BottomLeft);
                }
                return _bottomLeft.Value;
            }
        }
        public Length BottomRight
        {
            get
            {
                if (!_bottomRight.HasValue || IsDynamic(_radius.BottomRight))
                {
                    _bottomRight = EvaluateAsLength(_radius.BottomRight);
                }
                return _bottomRight.Value;
            }
        }

        /// <summary>
        /// Missing and empty-string expressions return empty lengths at once, without taking the
        /// lock or calling the evaluator. Any other expression is evaluated, its result is turned
        /// into text, and that text is cast to Length.
        /// </summary>
        private Length? EvaluateAsLength(ExpressionInfo exInfo)
        {
            if (exInfo == null)
            {
                DiagContext.Data.TraceVerbose("RoundingRadiusEvaluator.EvaluateAsString: An empty expression information.");
                return (Length)string.Empty;
            }

            if (exInfo.IsEmptyString)
                return Length.Empty;

            Length? rtn;
            // Lookup, evaluation and store all run under one static lock. Evaluations across every
            // instance therefore happen one at a time, and two threads cannot both add the same
            // key.
            lock (RoundingRadiusEvaluator.SyncRootCache)
            {
                rtn = null;
                if (exInfo.IsConstant)
                {
                    // On a miss TryGetValue leaves rtn at its default, and setting it to null here
                    // makes the miss explicit before the HasValue check.
                    if (!LengthCache.TryGetValue(exInfo.Expression, out rtn))
                        rtn = null;
                }
                if (!rtn.HasValue)
                {
                    // Uses the invariant culture, like Convert2, so the result text is "0.5in"
                    // whatever the machine's locale.
                    rtn = (Length)Convert.ToString(ExpressionEvaluator.Evaluate(exInfo), System.Globalization.CultureInfo.InvariantCulture);
                    // Non-constant results may differ between calls, so only constant results are
                    // stored in the shared cache.
                    if (exInfo.IsConstant)
                        LengthCache[exInfo.Expression] = rtn;
                }
            }
            return rtn;
        }
    }
}

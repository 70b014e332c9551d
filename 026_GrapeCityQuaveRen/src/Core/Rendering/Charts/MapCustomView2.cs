/*
 * Provides a custom map view whose center coordinates come from the definition's expressions and
 * whose zoom handling comes from MapZoomBase, which receives the same definition and evaluator.
 */
namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using GrapeCity.QuaveRen.Expressions;
    using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map;
    using NotNullAttribute = JetBrains.Annotations.NotNullAttribute;
    using CanBeNullAttribute = JetBrains.Annotations.CanBeNullAttribute;

    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Requires refactoring")]
    internal sealed class MapCustomView2 : MapZoomBase, IMapView
    {
        [NotNull]
        private readonly Lazy<double> _centerX;
        [NotNull]
        private readonly Lazy<double> _centerY;

        public MapCustomView2([NotNull] PageReportModel.MapCustomView definition, [NotNull] IExpressionEvaluatorService evaluator)
            : base(definition, evaluator)
        {
            if (definition == null)
                throw new ArgumentNullException(nameof(definition));
            if (evaluator == null)
                throw new ArgumentNullException(nameof(evaluator));

            // Each coordinate is evaluated with 50 as the second argument; since CenterUnits is
            // fixed to Percents, that value reads as 50 percent, the middle of the map.
            _centerX = new Lazy<double>(() => evaluator.Evaluate(definition.CenterX, 50d));
            _centerY = new Lazy<double>(() => evaluator.Evaluate(definition.CenterY, 50d));
        }

        public double CenterX => _centerX.Value;

        public double CenterY => _centerY.Value;

        /// <summary>
        /// Returns Percents for every instance, whatever the definition holds.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "Reviewed. Suppression is OK here.")]
        public MapViewCenterUnits CenterUnits => MapViewCenterUnits.Percents;
    }
}

/*
 * Builds a map legend's rendering settings from its report definition. Every title and layout
 * option is a Lazy evaluated on first read, with a fallback value passed to the evaluator for most
 * of them. The legend items are gathered from the map's vector layers, and each layer receives
 * this legend, so a layer can read the legend's settings while it produces its items.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Core.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map;
using Length = GrapeCity.QuaveRen.PageReportModel.Length;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Rendering.Components.Map
{
    internal sealed class MapLegend : MapDockableSubItem, IMapLegend
    {
        private readonly Lazy<string> _caption;
        private readonly Lazy<IStyle> _titleStyle;
        private readonly Lazy<MapLegendTitleSeparator> _titleSeparator;
        private readonly Lazy<string> _titleSeparatorColor;
        private readonly Lazy<IItemCollection<IMapLegendItem>> _legendItems;
        private readonly Lazy<bool> _interlacedRows;
        private readonly Lazy<string> _interlacedRowsColor;
        private readonly Lazy<int> _textWrapThreshold;
        private readonly Lazy<bool> _autoFitText;
        private readonly Lazy<Length> _minFontSize;
        private readonly Lazy<bool> _equallySpacedItems;
        private readonly Lazy<MapLegendLayout> _legendLayout;

        public MapLegend(PageReportModel.MapLegend legend, IExpressionEvaluatorService evaluator, IStyleFactory styleFactory, IActionFactory actionFactory, IMap map, Lazy<double> shadowIntensity)
            : base(legend, evaluator, styleFactory, actionFactory, shadowIntensity)
        {
            _caption = new Lazy<string>(() => evaluator.Evaluate<string>(legend.MapLegendTitle.Caption));
            _titleStyle = new Lazy<IStyle>(() => styleFactory.Create(legend.MapLegendTitle.Style, evaluator));
            // Fallbacks: no title separator, a Gray separator, AutoTable layout, no interlacing
            // with LightGray alternate rows, wrapping at 25 and a 7pt minimum font size.
            _titleSeparator = new Lazy<MapLegendTitleSeparator>(() =>
                evaluator.Evaluate(legend.MapLegendTitle.TitleSeparator, MapLegendTitleSeparator.None));
            _titleSeparatorColor = new Lazy<string>(() => evaluator.Evaluate(legend.MapLegendTitle.TitleSeparatorColor, "Gray"));
            _legendLayout = new Lazy<MapLegendLayout>(() => evaluator.Evaluate(legend.Layout, MapLegendLayout.AutoTable));
            _interlacedRows = new Lazy<bool>(() => evaluator.Evaluate(legend.InterlacedRows, false));
            _interlacedRowsColor = new Lazy<string>(() => evaluator.Evaluate(legend.InterlacedRowsColor, "LightGray"));
            _textWrapThreshold = new Lazy<int>(() => evaluator.Evaluate(legend.TextWrapThreshold, 25));
            // The model stores the negated flag, so an unset AutoFitTextDisabled, which falls back
            // to false, turns auto-fit on.
            _autoFitText = new Lazy<bool>(() => !evaluator.Evaluate(legend.AutoFitTextDisabled, false));
            // The result of EvaluateLength is cast to the model Length type, with "7pt" as the
            // fallback text.
            _minFontSize = new Lazy<Length>(() => (Length)evaluator.EvaluateLength(legend.MinFontSize, "7pt"));
            _equallySpacedItems = new Lazy<bool>(() => evaluator.Evaluate(legend.EquallySpacedItems, false));
            // Items are built only when LegendItems is first read, which happens after
            // construction, so a layer calling back into this legend finds every other setting
            // ready.
            _legendItems = new Lazy<IItemCollection<IMapLegendItem>>(() => CreateLegendItems(map).ToItemCollection());
        }

        public string Name => RdlLegend.Name;

        public string Caption => _caption.Value;
        public IStyle TitleStyle => _titleStyle.Value;
        public MapLegendTitleSeparator TitleSeparator => _titleSeparator.Value;
        public string TitleSeparatorColor => _titleSeparatorColor.Value;
        public MapLegendLayout LegendLayout => _legendLayout.Value;
        public IEnumerable<IMapLegendItem> LegendItems => _legendItems.Value;
        public bool InterlacedRows => _interlacedRows.Value;
        public string InterlacedRowsColor => _interlacedRowsColor.Value;
        public int TextWrapThreshold => _textWrapThreshold.Value;
        public bool AutoFitText => _autoFitText.Value;
        public Length MinFontSize => _minFontSize.Value;
        public bool EquallySpacedItems => _equallySpacedItems.Value;

        /// <summary>
        /// Casts the base's sub item back to the legend model type. A different type there would
        /// throw InvalidCastException, which reading Name would surface.
        /// </summary>
        private PageReportModel.MapLegend RdlLegend => (PageReportModel.MapLegend)RdlSubItem;

        private IEnumerable<IMapLegendItem> CreateLegendItems(IMap map)
        {
            // Flattens items layer by layer in the map's layer order, appending each vector
            // layer's ProcessLegend output. Layers that are not vector layers add nothing.
            return from l in map.Layers.OfType<IMapVectorLayer>()
                   from i in l.ProcessLegend(this)
                   select i;
        }
    }
}

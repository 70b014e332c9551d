/*
 * Caches one compiled style program for each pair of a style and its resolved external style name,
 * and hands out style instances built from those programs. GetProgram first asks the report's
 * style sheet service, if there is one, whether the style's name is dynamic. If it is, the
 * external style is resolved with the caller's evaluator, and its name becomes part of the cache
 * key. The program is then looked up or built under a lock, from the possibly rewritten style
 * merged with the external style. CreateStyle reuses instances of static programs: one per theme
 * index when the program refers to theme values, otherwise a single shared instance.
 */
using System;
using System.Collections.Generic;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensions;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering;
using GrapeCity.QuaveRen.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.RenderingTree;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Core.Rendering.Interactivity
{
    internal class StyleProgramCache
    {
        /// <summary>
        /// The report is fetched through the accessor on every use, so each GetProgram call sees
        /// whatever report the delegate returns at that moment.
        /// </summary>
        private IReport _report => _reportAccessor();
        private readonly Func<IReport> _reportAccessor;
        private readonly object _lock = new object();
        private readonly IDictionary<StyleCacheKey, StyleProgram> _programsCache = new Dictionary<StyleCacheKey, StyleProgram>();
        private readonly IProgramServices _services;

        public StyleProgramCache(IProgramServices services, Func<IReport> report)
        {
            _services = services;
            _reportAccessor = report;
        }

        public StyleProgram GetProgram(Style style, IDataScopeInternal dataScope, IExpressionEvaluatorService expressionEvaluator = null)
        {
            if (style == null) throw new ArgumentNullException(nameof(style));
            if (dataScope == null) throw new ArgumentNullException(nameof(dataScope));
            // Without an explicit evaluator, the data scope itself evaluates dynamic style names.
            expressionEvaluator ??= dataScope;

            Style externalStyle = null;
            Style calculatedStyle = style;
            var styleSheetService = _report.GetService<IStyleSheetService>();
            if (styleSheetService != null && styleSheetService.StyleHasDynamicStyleName(style))
            {
                externalStyle = GetStyleDefinition(styleSheetService, ref calculatedStyle, expressionEvaluator);
            }

            // A style without a dynamic name uses an empty name, so one entry serves that style. A
            // dynamic style gets one entry per resolved name: for example, names evaluating to
            // "Header" and to "Body" give two separate programs.
            var key = new StyleCacheKey(style, externalStyle != null ? externalStyle.Name : string.Empty);
            // The lookup runs inside the lock, so only one
            // thread builds and adds a program for a key.
            StyleProgram program;
            {
                lock (_lock)
                {
                    if (!_programsCache.TryGetValue(key, out program))
                    {
                        // A style whose name isn't dynamic still has its external style looked up,
                        // but only when its program is first built, not on cache hits.
                        if (styleSheetService != null && externalStyle == null)
                            externalStyle = GetStyleDefinition(styleSheetService, ref calculatedStyle, expressionEvaluator);
                        // The program keeps the DataContent of the data scope that first built it,
                        // and later callers with the same key get this same program.
                        program = new StyleProgram(_services, Style.Merge(calculatedStyle, externalStyle), dataScope.DataContent);
                        _programsCache.Add(key, program);
                    }
                }
            }

            return program;
        }

        private static Style GetStyleDefinition(IStyleSheetService styleSheetService, ref Style style, IExpressionEvaluatorService expressionEvaluator)
        {
            return styleSheetService.GetExternalStyle(ref style, x => expressionEvaluator.Evaluate(x).ToString(), true, false);
        }

        /// <summary>
        /// The interpreter that creates and runs and instance for the style.
        /// </summary>
        /// <param name="program">The style program instance</param>
        /// <returns>New style instance</returns>
        public IStyle CreateStyle(StyleProgram program, IDataScopeInternal dataScope)
        {
            // Static programs that refer to theme values get one cached instance per theme index,
            // because the same program yields different values under different themes.
            if (program.IsStatic && program.HasThemeRefs && dataScope.EvaluationContext is ThemeEvaluationContext themeCtx)
            {
                var themeIndex = themeCtx.ThemeIndex;

                if (program.StaticInstances.TryGetValue(themeIndex, out IStyle themedStyle))
                    return themedStyle;

                themedStyle = new StyleInstance(program, dataScope);

                program.StaticInstances.TryAdd(themeIndex, themedStyle);
                return themedStyle;
            }

            if (program.IsStatic && !program.HasThemeRefs && program.StaticInstance != null)
                return program.StaticInstance;

            // Non-static programs get a fresh instance on every call. Static programs without
            // theme references store this first instance for reuse.
            var style = new StyleInstance(program, dataScope);
            if (program.IsStatic && !program.HasThemeRefs)
            {
                lock (_lock)
                {
                    program.StaticInstance = style;
                }
            }

            return style;
        }

        private sealed class StyleCacheKey
        {
            private readonly Style _style;
            private readonly string _externalStyleName;

            public StyleCacheKey(Style style, string externalStyleName)
            {
                _style = style;
                _externalStyleName = externalStyleName;
            }

            public override bool Equals(object obj)
            {
                return obj is StyleCacheKey style && _style.Equals(style._style) && _externalStyleName.Equals(style._externalStyleName);
            }

            public override int GetHashCode()
            {
                // Add calculated style name hash as well to use it for different instances of styles are based on a dynamic style
                return _style.GetHashCode() ^ _externalStyleName.GetHashCode();
            }
        }
    }
}

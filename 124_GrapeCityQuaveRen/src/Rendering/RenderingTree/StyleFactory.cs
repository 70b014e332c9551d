using System;
using System.Collections.Generic;
using GrapeCity.QuaveRen.Core.Rendering;
using GrapeCity.QuaveRen.Core.Rendering.Tools;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Components;
using GrapeCity.QuaveRen.Expressions;

namespace GrapeCity.QuaveRen.Rendering.RenderingTree
{
	/// <summary>
	/// Creates styles.
	/// </summary>
	internal class StyleFactory
	{
		private readonly Func<IReport> _reportFn;
		private readonly IProgramServices _services;
		private IReport Report => _reportFn();
		private readonly object _syncRoot = new object();
		private readonly IDictionary<StyleProgramKey, StyleProgram> _stylePrograms = new Dictionary<StyleProgramKey, StyleProgram>();

		/// <summary>
		/// Initializes a new instance of the <see cref="StyleFactory" /> class.
		/// </summary>
		/// <param name="services">The program states.</param>
		/// <param name="report">The Report.</param>
		public StyleFactory(IProgramServices services, Func<IReport> report)
		{
			_services = services;
			_reportFn = report;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="StyleFactory" /> class.
		/// </summary>
		/// <param name="styleFactory">The style factory.</param>
		private StyleFactory(StyleFactory styleFactory)
		{
			_services = styleFactory._services;
			_reportFn = styleFactory._reportFn;
			// copy global style programs
			foreach (var pair in styleFactory._stylePrograms)
			{
				var styleProgram = pair.Value;
				// Only static programs that are not constant are dropped from the fork; constant
				// and non-static programs are carried over and shared by both factories.
				if (styleProgram.IsStatic && !styleProgram.IsConst)
					// skip style programs which might bind to the specific instance data when processing the second pass
					continue;
				_stylePrograms.Add(pair);
			}
		}

		/// <summary>
		/// Forks this style factory.
		/// </summary>
		/// <returns>A copy of this style factory.</returns>
		public StyleFactory Fork() => new StyleFactory(this);

		/// <summary>
		/// Cache key made of the item style and the resolved external style name, so one style with
		/// different dynamic sheet names gets separate programs.
		/// </summary>
		private sealed class StyleProgramKey
		{
			private readonly Style _style;
			private readonly string _externalStyleName;

			public StyleProgramKey(Style style, string externalStyleName)
			{
				_style = style;
				_externalStyleName = externalStyleName;
			}

			public override bool Equals(object obj)
			{
				return obj is StyleProgramKey styleProgramKey &&
					_style.Equals(styleProgramKey._style) &&
					_externalStyleName.Equals(styleProgramKey._externalStyleName);
			}

			public override int GetHashCode()
			{
				return _style.GetHashCode() ^ _externalStyleName.GetHashCode();
			}
		}

		/// <summary>
		/// Gets the style program.
		/// </summary>
		/// <param name="style">The style.</param>
		/// <param name="dataScope">The data scope.</param>
		/// <param name="expressionEvaluator">The expression evaluator.</param>
		/// <returns>A <see cref="StyleProgram" />.</returns>
		/// <exception cref="System.ArgumentNullException">style</exception>
		/// <exception cref="System.ArgumentNullException">dataScope</exception>
		public StyleProgram GetProgram(Style style, IDataScopeInternal dataScope, IExpressionEvaluatorService expressionEvaluator = null)
		{
			if ((object)style == null)
				throw new ArgumentNullException(nameof(style));
			if (dataScope == null)
				throw new ArgumentNullException(nameof(dataScope));
			// If no evaluator is given, the data scope evaluates the dynamic style-name
			// expressions.
			if (expressionEvaluator == null)
				expressionEvaluator = dataScope;
			Style externalStyle = null;
			Style localStyle = style;
			var styleSheetService = Report.GetService<IStyleSheetService>();
			if (styleSheetService != null && styleSheetService.StyleHasDynamicStyleName(style))
				externalStyle = GetExternalStyle(styleSheetService, ref localStyle, expressionEvaluator);
			// A missing external style maps to an empty name, so every key has a non-null name
			// that Equals and GetHashCode can call without a null check.
			var styleProgramKey = new StyleProgramKey(style, (object)externalStyle != null ? externalStyle.Name : string.Empty);
			StyleProgram styleProgram;
			{
				// The lookup and the insert both run under the lock, so a reader never sees the
				// dictionary while another thread adds to it.
				lock (_syncRoot)
					if (!_stylePrograms.TryGetValue(styleProgramKey, out styleProgram))
					{
						// If the style name is not dynamic, the external style is only resolved
						// here, when a new program is built, rather than on every call.
						if (styleSheetService != null && (object)externalStyle == null)
							externalStyle = GetExternalStyle(styleSheetService, ref localStyle, expressionEvaluator);
						styleProgram = new StyleProgram(_services, Style.Merge(localStyle, externalStyle), dataScope.DataContent);
						_stylePrograms.Add(styleProgramKey, styleProgram);
					}
			}
			return styleProgram;
		}

		private static Style GetExternalStyle(IStyleSheetService styleSheetService, ref Style style, IExpressionEvaluatorService expressionEvaluator)
		{
			// Dynamic style names are evaluated as expressions and turned into strings with
			// ToString.
			return styleSheetService.GetExternalStyle(ref style, (x) => expressionEvaluator.Evaluate(x).ToString(), true, false);
		}

		/// <summary>
		/// Applies the style specified in Style parameter to a given object returns resulting style.
		/// </summary>
		/// <param name="program">Report item style program.</param>
		/// <param name="dataScope">Report item data plan.</param>
		/// <returns>A IStyle.</returns>
		public IStyle CreateStyle(StyleProgram program, IDataScopeInternal dataScope)
		{
			// Static programs that use theme references keep one style instance per theme index.
			// TryAdd keeps the first instance stored, but a racing thread may still return its own
			// equal instance.
			if (program.IsStatic && program.HasThemeRefs && dataScope.EvaluationContext is IEvaluationContextInfo ci)
			{
				var themeIndex = ci.ThemeIndex;
				if (program.StaticInstances.TryGetValue(themeIndex, out var val))
					return val;

				// Two threads can both reach this line. TryAdd does not overwrite the stored
				// instance, so only the first is cached.
				val = new StyleImpl(program, dataScope);
				program.StaticInstances.TryAdd(themeIndex, val);
				return val;
			}
			else if (program.IsStatic && !program.HasThemeRefs && program.StaticInstance != null)
				return program.StaticInstance;

			// can't lock compiled program, as several threads may use it
			// but style instance creation is thread-safe
			var style = new StyleImpl(program, dataScope);

			// though store it in compiled program only if it can't change
			if (program.IsStatic && !program.HasThemeRefs)
				lock (_syncRoot)
					program.StaticInstance = style;

			return style;
		}
	}
}

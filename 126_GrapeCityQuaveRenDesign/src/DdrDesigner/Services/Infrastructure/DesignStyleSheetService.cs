/*
 * Keeps a design-time stylesheet service's cache of evaluated styles in step with designer edits.
 * At construction it subscribes to component-change notifications. A stylesheet designer change
 * clears the whole cache, while a style designer change drops that style's entry and those of its
 * descendant styles.
 */
using System;
using System.ComponentModel.Design;
using System.Linq;
using GrapeCity.QuaveRen.Core.Rendering;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure
{
	internal class DesignStyleSheetService : StyleSheetService
	{
		private readonly IServiceProvider _serviceProvider;

		/// <summary>
		/// The first non-null evaluator is kept in the field; a null result is looked up again on
		/// the next read.
		/// </summary>
		protected override IExpressionEvaluatorService ExpressionEvaluatorService =>
			_expressionEvaluatorService ?? (_expressionEvaluatorService = base.ExpressionEvaluatorService ??
			                                                              _serviceProvider.GetService(typeof(IExpressionEvaluatorService)) as IExpressionEvaluatorService);

		private IExpressionEvaluatorService _expressionEvaluatorService;

		public DesignStyleSheetService(PageReport pageReport, IServiceProvider serviceProvider)
			: base(pageReport.Report, pageReport.ResourceLocator, serviceProvider)
		{
			_serviceProvider = serviceProvider;
			// Without a registered change service, cached styles are never invalidated
			// automatically.
			var svc = serviceProvider.GetService(typeof(IComponentChangeService)) as IComponentChangeService;
			if (svc != null)
			{
				svc.ComponentChanged += OnComponentChanged;
			}
		}

		internal void SetStyleSheet(StyleSheet styleSheet)
		{
			StyleSheet = styleSheet;
		}

		private void OnComponentChanged(object sender, ComponentChangedEventArgs e)
		{
			if (e == null)
			{
				return;
			}

			if (e.Component is StyleSheetDesigner)
			{
				ResetCache();
			}

			Type tp = e.Component.GetType();

			// Exact type comparison, so subclasses of these designers are not matched.
			if (tp == typeof(StyleTypedDesigner))
			{
				InvalidateEvaluatedStyle(((StyleTypedDesigner) e.Component).Style);
			}
			else if (tp == typeof(StyleDesigner))
			{
				InvalidateEvaluatedStyle(((StyleDesigner) e.Component).Style);
			}
		}

		private void InvalidateEvaluatedStyle(Style style)
		{
			if (EvaluatedStyles.ContainsKey(style))
			{
				EvaluatedStyles.Remove(style);
			}
			// Recursion removes descendants too: if A parents B and B parents C, changing A drops
			// A, B and C.
			foreach (var child in StyleSheet.Where(x=>x.ParentStyle==style))
			{
				InvalidateEvaluatedStyle(child);
	}
}
	}
}

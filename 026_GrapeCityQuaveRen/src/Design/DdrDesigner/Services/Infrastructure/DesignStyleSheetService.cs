/*
 * Keeps the cache of evaluated report styles in step with design-time edits. The constructor
 * subscribes to component-change notifications. A change to a style sheet designer clears the
 * whole cache. A change to a single style's designer evicts that style and, recursively, every
 * style whose parent it is. The expression evaluator is looked up lazily, first from the base
 * class and then from the service provider.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel.Design;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure
{
	internal class DesignStyleSheetService : StyleSheetService
	{
		private readonly IServiceProvider _serviceProvider;
		private IExpressionEvaluatorService _expressionEvaluatorService;

		/// <summary>
		/// The evaluator is cached once found; if neither source yields one, both are asked again
		/// on the next access.
		/// </summary>
		protected override IExpressionEvaluatorService ExpressionEvaluatorService => _expressionEvaluatorService
			?? (_expressionEvaluatorService = base.ExpressionEvaluatorService
			?? _serviceProvider.GetService(typeof(IExpressionEvaluatorService)) as IExpressionEvaluatorService);

		public DesignStyleSheetService(PageReport pageReport, IServiceProvider serviceProvider) :
			base(pageReport.Report, pageReport.ResourceLocator, serviceProvider)
		{
			_serviceProvider = serviceProvider;
			var componentChangeService = serviceProvider.GetService(typeof(IComponentChangeService)) as IComponentChangeService;
			if (componentChangeService != null)
			{
				componentChangeService.ComponentChanged += OnComponentChanged;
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
				ResetCache();

			var type = e.Component.GetType();
			// The exact type is compared, so designers derived from these two classes are not
			// handled by either branch.
			if (type == typeof(StyleTypedDesigner))
			{
				InvalidateEvaluatedStyle(((StyleTypedDesigner)e.Component).Style);
			}
			else if (type == typeof(StyleDesigner))
			{
				InvalidateEvaluatedStyle(((StyleDesigner)e.Component).Style);
			}
		}

		private void InvalidateEvaluatedStyle(Style style)
		{
			if (EvaluatedStyles.ContainsKey(style))
				EvaluatedStyles.Remove(style);
			// Example: if B's parent is A and C's parent is B, a change to A evicts A, then B,
			// then C.
			foreach (var s in StyleSheet.Where(x => x.ParentStyle == style))
			{
				InvalidateEvaluatedStyle(s);
			}
		}
	}
}

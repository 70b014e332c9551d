/*
 * Compiles a report action definition into string evaluators once, then turns it into a runtime
 * IAction for each data scope. The action type is fixed at construction by priority: bookmark,
 * then hyperlink, then drillthrough. Create dispatches on that type. It builds a hyperlink or
 * bookmark action from the evaluated link, or a drillthrough carrying the evaluated report name
 * and parameters. Links whose expressions are constant are built once and cached in _action.
 */
using System;
using System.Linq;
using GrapeCity.QuaveRen.Core.Rendering.Charts;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.PageReportModel;
using static GrapeCity.Enterprise.Data.DataEngine.DataDefinitions;
using GrapeCity.Enterprise.Data.Expressions;
using Parameter = GrapeCity.QuaveRen.PageReportModel.Parameter;
using GrapeCity.QuaveRen.ReportsCore.Rendering.Components;

namespace GrapeCity.QuaveRen.Rendering.Components
{
	public sealed class ActionProgram : ProgramBase
	{
		public readonly GrapeCity.QuaveRen.PageReportModel.Action Definition;

		public readonly ActionType ActionType;

		public readonly EvalFunc<string> BookmarkLink;

		public readonly EvalFunc<string> HyperLink;

		public readonly EvalFunc<string> DrillThroughReportName;

		/// <summary>
		/// Cache for the action built from a constant link; one field serves both link kinds, but
		/// since ActionType is readonly only one kind ever fills it.
		/// </summary>
		private IAction _action;

		public ActionProgram(IProgramServices services, GrapeCity.QuaveRen.PageReportModel.Action action, Content dataContent)
			: base(services, dataContent)
		{
			if (action == null)
			{
				throw new ArgumentNullException("action");
			}
			Definition = action;
			// The type is decided once here, so every Create call on this program takes the same
			// branch.
			ActionType = TypeOfAction(action);
			BookmarkLink = base.CompileExpression<string>(action.BookmarkLink, string.Empty);
			HyperLink = base.CompileExpression<string>(action.Hyperlink, string.Empty);
			DrillThroughReportName = base.CompileExpression<string>(action.Drillthrough.ReportName, string.Empty);
		}

		/// <summary>
		/// Compiles through another program's CompileExpression and reuses its services and data
		/// content rather than taking its own.
		/// </summary>
		public ActionProgram(ProgramBase item, GrapeCity.QuaveRen.PageReportModel.Action action)
			: base(item.Services, item.DataContent)
		{
			if (action == null)
			{
				throw new ArgumentNullException("action");
			}
			Definition = action;
			ActionType = TypeOfAction(action);
			BookmarkLink = item.CompileExpression<string>(action.BookmarkLink, string.Empty);
			HyperLink = item.CompileExpression<string>(action.Hyperlink, string.Empty);
			DrillThroughReportName = item.CompileExpression<string>(action.Drillthrough.ReportName, string.Empty);
		}

		private static ActionType TypeOfAction(GrapeCity.QuaveRen.PageReportModel.Action action)
		{
			// Checks run in priority order, so an action with both a bookmark and a hyperlink is
			// treated as a bookmark link.
			if (!action.BookmarkLink.IsNullOrEmpty())
			{
				return ActionType.BookmarkLink;
			}
			if (!action.Hyperlink.IsNullOrEmpty())
			{
				return ActionType.HyperLink;
			}
			// A drillthrough with an empty report name falls through to None, matching IsEmpty in
			// ActionExtensions.
			if (action.Drillthrough != null && !action.Drillthrough.ReportName.IsNullOrEmpty())
			{
				return ActionType.DrillThrough;
			}
			return ActionType.None;
		}

		public IAction Create(IDataScopeInternal scope, IExpressionEvaluatorService evaluator = null)
		{
			ActionType actionType = ActionType;
			switch (actionType)
			{
			case ActionType.None:
				return NoAction.Instance;
			case ActionType.HyperLink:
				return CreateLink(scope, HyperLink, (string s) => new HyperlinkAction2(s));
			case ActionType.BookmarkLink:
				return CreateLink(scope, BookmarkLink, (string s) => new BookmarkAction2(s));
			case ActionType.DrillThrough:
				// The report name is always evaluated in the scope; parameters use the given
				// evaluator, else the scope, else the services' constant evaluator.
				return new DrillthroughAction2(new Drillthrough(DrillThroughReportName.Invoke(scope), Definition.Drillthrough.Parameters.Select((Parameter p) => CreateParam(evaluator ?? scope ?? Services.ConstEvaluator, p)).ToArray()));
			default:
				throw new ArgumentOutOfRangeException();
			}
		}

		private IAction CreateLink(IDataScopeInternal scope, EvalFunc<string> link, Func<string, IAction> create)
		{
			// A constant link gives the same string in every scope, so the first action built is
			// returned on later calls; a non-constant link builds a new action each time.
			if (link.IsConst)
			{
				return _action ?? (_action = create(link.Invoke(scope)));
			}
			return create(link.Invoke(scope));
		}

		private static DrillthroughParameter CreateParam(IExpressionEvaluatorService eval, Parameter parameterDefinition)
		{
			if (parameterDefinition == null)
			{
				// A null parameter definition becomes an unnamed parameter with a null value and
				// the omit flag set to true.
				return new DrillthroughParameter("", null, true);
			}
			// An Omit expression that is absent evaluates to the default false, so the parameter
			// is sent.
			bool flag = eval.Evaluate(parameterDefinition.Omit, false);
			string name = parameterDefinition.Name;
			object value = eval.Evaluate(parameterDefinition.Value);
			return new DrillthroughParameter(name, value, flag);
		}
	}
}

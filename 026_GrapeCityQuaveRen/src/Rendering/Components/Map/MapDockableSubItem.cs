using System;
using System.ComponentModel;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.PageReportModel;
using ExpressionService = GrapeCity.QuaveRen.Expressions.IExpressionEvaluatorService;

namespace GrapeCity.QuaveRen.Rendering.Components.Map
{
	/// <summary>
	/// Represents dockable sub item of <see cref="MapLegend" /> and <see cref="MapScaleBar" />.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public abstract class MapDockableSubItem : MapSubItem, Extensibility.Rendering.Components.Map.IMapDockableSubItem
	{
		/// <summary>
		/// Each setting is held in a Lazy so its expression is evaluated once, on first read, and
		/// the result is reused for later reads.
		/// </summary>
		private readonly Lazy<Extensibility.Rendering.Components.IAction> _action;
		private readonly Lazy<bool> _dockOutsideViewport;
		private readonly Lazy<Extensibility.Rendering.Components.Map.MapPosition> _position;
		private readonly Lazy<bool> _hidden;
		private readonly Lazy<string> _toolTip;

		/// <summary>
		/// Initializes a new instance of the <see cref="MapDockableSubItem" /> class.
		/// </summary>
		/// <param name="subItem">An instance of <see cref="PageReportModel.MapDockableSubItem">MapDockableSubItem</see> to provide a base class.</param>
		/// <param name="evaluator">An instance of <see cref="ExpressionService">IExpressionEvaluatorService</see> to evaluate expressions.</param>
		/// <param name="styleFactory">An instance of <see cref="IStyleFactory">IStyleFactory</see> to build <see cref="IStyle">IStyle</see>.</param>
		/// <param name="actionFactory">The factory of <see cref="Extensibility.Rendering.Components.IAction">IAction</see> instances.</param>
		/// <param name="shadowIntensity">Intensity of the shadow.</param>
		protected MapDockableSubItem(PageReportModel.MapDockableSubItem subItem,
			ExpressionService evaluator, IStyleFactory styleFactory, IActionFactory actionFactory, Lazy<double> shadowIntensity)
			: base(subItem, evaluator, styleFactory, shadowIntensity)
		{
			// The action factory is captured here but only checked when Action is first read, so a
			// null factory fails then, not at construction.
			_action = new Lazy<Extensibility.Rendering.Components.IAction>(() =>
				CreateAction(actionFactory, subItem.ActionInfo, evaluator));
			// Evaluates to false when the expression gives no value, so the item stays inside the
			// viewport by default.
			_dockOutsideViewport = new Lazy<bool>(() => evaluator.Evaluate(subItem.DockOutsideViewport, false));
			// Falls back to TopCenter when the position expression gives no value.
			_position = new Lazy<Extensibility.Rendering.Components.Map.MapPosition>(() =>
				evaluator.Evaluate(subItem.Position, Extensibility.Rendering.Components.Map.MapPosition.TopCenter));
			_hidden = new Lazy<bool>(() => evaluator.Evaluate(subItem.Hidden, false));
			// No default is passed, so the tooltip can be null when the expression gives no value.
			_toolTip = new Lazy<string>(() => evaluator.Evaluate<string>(subItem.ToolTip));
		}

		/// <summary>
		/// Builds the action from the first entry of the action list only; further entries are
		/// ignored.
		/// </summary>
		private static Extensibility.Rendering.Components.IAction CreateAction(IActionFactory actionFactory, ActionInfo actionInfo, ExpressionService evaluator)
		{
			if (actionFactory == null)
			{
				throw new ArgumentNullException(nameof(actionFactory));
			}
			// Gives null, not an error, when the action info is null or holds no actions.
			return actionInfo?.Actions != null && actionInfo.Actions.Count > 0
				?
				actionFactory.CreateAction(actionInfo.Actions[0], evaluator)
				: null;
		}


		/// <summary>
		/// Gets an <see cref="Extensibility.Rendering.Components.IAction">IAction</see> representing the run time value.
		/// </summary>
		/// <value>The <see cref="Extensibility.Rendering.Components.IAction">IAction</see> representing the run time value.</value>
		public Extensibility.Rendering.Components.IAction Action => _action.Value;

		/// <summary>
		/// Gets a value that represents whether this sub-item should be placed outside of viewport.
		/// </summary>
		/// <value><c>true</c> when needs to be placed outside of viewport; otherwise, <c>false</c>.</value>
		public bool DockOutsideViewport => _dockOutsideViewport.Value;

		/// <summary>
		/// Gets a 4 corners position of <see cref="MapScaleBar">MapScaleBar</see> or <see cref="MapLegend">MapLegend</see>.
		/// </summary>
		/// <value>A <see cref="Extensibility.Rendering.Components.Map.MapPosition">MapPosition</see> value.</value>
		public Extensibility.Rendering.Components.Map.MapPosition Position => _position.Value;

		/// <summary>
		/// Gets a value that represents whether the <see cref="MapScaleBar">MapScaleBar</see> or <see cref="MapLegend">MapLegend</see> should be hidden.
		/// </summary>
		/// <value><c>true</c> when the map should be hidden; otherwise, <c>false</c>.</value>
		public bool Hidden => _hidden.Value;

		/// <summary>
		/// Gets the tool tip text displayed.
		/// </summary>
		/// <value>The tool tip text associated.</value>
		public string ToolTip => _toolTip.Value;
	}
}

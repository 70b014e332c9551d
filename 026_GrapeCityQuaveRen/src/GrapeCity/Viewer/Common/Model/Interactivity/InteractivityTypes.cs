using System;

namespace GrapeCity.Viewer.Common.Model.Interactivity
{
	#region ChangeType
	/// <summary>
	/// None (0) is the default.
	/// </summary>
	public enum ChangeType
	{
		None		= 0,
		Relayout	= 1,
		Repaint		= 2,
		Action		= 3,
	}
	#endregion
	#region IAction
	/// <summary>
	/// What a click on an interactive item asks for (hyperlink, bookmark, drill-through); handlers
	/// tell the kinds apart by their type.
	/// </summary>
	public interface IAction
	{
	}
	#endregion
	#region IActionHandler
	public interface IActionHandler
	{
		bool ProcessAction(IAction action);
		bool Drillthrough(DrillthroughAction action);
	}
	#endregion
	#region IInteractiveDocument
	/// <summary>
	/// Call HitTest for a page point first; its result is what ProcessOnClick and GetTooltipText
	/// take.
	/// </summary>
	public interface IInteractiveDocument
	{
		HitTestInfoBase HitTest(int pageIndex, float x, float y);
		ChangeResult ProcessOnClick(HitTestInfoBase hitTest, IErrorHandler errorHandler);
		string GetTooltipText(HitTestInfoBase hitTest);
	}
	#endregion
}

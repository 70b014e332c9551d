/*
 * Enums for viewer settings: report parameter value types, sidebar tabs, touch behavior, page view
 * layout and zoom mode, each with explicit numeric values.
 */
using System;

namespace GrapeCity.Viewer.Common.Model
{
	#region ReportParameterType
	public enum ReportParameterType
	{
		String		= 0,
		DateTime	= 1,
		Bool		= 2,
		Int			= 3,
		Float		= 4,
	}
	#endregion
	#region SidebarTabs
	/// <summary>
	/// Values are powers of two, so tabs combine with bitwise OR; Toc | Search is 5, and no member
	/// stands for zero.
	/// </summary>
	[Flags]
	public enum SidebarTabs
	{
		Toc			= 1,
		Thumbs		= 2,
		Search		= 4,
		Parameters	= 8,
	}
	#endregion
	#region TouchMode
	public enum TouchMode
	{
		True	= 0,
		False	= 1,
		Auto	= 2,
	}
	#endregion
	#region TouchModeButtonVisibility
	public enum TouchModeButtonVisibility
	{
		Hidden	= 0,
		Auto	= 1,
	}
	#endregion
	#region ViewType
	public enum ViewType
	{
		SinglePage	= 0,
		MultiPage	= 1,
		Continuous	= 2,
	}
	#endregion
	#region ZoomMode
	public enum ZoomMode
	{
		Free		= 0,
		FitWidth	= 1,
		FitPage		= 2,
		FitGrid		= 3,
	}
	#endregion
}

/*
 * Delegate types for the editor's auto-correct, print-edit creation, custom drawing, header
 * drawing and user margin drawing events.
 */
using System.ComponentModel;
using VelneNo.Common;
using VelneNo.Syntax;

namespace VelneNo.Editor
{
	internal delegate void AutoCorrectEvent(object sender, AutoCorrectEventArgs e);

	/// <summary>
	/// Only two stages exist, Before as 0 and After as 1.
	/// </summary>
	internal enum DrawStage
	{
		Before = 0,
		After = 1,
	}

	internal delegate void CreatePrintEditEvent(object sender, CreatePrintEditEventArgs e);
	internal delegate void CustomDrawEvent(object sender, CustomDrawEventArgs e);
	internal delegate void DrawHeaderEvent(object sender, DrawHeaderEventArgs e);
	internal delegate void DrawUserMarginEvent(object sender, DrawUserMarginEventArgs e);
}

namespace GrapeCity.QuaveRen.Design.ArDesigner
{
	/// <summary>
	/// Marks the control items that a resize drag resizes with the selection (ResizeBehavior);
	/// every section report control item is one (ArControlItem).
	/// </summary>
	internal interface IResizableControl
	{
	}
}

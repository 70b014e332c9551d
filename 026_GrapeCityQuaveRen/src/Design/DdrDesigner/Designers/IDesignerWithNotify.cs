namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
	/// <summary>
	/// Marks a designer that reports the changes of its item itself: undoing or redoing the item's
	/// addition or removal reuses the live item instead of rebuilding it from its serialized text.
	/// </summary>
	public interface IDesignerWithNotify
	{
	}
}

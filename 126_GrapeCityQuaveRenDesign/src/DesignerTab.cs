/*
 * The designer's three tabs: layout designer, script editor, and preview.
 */
namespace GrapeCity.QuaveRen.Design
{
	public enum DesignerTab
	{
		Designer,
		Script,
		Preview
	}
}

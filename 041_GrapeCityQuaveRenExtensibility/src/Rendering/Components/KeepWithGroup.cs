/*
 * Three-valued setting, read by ITablixMember.KeepWithGroup: None, Before or After.
 */
namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
	public enum KeepWithGroup
	{
		None,
		Before,
		After
	}
}

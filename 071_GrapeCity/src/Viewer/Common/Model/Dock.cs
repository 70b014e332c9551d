/*
 * Docking sides with explicit values; Bottom is 0, the default.
 */
namespace GrapeCity.Viewer.Common.Model
{
	public enum Dock
	{
		Bottom = 0,
		Left = 1,
		Right = 2,
		Top = 3
	}
}

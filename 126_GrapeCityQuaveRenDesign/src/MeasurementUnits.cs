/*
 * Unit choices for the designer's DesignerUnits property.
 */
namespace GrapeCity.QuaveRen.Design
{
	public enum MeasurementUnits
	{
		Inches,
		Metric,
		System,
		Point
	}
}

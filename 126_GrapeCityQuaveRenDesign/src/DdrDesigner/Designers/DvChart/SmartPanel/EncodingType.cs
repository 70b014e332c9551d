/*
 * Lists the three visual encodings: color, shape and size.
 */
namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart.SmartPanel
{
	internal enum EncodingType
	{
		Color,
		Shape,
		Size,
	}
}

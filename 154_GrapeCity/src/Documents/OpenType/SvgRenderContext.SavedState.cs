/*
 * Holds one snapshot of a render context's transform, position, length unit and unit value,
 * chained as a singly linked list.
 */
using GrapeCity.Documents.Common;
using GrapeCity.Documents.Svg;

namespace GrapeCity.Documents.OpenType
{
	internal partial class SvgRenderContext : ISvgElement
	{
		internal class SavedState 
		{
			internal SavedState next;

			internal Matrix transform;
			internal float viewWidth;
			internal float viewHeight;
			internal SvgLengthUnits lengthUnits;
			internal float unitValue;
		}
	}
}

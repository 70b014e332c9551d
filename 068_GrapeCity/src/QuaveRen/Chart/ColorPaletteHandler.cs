using System;
using System.Drawing;

namespace GrapeCity.QuaveRen.Chart
{
	/// <summary>
	/// Applies a palette colour to the custom properties of a series or data point of one chart
	/// type (a backdrop, line or marker in that colour) where the property is not set yet.
	/// </summary>
	[Serializable]
	internal abstract class ColorPaletteHandler
	{
		public abstract void ApplyColor(CustomProperties properties, Color color);
	}
}

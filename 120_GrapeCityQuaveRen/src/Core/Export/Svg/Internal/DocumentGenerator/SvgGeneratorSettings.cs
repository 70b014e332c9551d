using GrapeCity.QuaveRen.Drawing.Core;
using GrapeCity.QuaveRen.Rendering.Export;

namespace GrapeCity.QuaveRen.Core.Export.Svg.Internal.DocumentGenerator
{
	/// <summary>
	/// Options that SvgGenerator reads when it builds pages and canvases.
	/// </summary>
	internal class SvgGeneratorSettings
	{
		/// <summary>
		/// specifies type of interactivity
		/// </summary>
		public InteractivityType InteractivityType;

		/// <summary>
		/// indicates that text should be drawn as path instead of glyphs
		/// </summary>
		public bool DrawTextAsPath;

		/// <summary>
		/// indicates that page info should be written with comment
		/// </summary>
		public bool WritePageInfo;

		/// <summary>
		/// specifies line breaking algorithm
		/// </summary>
		public LineBreakingAlgorithm LineBreaking;
	}
}

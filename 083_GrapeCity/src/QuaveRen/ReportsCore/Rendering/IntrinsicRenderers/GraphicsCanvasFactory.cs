using System.Drawing;

namespace GrapeCity.QuaveRen.ReportsCore.Rendering.IntrinsicRenderers
{
	/// <summary>
	/// Provides methods to create an implementation of <see cref="GrapeCity.QuaveRen.Extensibility.Rendering.Drawing.IDrawingCanvas"/>
	/// based on the specified graphics object.
	/// </summary>
	public static class GraphicsCanvasFactory
	{
		/// <summary>
		/// Creates an instance of <see cref="Extensibility.Rendering.Drawing.IDrawingCanvas"/> based on the specified graphics object.
		/// </summary>
		/// <param name="graphics">The <see cref="Graphics"/> object that will be used by the canvas.</param>
		/// <returns>An instance of <see cref="Extensibility.Rendering.Drawing.IDrawingCanvas"/>.</returns>
		public static Extensibility.Rendering.Drawing.IDrawingCanvas Create(Graphics graphics) => new GraphicsCanvas(graphics);

		/// <summary>
		/// Creates an instance of <see cref="Extensibility.Rendering.Drawing.IDrawingCanvas"/> based on the specified graphics object for image export.
		/// </summary>
		/// <param name="graphics">The <see cref="Graphics"/> object that will be used by the canvas.</param>
		/// <returns>An instance of <see cref="Extensibility.Rendering.Drawing.IDrawingCanvas"/>.</returns>
		public static Extensibility.Rendering.Drawing.IDrawingCanvas CreateImage(Graphics graphics) => new GraphicsImageCanvas(graphics);
	}
}

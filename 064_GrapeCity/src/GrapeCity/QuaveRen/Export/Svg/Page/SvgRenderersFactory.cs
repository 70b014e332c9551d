/*
 * Builds SVG renderers on top of a GDI renderer factory and hands out one thread-safe sequence of
 * numeric ids shared by all renderers.
 */
using System.Threading;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Events;

namespace GrapeCity.QuaveRen.Export.Svg.Page
{
	/// <summary>
	/// The factory with "standard" Page report items visitors.
	/// </summary>
	public sealed class SvgRenderersFactory : IRenderersFactory
	{
		private readonly IRenderersFactory _graphicsFactory;
		/// <summary>
		/// Shared by every NextId call whatever TRenderer is, so all renderer types draw from one
		/// sequence, and the first id returned is 1.
		/// </summary>
		int _currentIndex = 0;
		private int NextId<TRenderer>()
			where TRenderer : class, IRenderer
		{
			// Interlocked keeps ids distinct when renderers are created on several threads at
			// once.
			var result = Interlocked.Increment(ref _currentIndex);
			return result;
		}

		public SvgRenderersFactory(IRenderersFactory graphicsFactory=null)
		{
			// A null argument falls back to the shared default factory instance before wrapping.
			var factory = graphicsFactory??GrapeCity.QuaveRen.Rendering.Tools.RenderersFactory.Instance;
			_graphicsFactory = new GrapeCity.QuaveRen.Rendering.GdiRenderersFactory(factory);
		}

		public bool EmbeddedImage { get; set; }
	}
}

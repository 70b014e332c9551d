/*
 * ImageMap collects ShapeArea entries in insertion order. Each ShapeArea bundles a region's
 * bounds, Region, mouse handler, draw parameters and inverted transform.
 */
using System.Collections.Generic;
using GrapeCity.QuaveRen.Extensibility.Rendering.Interactivity;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics
{
	using System.Drawing.Drawing2D;
	using System.Drawing;

	internal sealed class ImageMap
	{
		/// <summary>
		/// Starting capacity only; the list grows past it.
		/// </summary>
		private const int INITIAL_SHAPEBUFFER_SIZE = 1024;

		private readonly List<ShapeArea> _shapeBuffer = new List<ShapeArea>(INITIAL_SHAPEBUFFER_SIZE);
		public void Clear()
		{
			_shapeBuffer.Clear();
		}

		public void AddArea(ShapeArea area)
		{
			_shapeBuffer.Add(area);
		}

		/// <summary>
		/// Exposes the live list, so holders see later additions and Clear.
		/// </summary>
		public IList<ShapeArea> Shapes => _shapeBuffer;
	}

	internal struct ShapeArea
	{
		public readonly RectangleF Bounds;
		public readonly Region Region;
		public readonly IMouseHandler Handler;
		public readonly DrawParams DrawParams;
		public readonly Matrix InvertedTransform;
		public ShapeArea(RectangleF bounds, Region region, IMouseHandler handler, DrawParams drawParams, Matrix invertedTransform)
		{
			Bounds = bounds;
			Region = region;
			Handler = handler;
			DrawParams = drawParams;
			InvertedTransform = invertedTransform;
		}
	}
}

/*
 * Image map area for one chart part, with the ChartParts member name as its Id and a rectangle
 * shape. Each public constructor first runs the private one that sets the Id. It then fills
 * Coordinates from one rectangle, a collection of rectangles, or a flat list of floats.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using GrapeCity.QuaveRen.Diagnostics;
using GrapeCity.QuaveRen.Extensibility.Rendering.Interactivity;
using GrapeCity.QuaveRen.Rendering.Components.Chart;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Items;
using ChartParts = GrapeCity.QuaveRen.Rendering.Components.Chart.Items.ChartParts;

namespace GrapeCity.QuaveRen.ReportsCore.Rendering.Components.Chart.Graphics
{
	/// <summary>
	/// Image map area, always a rectangle. Coordinates holds four floats per rectangle: left, top,
	/// right, bottom.
	/// </summary>
	internal sealed class ChartPartArea : IImageMapArea
	{
		private readonly float[] _coordinates;
		private readonly string _id;

		public int NumberPartChart { get; set; }

		public ChartPartArea(ChartParts partType, RectangleF bounds, int numberPartChart = 0) : this(partType)
		{
			// For example, bounds at (10,20) with size 30x40 give coordinates 10, 20, 40, 60.
			_coordinates = new float[4];
			_coordinates[0] = bounds.Left;
			_coordinates[1] = bounds.Top;
			_coordinates[2] = bounds.Right;
			_coordinates[3] = bounds.Bottom;
			NumberPartChart = numberPartChart;
		}

		public ChartPartArea(ChartParts partType, ICollection<RectangleF> bounds, int numberPartChart = 0) :
			this(partType)
		{
			// If Fail returns, construction ends here with Coordinates null and NumberPartChart 0.
			if (bounds == null)
			{
				DiagContext.Render.Fail("bounds collection is null");
				return;
			}
			NumberPartChart = numberPartChart;
			// Each rectangle takes four slots, so two rectangles give an 8-element array, filled
			// in enumeration order.
			_coordinates = new float[bounds.Count * 4];
			int i = 0;
			foreach (RectangleF b in bounds)
			{
				_coordinates[i] = b.Left;
				_coordinates[i + 1] = b.Top;
				_coordinates[i + 2] = b.Right;
				_coordinates[i + 3] = b.Bottom;
				i += 4;
			}
		}

		public ChartPartArea(ChartParts partType, ICollection<float> bounds, int numberPartChart = 0) :
			this(partType)
		{
			if (bounds == null)
			{
				DiagContext.Render.Fail("bounds collection is null");
				return;
			}
			NumberPartChart = numberPartChart;
			// Values are copied as given, in enumeration order.
			_coordinates = new float[bounds.Count];
			int i = 0;
			foreach (float d in bounds)
			{
				var v = (float) d;
				_coordinates[i] = v;
				++i;
			}
		}

		private ChartPartArea(ChartParts partType)
		{
			// Enum.GetName returns null for a value that is not a defined ChartParts member.
			_id = Enum.GetName(typeof(ChartParts), partType);
		}

		public float[] Coordinates => _coordinates;

		public string Id => _id;

		public ImageMapShape shape => ImageMapShape.Rectangle;
	}
}

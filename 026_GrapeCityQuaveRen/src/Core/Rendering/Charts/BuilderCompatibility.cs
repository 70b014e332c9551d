using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Components.Map;
using GrapeCity.QuaveRen.Rendering.Tools;
using MapUnit = GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map.MapUnit;
using MapDockableSubItem = GrapeCity.QuaveRen.Rendering.Components.Map.MapDockableSubItem;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	internal class DataBoundSpatialElements : MapViewBase<MapDataBoundView>
	{
		public DataBoundSpatialElements(MapDataBoundView definition, IMap map, IExpressionEvaluatorService evaluator) : base(definition, map, evaluator)
		{
		}

		protected override IEnumerable<IMapSpatialElement> GetSpatialElements(MapDataBoundView definition,
			IMap map, IExpressionEvaluatorService evaluator)
		{
			// Only shapes of visible vector layers whose data entry is bound to report data are
			// returned.
			return map.Layers.OfType<MapVectorLayer>().Where(layer => IsLayerVisible(layer)).SelectMany(
				mapVectorLayer =>
				{
					var elements = mapVectorLayer.Elements.ToArray();
					// Data and Elements are paired by position: the i-th data entry describes the
					// i-th element, so both sequences must keep the same order and Data must not
					// be longer than Elements.
					return mapVectorLayer.DataProvider.Data.Select((data, i) => new { Data = data, Element = elements[i] }).Where(x => x.Data.IsDataBound).Select(x => x.Element);
				});
		}
	}

	internal class MapDistanceScaleItem : MapDockableSubItem, IMapDistanceScale
	{
		private readonly System.Lazy<IMapViewport> viewport;
		private readonly Lazy<Color> scaleColor;
		private readonly Lazy<Color> scaleBorderColor;

		public MapDistanceScaleItem(MapDistanceScale scale, IExpressionEvaluatorService evaluator, IStyleFactory styleFactory, IActionFactory actionFactory, Lazy<IMapViewport> viewport, Lazy<double> shadowIntensity)
			: base(scale, evaluator, styleFactory, actionFactory, shadowIntensity)
		{
			// Colours are evaluated once on first use; an empty or missing expression falls back
			// to White fill and DarkGray border.
			scaleColor = new Lazy<Color>(() => evaluator.Evaluate<string>(scale.ScaleColor, "White").ToColor());
			scaleBorderColor = new Lazy<Color>(() => evaluator.Evaluate<string>(scale.ScaleBorderColor, "DarkGray").ToColor());
			this.viewport = viewport;
		}

		private IMapViewport Viewport => viewport.Value;

		public Color ScaleColor => scaleColor.Value;

		public Color ScaleBorderColor => scaleBorderColor.Value;
		public double ScaleFactor => Viewport.ScaleFactor;
	}

	internal static class MapSubItemExtensions
	{
		public static bool IsDocked(this IMapSubItem item)
		{
			return item.MapLocation == null;
		}

		public static bool HasAutoSize(this IMapSubItem item)
		{
			return item.MapSize == null;
		}

		public static System.Drawing.RectangleF GetBounds(this IMapSubItem mapSubItem, System.Drawing.RectangleF containerBounds)
		{
			var isDocked = mapSubItem.IsDocked();
			var left = isDocked ? 0 : mapSubItem.MapLocation.Left;
			var isDocked1 = mapSubItem.IsDocked();
			var top = isDocked1 ? 0 : mapSubItem.MapLocation.Top;
			double num1 = mapSubItem.HasAutoSize() ? 0 : mapSubItem.MapSize.Width;
			double num2 = mapSubItem.HasAutoSize() ? 0 : mapSubItem.MapSize.Height;
			Length length1, length2;
			// A docked item has no location, so it starts at the container's origin (0 percent
			// gives 0).
			if (mapSubItem.IsDocked() || mapSubItem.MapLocation.Unit == MapUnit.Percentage)
			{
				// Percent values are scaled by the container size, which is taken as twips: 50
				// percent of a 2880-wide container gives 1440.
				length1 = Length.FromTwips((float)(containerBounds.Width * (left / 100.0)), Length.Unit.Inches);
				length2 = Length.FromTwips((float)(containerBounds.Height * (top / 100.0)), Length.Unit.Inches);
			}
			else
			{
				length1 = new Length(left, mapSubItem.MapLocation.Unit.ToUnit());
				length2 = new Length(top, mapSubItem.MapLocation.Unit.ToUnit());
			}
			Length length3, length4;
			if (!mapSubItem.HasAutoSize() && mapSubItem.MapSize.Unit != MapUnit.Percentage)
			{
				length3 = new Length(num1, mapSubItem.MapSize.Unit.ToUnit());
				length4 = new Length(num2, mapSubItem.MapSize.Unit.ToUnit());
			}
			else
			{
				// An auto-sized item gets a zero width and height here, since the size falls back
				// to 0 percent.
				length3 = Length.FromTwips((float)(containerBounds.Width * (num1 / 100)), Length.Unit.Inches);
				length4 = Length.FromTwips((float)(containerBounds.Height * (num2 / 100.0)), Length.Unit.Inches);
			}
			// Every part is returned in twips, matching the container bounds.
			return new System.Drawing.RectangleF(length1.ToTwips(), length2.ToTwips(), length3.ToTwips(), length4.ToTwips());
		}

		private static Length.Unit ToUnit(this MapUnit unit)
		{
			switch (unit)
			{
				case MapUnit.Inch:
					return Length.Unit.Inches;
				case MapUnit.Centimeter:
					return Length.Unit.Centimeters;
				case MapUnit.Millimeter:
					return Length.Unit.Millimeters;
				case MapUnit.Pica:
					return Length.Unit.Picas;
				case MapUnit.Point:
					return Length.Unit.Points;
			}
			// Percentage and any other unit without a fixed length are rejected; callers convert
			// percent before calling this.
			throw new ArgumentException(nameof(unit));
		}
	}
}

/*
 * Maps corner radii between on-screen pixels in the smart panel's adorner window and design
 * lengths of a shape's rounding radius, and places and draws the corner grab handles. Both
 * directions scale by the smaller side of the glyph bounds from GetRectangleGlyphBounds against
 * the smaller side of the report item. Corner radius expressions are read through
 * IRoundingRadiusDesigner, compared, and grouped when equal. SetCornersRadius writes back a whole
 * new radius group with one corner replaced.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.Win.Internal;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
	internal sealed class RectangleRoundingsEditorUtils
	{
		public const int HandleSize = 8;
		/// <summary>
		/// Half the handle size, so a handle centred on a point starts this many pixels before it.
		/// </summary>
		public const int HandleOffset = HandleSize / 2;

		/// <summary>
		/// Converts a pixel radius into a design length. The item's smaller side, in twips, is
		/// scaled by radius over the glyph's smaller side. Example: radius 10 px, glyph 100x200 px,
		/// item smaller side 1440 twips gives 144 twips. The result uses the culture's unit.
		/// </summary>
		public static Length ToDesignCornerRadius(SmartPanelBehaviorService behaviorService, ReportItemDesigner designer, int radius)
		{
			var heightValue = designer.ComponentWidth < designer.ComponentHeight ? designer.ComponentWidth : designer.ComponentHeight;
			var bounds = GetRectangleGlyphBounds(behaviorService);
			float min = Math.Min(bounds.Width, bounds.Height);

			return Length.FromTwips(radius / min * heightValue.ToTwips(), GetOriginalUnit());
		}

		/// <summary>
		/// Inverse of ToDesignCornerRadius: the corner's radius as a fraction of the item's smaller
		/// side, times the glyph's smaller side. Example: 144 twips on a 1440-twip side is 0.1,
		/// which on a 100 px glyph gives 10 px.
		/// </summary>
		public static int GetCornerRadius(SmartPanelBehaviorService behaviorService, ReportItemDesigner designer, CornerType cornerType)
		{
			var minSize = Math.Min(designer.ReportItem.Width.ToTwips(), designer.ReportItem.Height.ToTwips());
			//неожиданные размеры двигают хэндлы в странные места, чтобы избежать появления NaN - 
			//наименьший положительный шанс, размер которого не дает заметных артефактов, меняем на 1.
			minSize = minSize == 0 ? 1 : minSize;
			var bounds = GetRectangleGlyphBounds(behaviorService);
			var maxSize = Math.Min(bounds.Width, bounds.Height);
			// The Default expression serves CornerType.All. Any specific corner replaces it just
			// below.
			var radiusEx = designer.Evaluator.EvaluateAsLength(((IRoundingRadiusDesigner)designer).RoundingRadius.Default);
			if (cornerType != CornerType.All)
			{
				var rExpression = GetRadiusExpression((IRoundingRadiusDesigner)designer, cornerType);
				radiusEx = designer.Evaluator.EvaluateAsLength(rExpression);
			}
			var k = radiusEx.ToTwips() / minSize;

			return (int)(maxSize * k);
		}

		/// <summary>
		/// The TopLeft and All handles share a position. The bottom handles sit HandleOffset below
		/// the glyph's bottom edge, and the right handles sit HandleOffset left of its right edge.
		/// An unknown corner type gives Point.Empty.
		/// </summary>
		public static Point GetGrabHandleOrigin(SmartPanelBehaviorService behaviorService, CornerType typeType)
		{
			var bounds = GetRectangleGlyphBounds(behaviorService);
			switch (typeType)
			{
				case CornerType.All:
				case CornerType.TopLeft:
					return new Point(HandleOffset, HandleOffset);
				case CornerType.BottomLeft:
					return new Point(HandleOffset, bounds.Y + bounds.Height + HandleOffset);
				case CornerType.TopRight:
					return new Point(bounds.X + bounds.Width - HandleOffset, HandleOffset);
				case CornerType.BottomRight:
					return new Point(bounds.X + bounds.Width - HandleOffset, bounds.Y + bounds.Height + HandleOffset);
			}

			return Point.Empty;
		}

		/// <summary>
		/// Returns Rectangle.Empty when there is no service or adorner window. Otherwise it takes
		/// the window bounds less one pixel on width and height, then shrinks by HandleSize on the
		/// left and right and by twice that on the top and bottom. Example: 200x100 becomes 199x99,
		/// then 183x67, with X moved 8 and Y moved 16.
		/// </summary>
		public static Rectangle GetRectangleGlyphBounds(SmartPanelBehaviorService behaviorService)
		{
			if (behaviorService == null || behaviorService.AdornerWindowControl == null)
				return Rectangle.Empty;
			var bounds = behaviorService.AdornerWindowControl.Bounds;
			bounds.Width -= 1;
			bounds.Height -= 1;
			bounds.Inflate(-RectangleRoundingsEditorUtils.HandleSize, -RectangleRoundingsEditorUtils.HandleSize * 2);

			return bounds;
		}

		/// <summary>
		/// Orders corners with an empty radius expression before those that have one. Two empty
		/// corners are equal. Otherwise it compares the evaluated lengths.
		/// </summary>
		public static int CompareCorners(ReportComponentDesigner designer, CornerType x, CornerType y)
		{
			var xRadiusEx = GetRadiusExpression(designer as IRoundingRadiusDesigner, x);
			var yRadiusEx = GetRadiusExpression(designer as IRoundingRadiusDesigner, y);

			if (ExpressionUtils.IsEmptyExpression(xRadiusEx) && ExpressionUtils.IsEmptyExpression(yRadiusEx))
			{
				return 0;
			}
			if (ExpressionUtils.IsEmptyExpression(xRadiusEx) && !ExpressionUtils.IsEmptyExpression(yRadiusEx))
			{
				return -1;
			}
			// At this point only y can be empty, so x sorts after it.
			if (ExpressionUtils.IsEmptyExpression(xRadiusEx) || ExpressionUtils.IsEmptyExpression(yRadiusEx))
			{
				return 1;
			}

			var xRadius = designer.Evaluator.EvaluateAsLength(xRadiusEx);
			var yRadius = designer.Evaluator.EvaluateAsLength(yRadiusEx);

			return xRadius.CompareTo(yRadius);
		}

		/// <summary>
		/// CornerType.All, and any other value not listed, falls back to the Default expression.
		/// </summary>
		public static ExpressionInfo GetRadiusExpression(IRoundingRadiusDesigner designer,
			CornerType cornerType)
		{
			ExpressionInfo result = designer.RoundingRadius.Default;
			switch (cornerType)
			{
				case CornerType.TopLeft:
					result = designer.RoundingRadius.TopLeft;
					break;
				case CornerType.TopRight:
					result = designer.RoundingRadius.TopRight;
					break;
				case CornerType.BottomLeft:
					result = designer.RoundingRadius.BottomLeft;
					break;
				case CornerType.BottomRight:
					result = designer.RoundingRadius.BottomRight;
					break;
			}

			return result;
		}

		/// <summary>
		/// Sorts the caller's array in place, then splits it into runs of corners that
		/// CompareCorners treats as equal. i marks the start of the current run, and a run closes
		/// at the last element or before a differing neighbour. Example: TopLeft and TopRight at 5
		/// mm with BottomLeft empty gives [[BottomLeft], [TopLeft, TopRight]]. An empty array gives
		/// an empty list.
		/// </summary>
		public static List<CornerType[]> GetEqualCorners(CornerType[] type, ReportComponentDesigner designer)
		{
			var radiusEx = designer.Evaluator.EvaluateAsLength(((IRoundingRadiusDesigner)designer).RoundingRadius.Default);
			var groups = new List<CornerType[]>();
			Array.Sort(type, (x, y) => CompareCorners(designer, x, y));
			for (int i = 0, j = 0; j < type.Length; j++)
			{
				if (j == type.Length - 1 || CompareCorners(designer, type[i], type[j + 1]) != 0)
				{
					var newType = new CornerType[j - i + 1];
					Array.Copy(type, i, newType, 0, j - i + 1);
					groups.Add(newType);
					i = j + 1;
				}
			}

			return groups;
		}

		/// <summary>
		/// Builds a diamond through the midpoints of the four edges of bounds, going clockwise from
		/// the top centre. The caller owns and disposes the returned path.
		/// </summary>
		public static GraphicsPath CreateHandleGlyphBorder(Rectangle bounds)
		{
			var path = new GraphicsPath();
			path.StartFigure();
			path.AddLine(bounds.X + bounds.Width / 2, bounds.Y, bounds.X + bounds.Width, bounds.Y + bounds.Height / 2);
			path.AddLine(bounds.X + bounds.Width, bounds.Y + bounds.Height / 2, bounds.X + bounds.Width / 2,
				bounds.Y + bounds.Height);
			path.AddLine(bounds.X + bounds.Width / 2, bounds.Y + bounds.Height, bounds.X,
				bounds.Y + bounds.Height / 2);
			path.AddLine(bounds.X, bounds.Y + bounds.Height / 2, bounds.X + bounds.Width / 2, bounds.Y);
			path.CloseFigure();

			return path;
		}

		/// <summary>
		/// Millimeters only when the culture service is present and metric. In every other case,
		/// including a missing service, inches.
		/// </summary>
		public static Length.Unit GetOriginalUnit()
		{
			var dsc = GlobalServices.Instance.GetService(typeof(DesignerCultureService)) as DesignerCultureService;
			if (dsc != null && dsc.IsMetric)
				return Length.Unit.Millimeter;
			return Length.Unit.Inch;
		}

		/// <summary>
		/// Returns the first corner expression, in the order TopLeft, TopRight, BottomLeft,
		/// BottomRight, whose evaluated length is valid and greater than zero. If none qualifies,
		/// it returns Default.
		/// </summary>
		public static ExpressionInfo GetDefaultRadius(ReportComponentDesigner designer)
		{
			var components = (IRoundingRadiusDesigner) designer;
			var minLengthRadius = Length.FromTwips(0, GetOriginalUnit());

			var topLeftRoundingRadius = designer.Evaluator.EvaluateAsLength(components.RoundingRadius.TopLeft);
			if (topLeftRoundingRadius > minLengthRadius && topLeftRoundingRadius.IsValid)
				return components.RoundingRadius.TopLeft;

			var topRightRoundingRadius = designer.Evaluator.EvaluateAsLength(components.RoundingRadius.TopRight);
			if (topRightRoundingRadius > minLengthRadius && topRightRoundingRadius.IsValid)
				return components.RoundingRadius.TopRight;

			var bottomLeftRoundingRadius = designer.Evaluator.EvaluateAsLength(components.RoundingRadius.BottomLeft);
			if (bottomLeftRoundingRadius > minLengthRadius && bottomLeftRoundingRadius.IsValid)
				return components.RoundingRadius.BottomLeft;

			var bottomRightRoundingRadius = designer.Evaluator.EvaluateAsLength(components.RoundingRadius.BottomRight);
			if (bottomRightRoundingRadius > minLengthRadius && bottomRightRoundingRadius.IsValid)
				return components.RoundingRadius.BottomRight;

			return components.RoundingRadius.Default;
		}

		/// <summary>
		/// CornerType.All and any unlisted value map to "Default".
		/// </summary>
		public static string GetCornerPropertyName(CornerType corner)
		{
			switch(corner)
			{
				case CornerType.TopLeft:
					return "TopLeft";
				case CornerType.TopRight:
					return "TopRight";
				case CornerType.BottomLeft:
					return "BottomLeft";
				case CornerType.BottomRight:
					return "BottomRight";
				default:
					return "Default";
			}
		}

		#region CornersRadiusProperty
		/// <summary>
		/// Report items that are not ShapeBase are ignored. A new radius group copies Default and
		/// the other three corners and puts radius in the chosen one. CornerType.All throws.
		/// </summary>
		internal static void SetCornersRadius(IServiceProvider serviceProvider, SmartPanelBehaviorService behaviorService, ReportItemDesigner designer, CornerType corner, ExpressionInfo radius)
        {
            if (!(designer.ReportItem is ShapeBase shape))
				return;
            var roundingRadius = shape.RoundingRadius;

			GrapeCity.QuaveRen.Design.DdrDesigner.Tools.DesignRoundingRadius radiusGroup;
			switch (corner)
			{
				case CornerType.TopLeft:
					radiusGroup = new GrapeCity.QuaveRen.Design.DdrDesigner.Tools.DesignRoundingRadius(roundingRadius.Default, radius, roundingRadius.TopRight, roundingRadius.BottomLeft, roundingRadius.BottomRight);
					break;
				case CornerType.TopRight:
					radiusGroup = new GrapeCity.QuaveRen.Design.DdrDesigner.Tools.DesignRoundingRadius(roundingRadius.Default, roundingRadius.TopLeft, radius, roundingRadius.BottomLeft, roundingRadius.BottomRight);
					break;
				case CornerType.BottomLeft:
					radiusGroup = new GrapeCity.QuaveRen.Design.DdrDesigner.Tools.DesignRoundingRadius(roundingRadius.Default, roundingRadius.TopLeft, roundingRadius.TopRight, radius, roundingRadius.BottomRight);
					break;
				case CornerType.BottomRight:
					radiusGroup = new GrapeCity.QuaveRen.Design.DdrDesigner.Tools.DesignRoundingRadius(roundingRadius.Default, roundingRadius.TopLeft, roundingRadius.TopRight, roundingRadius.BottomLeft, radius);
					break;
				default:
					throw new ArgumentException("corner");
			}
			// The whole RoundingRadius value is replaced through the component property rather
			// than being changed field by field.
			var cfProperty = ComponentProperty.Create(shape, "RoundingRadius");
			cfProperty.SetValue(radiusGroup);
		}
		#endregion
	}
}

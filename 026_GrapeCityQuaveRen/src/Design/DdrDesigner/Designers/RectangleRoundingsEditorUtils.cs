/*
 * Converts corner-rounding radii between the lengths stored on a report shape and pixel distances
 * on the smart panel's adorner window, places the diamond grab handles and writes an edited corner
 * back to the shape. Every pixel calculation starts from GetRectangleGlyphBounds, which is the
 * adorner control's bounds shrunk by the handle size. ToDesignCornerRadius and GetCornerRadius
 * scale by the ratio between the shorter side of those bounds and the shorter side of the report
 * item, so each one undoes the other. Corners are compared by their evaluated radius expressions,
 * with empty expressions ordered first, and GetEqualCorners groups corners that have equal radii.
 */
using System;
using Drawing = System.Drawing;
using System.Drawing.Drawing2D;
using System.Collections.Generic;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
	internal sealed class RectangleRoundingsEditorUtils
	{
		#region Constants
		/// <summary>
		/// Handle edge length in adorner pixels; HandleOffset (4) is half of it and centres a
		/// handle on a point.
		/// </summary>
		public const int HandleSize = 8;
		public const int HandleOffset = HandleSize / 2;
		#endregion

		#region Helper methods
		/// <summary>
		/// Maps a pixel radius to a design Length: radius / shorter glyph side * shorter component
		/// side. Example: radius 20, glyph bounds 200x100 and component 2in x 1in (2880x1440 twips)
		/// give 20/100*1440 = 288 twips, or 0.2in, in the culture's unit.
		/// </summary>
		public static Length ToDesignCornerRadius(SmartPanelBehaviorService behaviorService, ReportItemDesigner designer, int radius)
		{
			Length min = designer.ComponentWidth < designer.ComponentHeight ? designer.ComponentWidth : designer.ComponentHeight;
			System.Drawing.Rectangle rect = GetRectangleGlyphBounds(behaviorService);
			float min2 = Math.Min(rect.Width, rect.Height);
			// radius is an int but min2 is a float, so this is float division and fractions are
			// kept.
			return Length.FromTwips(radius / min2 * min.ToTwips(), GetOriginalUnit());
		}

		/// <summary>
		/// Reverse of ToDesignCornerRadius: evaluated radius in twips / shorter item side in twips
		/// * shorter glyph side, truncated to int. Example: 288 twips on a 1440-twip short side
		/// with a 100-pixel glyph side gives 0.2 * 100 = 20 pixels.
		/// </summary>
		public static int GetCornerRadius(SmartPanelBehaviorService behaviorService, ReportItemDesigner designer, CornerType cornerType)
		{
			float factor = Math.Min(designer.ReportItem.Width.ToTwips(), designer.ReportItem.Height.ToTwips());
			// A zero-width or zero-height item would divide by zero, so the factor falls back to
			// 1.
			factor = factor == 0 ? 1 : factor;
			System.Drawing.Rectangle rect = GetRectangleGlyphBounds(behaviorService);
			float min = Math.Min(rect.Width, rect.Height);

			Length radius = designer.Evaluator.EvaluateAsLength(((IRoundedShapeDesigner)designer).RoundingRadius.Default);
			// All keeps the Default radius, and any other corner reads its own expression.
			if (cornerType != CornerType.All)
			{
				ExpressionInfo radiusExpr = GetRadiusExpression((IRoundedShapeDesigner)designer, cornerType);
				radius = designer.Evaluator.EvaluateAsLength(radiusExpr);
			}

			float k = radius.ToTwips() / factor;
			return (int)(min * k);
		}

		/// <summary>
		/// Handle origins are relative to the adorner window; the left handles use HandleOffset for
		/// X rather than rect.X. With glyph bounds (8,16,200,208), TopRight is (204,4) and
		/// BottomRight is (204,228). An unmatched corner yields Point.Empty.
		/// </summary>
		public static System.Drawing.Point GetGrabHandleOrigin(SmartPanelBehaviorService behaviorService, CornerType typeType)
		{
			System.Drawing.Rectangle rect = GetRectangleGlyphBounds(behaviorService);

			if (typeType == CornerType.All || typeType == CornerType.TopLeft)
			{
				return new System.Drawing.Point(HandleOffset, HandleOffset);
			}

			if (typeType == CornerType.BottomLeft)
			{
				return new System.Drawing.Point(HandleOffset, rect.Y + rect.Height + HandleOffset);
			}

			if (typeType == CornerType.TopRight)
			{
				return new System.Drawing.Point(rect.X + rect.Width - HandleOffset, HandleOffset);
			}

			if (typeType == CornerType.BottomRight)
			{
				return new System.Drawing.Point(rect.X + rect.Width - HandleOffset, rect.Y + rect.Height + HandleOffset);
			}

			return System.Drawing.Point.Empty;
		}

		/// <summary>
		/// A null service, or a disposed one whose control is null, yields Rectangle.Empty, which
		/// later makes the pixel sizes zero.
		/// </summary>
		public static System.Drawing.Rectangle GetRectangleGlyphBounds(SmartPanelBehaviorService behaviorService)
		{
			if (behaviorService == null || behaviorService.AdornerWindowControl == null)
			{
				return System.Drawing.Rectangle.Empty;
			}

			System.Drawing.Rectangle rect = behaviorService.AdornerWindowControl.Bounds;
			// Width and height minus one make Right and Bottom land on the last pixel inside the
			// control.
			rect.Width -= 1;
			rect.Height -= 1;
			// A negative inflate shrinks each side, so width loses 16 and height loses 32. For
			// example, a 217x241 control becomes (8,16,200,208).
			rect.Inflate(-HandleSize, -(HandleSize * 2));
			return rect;
		}

		/// <summary>
		/// Sort comparer: a corner with an empty expression ranks below one with a value, two empty
		/// corners are equal, and otherwise the evaluated Lengths decide.
		/// </summary>
		public static int CompareCorners(ReportComponentDesigner designer, CornerType x, CornerType y)
		{
			ExpressionInfo exprX = GetRadiusExpression(designer as IRoundedShapeDesigner, x);
			ExpressionInfo exprY = GetRadiusExpression(designer as IRoundedShapeDesigner, y);

			if (Utils.IsEmptyExpression(exprX) && Utils.IsEmptyExpression(exprY))
			{
				return 0;
			}
			else if (Utils.IsEmptyExpression(exprX) && !Utils.IsEmptyExpression(exprY))
			{
				return -1;
			}
			else if (!Utils.IsEmptyExpression(exprX) && Utils.IsEmptyExpression(exprY))
			{
				return 1;
			}

			var radiusX = designer.Evaluator.EvaluateAsLength(exprX);
			var radiusY = designer.Evaluator.EvaluateAsLength(exprY);
			return radiusX.CompareTo(radiusY);
		}

		/// <summary>
		/// Falls back to Default for All or any unlisted corner.
		/// </summary>
		public static ExpressionInfo GetRadiusExpression(IRoundedShapeDesigner designer, CornerType cornerType)
		{
			ExpressionInfo exprRadius = designer.RoundingRadius.Default;

			if (cornerType == CornerType.TopLeft)
			{
				exprRadius = designer.RoundingRadius.TopLeft;
			}

			if (cornerType == CornerType.TopRight)
			{
				exprRadius = designer.RoundingRadius.TopRight;
			}

			if (cornerType == CornerType.BottomLeft)
			{
				exprRadius = designer.RoundingRadius.BottomLeft;
			}

			if (cornerType == CornerType.BottomRight)
			{
				exprRadius = designer.RoundingRadius.BottomRight;
			}

			return exprRadius;
		}

		/// <summary>
		/// Sorts the caller's array in place, then cuts it into runs where each element compares
		/// equal to the run's first element. Example: TL=0.2in, TR empty, BL=0.2in, BR=0.1in gives
		/// [TR], [BR], [TL,BL]. Array.Sort is unstable, so the order inside a group is not fixed.
		/// </summary>
		public static List<CornerType[]> GetEqualCorners(CornerType[] type, ReportComponentDesigner designer)
		{
			//group similar values
			designer.Evaluator.EvaluateAsLength(((IRoundedShapeDesigner)designer).RoundingRadius.Default);
			List<CornerType[]> newTypeArray = new List<CornerType[]>();
			Array.Sort(type, delegate(CornerType x, CornerType y)
			                 {
			                 	return CompareCorners(designer, x, y);
			                 });

			int firstIndex = 0;
			int lastIndex = 0;
			do
			{
				lastIndex += 1;
				// The length test comes first, so the short-circuit stops type[lastIndex] from
				// being read past the end when the last run is closed.
				if (lastIndex == type.Length || CompareCorners(designer, type[firstIndex], type[lastIndex]) != 0)
				{
					CornerType[] corners = new CornerType[lastIndex - firstIndex];
					Array.Copy(type, firstIndex, corners, 0, lastIndex - firstIndex);
					newTypeArray.Add(corners);
					firstIndex = lastIndex;
				}
			} while (lastIndex < type.Length);
			return newTypeArray;
		} 
		#endregion

		#region Handles creation methods
		/// <summary>
		/// Diamond whose vertices are the midpoints of the bounds' edges, drawn top, right, bottom,
		/// left and then closed.
		/// </summary>
		public static GraphicsPath CreateHandleGlyphBorder(System.Drawing.Rectangle bounds)
		{
			GraphicsPath gp = new GraphicsPath();
			gp.StartFigure();
			int x = bounds.X + bounds.Width/2;
			int y = bounds.Y;

			gp.AddLine(x, y, bounds.X + bounds.Width, bounds.Y + bounds.Height/2);
			gp.AddLine(bounds.X + bounds.Width, bounds.Y + bounds.Height/2, bounds.X + bounds.Width/2,
				bounds.Y + bounds.Height);
			gp.AddLine(bounds.X + bounds.Width/2, bounds.Y + bounds.Height, bounds.X, bounds.Y + bounds.Height/2);
			gp.AddLine(bounds.X, bounds.Y + bounds.Height/2, bounds.X + bounds.Width/2, bounds.Y);
			gp.CloseFigure();
			return gp;
		}

		/// <summary>
		/// Gets default Length.Unit depend on varied culture
		/// </summary>
		/// <returns>Default Length.Unit depend on varied culture</returns>
		public static Length.Unit GetOriginalUnit()
		{
			// When the culture service is unavailable the unit falls back to inches.
			var cultureService = GlobalServices.Instance.GetService(
				typeof(DesignerCultureService)) as DesignerCultureService;
			return cultureService != null && cultureService.IsMetric ? Length.Unit.Centimeters : Length.Unit.Inches;
		}

		/// <summary>
		/// Returns the first corner, in the order TL, TR, BL, BR, whose evaluated radius is valid
		/// and above zero. If there is none, it returns the Default expression.
		/// </summary>
		public static ExpressionInfo GetDefaultRadius(ReportComponentDesigner designer)
		{
			IRoundedShapeDesigner iDesigner = (IRoundedShapeDesigner)designer;
			Length topLeft = designer.Evaluator.EvaluateAsLength(iDesigner.RoundingRadius.TopLeft);
			Length zero = Length.FromTwips(0, GetOriginalUnit());

			if (topLeft > zero && topLeft.IsValid)
			{
				return iDesigner.RoundingRadius.TopLeft;
			}

			Length topRight = designer.Evaluator.EvaluateAsLength(iDesigner.RoundingRadius.TopRight);
			if (topRight > zero && topRight.IsValid)
			{
				return iDesigner.RoundingRadius.TopRight;
			}

			Length bottomLeft = designer.Evaluator.EvaluateAsLength(iDesigner.RoundingRadius.BottomLeft);
			if (bottomLeft > zero && bottomLeft.IsValid)
			{
				return iDesigner.RoundingRadius.BottomLeft;
			}

			Length bottomRight = designer.Evaluator.EvaluateAsLength(iDesigner.RoundingRadius.BottomRight);
			if (bottomRight > zero && bottomRight.IsValid)
			{
				return iDesigner.RoundingRadius.BottomRight;
			}

			return iDesigner.RoundingRadius.Default;
		} 

		/// <summary>
		/// All, and any other value, map to "Default".
		/// </summary>
		public static string GetCornerPropertyName(CornerType corner)
		{
			switch (corner)
			{
				case CornerType.TopLeft:
				{
					return "TopLeft";
				}
				case CornerType.TopRight:
				{
					return "TopRight";
				}
				case CornerType.BottomLeft:
				{
					return "BottomLeft";
				}
				case CornerType.BottomRight:
				{
					return "BottomRight";
				}
				default:
				{
					return "Default";
				}
			}
		}
		#endregion

		/// <summary>
		/// Leaves the shape untouched when the report item is not a ShapeBase. Otherwise it copies
		/// the four unchanged radii, replaces one corner and assigns the whole RoundingRadius
		/// through ComponentProperty. All is rejected with ArgumentException.
		/// </summary>
		internal static void SetCornersRadius(IServiceProvider serviceProvider, SmartPanelBehaviorService behaviorService, ReportItemDesigner designer, CornerType corner, ExpressionInfo radius)
		{
			var designItem = designer.ReportItem as ShapeBase;
			if (designItem == null)
			{
				return;
			}

			RoundingRadius rounding = designItem.RoundingRadius;
			DesignRoundingRadius value;
			switch (corner)
			{
				case CornerType.TopLeft:
				{
					value = new DesignRoundingRadius(rounding.Default, radius, rounding.TopRight, rounding.BottomLeft, rounding.BottomRight);
					break;
				}
				case CornerType.TopRight:
				{
					value = new DesignRoundingRadius(rounding.Default, rounding.TopLeft, radius, rounding.BottomLeft, rounding.BottomRight);
					break;
				}
				case CornerType.BottomLeft:
				{
					value = new DesignRoundingRadius(rounding.Default, rounding.TopLeft, rounding.TopRight, radius, rounding.BottomRight);
					break;
				}
				case CornerType.BottomRight:
				{
					value = new DesignRoundingRadius(rounding.Default, rounding.TopLeft, rounding.TopRight, rounding.BottomLeft, radius);
					break;
				}
				default:
				{
					throw new ArgumentException("corner");	
				}
			}

			var property = ComponentProperty.Create(designItem, "RoundingRadius");
			property.SetValue(value);
		}
	}
}

/*
 * Static helpers for editing rounded corners on Shape and CrossSectionBox controls. They read each
 * corner's radius, falling back to Default, and convert between model units and pixels of the
 * adorner glyph. They also place grab handles, group corners that share a radius, and write one
 * corner back through ComponentProperty. Shape radii scale by the glyph's smaller side divided by
 * 200. Cross-box radii scale by a maximum radius taken from the control's section bounds times
 * dpiX, clamped to 0.1 through 1000. SetCornersRadius with transform is the inverse of
 * GetCornerRadius.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq.Expressions;
using GrapeCity.QuaveRen.Design.ArDesigner.Designers;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.Win.Internal;
using GrapeCity.QuaveRen.SectionReportModel;

namespace GrapeCity.QuaveRen.Design.ArDesigner.SmartDialog.Rectangle
{
	internal sealed class RectangleRoundingsEditorUtils
	{
		/// <summary>
		/// HandleOffset is half the handle size (4), which centers a handle on its origin point.
		/// </summary>
		public const int HandleSize = 8;
		public const int HandleOffset = HandleSize/2;

		/// <summary>
		/// Pulls the member name out of a lambda such as () =&gt; shape.RoundingRadius. It throws
		/// unless the lambda body is a member access.
		/// </summary>
		private static string GetPropertyName<T>(Expression<Func<T>> propertyLambda)
		{
			var me = propertyLambda.Body as MemberExpression;

			if(me == null)
			{
				throw new ArgumentException("Valid lambda-expression required (e.g. '() => object.Property')");
			}

			return me.Member.Name;
		}

		/// <summary>
		/// Gets a corner radius of Rectangle or its units.
		/// </summary>
		/// <param name="cornerType">Corner that we are interested in.</param>
		public static int GetCornerRadius(IServiceProvider serviceProvider, SmartPanelBehaviorService behaviorService, ReportControlDesigner designer, CornerType cornerType)
		{
			// Converts the stored radius to glyph pixels. For a Shape with glyph bounds of 100x60,
			// size is 60 and the scale is 0.3, so a radius of 50 becomes 15 pixels.
			var rectangle = GetRectangleGlyphBounds(behaviorService);

			var size = Math.Min(rectangle.Width, rectangle.Height);
			var cornersRadius = GetCornersRadius(designer);
			// For All, only Default is used and per-corner overrides are ignored.
			var radius = cornerType == CornerType.All ? cornersRadius.Default.GetValueOrDefault() : GetRadius(cornersRadius, cornerType);

			// The type check comes after the radius lookup; any control other than these two
			// throws.
			if(designer.Control is CrossSectionBox ==false && designer.Control is Shape==false)
				throw new ArgumentException("designer");
			float transformation = size / 200f;
			//Cross box has units 0..1000.
			if(designer.Control is CrossSectionBox)
			{
				// For a cross box, the radius is capped at half the maximum radius, and the scale
				// becomes size divided by that maximum.
				var maxRadius = GetCrossBoxMaxRadius(serviceProvider, designer);
				radius = Math.Min(maxRadius / 2f, radius);
				transformation = size / maxRadius;
			}

			return (int)(radius * transformation);
		}

		/// <summary>
		/// Takes the smaller side of the control's bounds on its section surface, multiplies it by
		/// dpiX and clamps the result to [0.1, 1000]. For example, bounds of 1.5 by 0.5 with dpiX
		/// 96 give 48. If no root ReportDesigner is found, it starts from 0.1. The control's parent
		/// is cast to Section.
		/// </summary>
		internal static float GetCrossBoxMaxRadius(IServiceProvider serviceProvider, ReportControlDesigner designer)
		{
			float size = 0.1f;
			if(serviceProvider.GetService(typeof (IDesignerHost)) is IDesignerHost host && host.GetDesigner(host.RootComponent) is GrapeCity.QuaveRen.Design.ArDesigner.ReportDesigner.ReportDesigner designerObject)
			{
				var bounds = designerObject.DesignerSurfaceView.GetSectionSurface((Section) designer.Control.Parent).GetControlItem(designer.Control).Bounds;
				size = Math.Min(bounds.Width, bounds.Height);
			}
			return Math.Min(1000 , Math.Max(0.1f, size * ViewSettings.dpiX));
		}

		public static Point GetGrabHandleOrigin(SmartPanelBehaviorService behaviorService, CornerType typeType)
		{
			var bounds = GetRectangleGlyphBounds(behaviorService);

			// All and TopLeft share the same origin. Bottom handles sit HandleOffset below the
			// glyph's bottom edge, and right handles sit HandleOffset inside its right edge. An
			// unlisted corner gives Point.Empty.
			switch(typeType)
			{
				case CornerType.All:
					return new Point(HandleOffset, HandleOffset);
				case CornerType.TopLeft:
					return new Point(HandleOffset, HandleOffset);
				case CornerType.BottomLeft:
					return new Point(HandleOffset, bounds.Y + bounds.Height + HandleOffset);
				case CornerType.TopRight:
					return new Point(bounds.X + bounds.Width - HandleOffset, HandleOffset);
				case CornerType.BottomRight:
					return new Point(bounds.X + bounds.Width - HandleOffset, bounds.Y + bounds.Height + HandleOffset);
				default:
					return Point.Empty;
			}
		}

		/// <summary>
		/// Gets a rectangle glyph bounds without the size of a grab handle. I.e. this is the size of an shape control.
		/// </summary>
		public static System.Drawing.Rectangle GetRectangleGlyphBounds(SmartPanelBehaviorService behaviorService)
		{
			// Starting from the adorner window's bounds, it removes one pixel from each dimension,
			// then Inflate moves X in by 8 and Y in by 16. That shrinks the width by 16 and the
			// height by 32, so 120x80 becomes 103x47. With no adorner window, it returns an empty
			// rectangle.
			if(behaviorService != null && behaviorService.AdornerWindowControl != null)
			{
				var bounds = behaviorService.AdornerWindowControl.Bounds;//active control bounds.
				bounds.Width -= 1;
				bounds.Height -= 1;
				bounds.Inflate(-HandleSize, -HandleSize*2);
				return bounds;
			}
			return System.Drawing.Rectangle.Empty;
		}

		public static int CompareCorners(ReportControlDesigner designer, CornerType x, CornerType y)
		{
			// Compares the effective radii, so a corner without its own value compares as Default.
			var xR = GetRadius(GetCornersRadius(designer), x);
			var yR = GetRadius(GetCornersRadius(designer), y);
			return xR.CompareTo(yR);
		}

		public static float GetRadius(GrapeCity.QuaveRen.Controls.CornersRadius cornersRadius, CornerType cornerType)
		{
			// A missing Default counts as 0, and each corner overrides it only when that corner
			// has a value.
			float retVal = cornersRadius.Default.GetValueOrDefault();
			if (cornerType != CornerType.All)
			{
				switch (cornerType)
				{
					case CornerType.TopLeft :
						retVal = cornersRadius.TopLeft.HasValue ? cornersRadius.TopLeft.GetValueOrDefault() : retVal;
						break;
					case CornerType.TopRight :
						retVal = cornersRadius.TopRight.HasValue ? cornersRadius.TopRight.GetValueOrDefault() : retVal;
						break;
					case CornerType.BottomLeft :
						retVal = cornersRadius.BottomLeft.HasValue ? cornersRadius.BottomLeft.GetValueOrDefault() : retVal;
						break;
					case CornerType.BottomRight :
						retVal = cornersRadius.BottomRight.HasValue ? cornersRadius.BottomRight.GetValueOrDefault() : retVal;
						break;
				}
			}
			return retVal;
		}

		public static List<CornerType[]> GetEqualCorners(CornerType[] type, ReportControlDesigner designer)
		{
			var retVal = new List<CornerType[]>();
			// Sorts the caller's array in place by effective radius. The runs of equal radius that
			// follow become the groups, in ascending order of radius. For example, with TopLeft=5,
			// TopRight unset, Default 5 and BottomLeft 10, the groups are [TopLeft, TopRight] and
			// [BottomLeft]. An empty input gives an empty list.
			Array.Sort(type, (x,y) => CompareCorners(designer, x, y));
			for(var i=0;i<type.Length;)
			{
				var k = i+1;
				// The empty body is intended: k only advances while the next corner's radius
				// equals the run's first one.
				for (; k != type.Length && CompareCorners(designer, type[i], type[k]) == 0; ++k) ;
				var arr = new CornerType[k - i];
				Array.Copy(type, i, arr, 0, k-i);
				retVal.Add(arr);
				i = k;
			}
			return retVal;
		}

		public static GraphicsPath CreateHandleGlyphBorder(System.Drawing.Rectangle bounds)
		{
			// Draws a closed diamond through the midpoints of the four edges. GraphicsPath is
			// IDisposable, so the caller owns the returned path.
			var border = new GraphicsPath();
			border.StartFigure();
			border.AddLine(bounds.X + bounds.Width / 2, bounds.Y, bounds.X + bounds.Width, bounds.Y + bounds.Height / 2);
			border.AddLine(bounds.X + bounds.Width, bounds.Y + bounds.Height / 2, bounds.X + bounds.Width / 2, bounds.Y + bounds.Height);
			border.AddLine(bounds.X + bounds.Width / 2, bounds.Y + bounds.Height, bounds.X, bounds.Y + bounds.Height / 2);
			border.AddLine(bounds.X, bounds.Y + bounds.Height / 2, bounds.X + bounds.Width / 2, bounds.Y);
			border.CloseFigure();
			return border;
		}

		internal static void SetCornersRadius(IServiceProvider serviceProvider, SmartPanelBehaviorService behaviorService, ReportControlDesigner designer, CornerType corner, float radius, bool transform)
		{
			var shape = designer.Control as Shape;
			var crossBox = designer.Control as CrossSectionBox;
			// Other control types return silently here, whereas GetCornerRadius throws for them.
			if(shape == null && crossBox == null)
				return;

			var sh = shape != null ? shape.RoundingRadius : crossBox.Radius;
			// With transform set, the radius arrives in pixels and is converted back to model
			// units. For a Shape with size 60, 15 pixels becomes 15*200/60 = 50, capped at 100.
			// For a cross box, it becomes radius times the maximum radius divided by size, capped
			// at 1000.
			if(transform)
			{
				var rect = GetRectangleGlyphBounds(behaviorService);
				var size = Math.Min(rect.Width, rect.Height);
				if(crossBox != null)
				{
					var maxRadius = GetCrossBoxMaxRadius(serviceProvider, designer);
					//cross box as units [0 .. 1000]
					radius = Math.Min(1000, radius * maxRadius / size);
				}
				else
				{
					//shape has units [0 .. 100]
					radius = Math.Min(100, radius * 200f / size);
				}
			}

			GrapeCity.QuaveRen.Controls.CornersRadius res;
			// Each branch copies Default and the other three corners, replacing only the edited
			// one. All is rejected because a single corner is required.
			switch(corner)
			{
				case CornerType.TopLeft:
					res = new GrapeCity.QuaveRen.Controls.CornersRadius(sh.Default) {TopLeft = radius, TopRight = sh.TopRight, BottomLeft = sh.BottomLeft, BottomRight = sh.BottomRight};
					break;
				case CornerType.TopRight:
					res = new GrapeCity.QuaveRen.Controls.CornersRadius(sh.Default) {TopLeft = sh.TopLeft, TopRight = radius, BottomLeft = sh.BottomLeft, BottomRight = sh.BottomRight};
					break;
				case CornerType.BottomLeft:
					res = new GrapeCity.QuaveRen.Controls.CornersRadius(sh.Default) {TopLeft = sh.TopLeft, TopRight = sh.TopRight, BottomLeft = radius, BottomRight = sh.BottomRight};
					break;
				case CornerType.BottomRight:
					res = new GrapeCity.QuaveRen.Controls.CornersRadius(sh.Default) {TopLeft = sh.TopLeft, TopRight = sh.TopRight, BottomLeft = sh.BottomLeft, BottomRight = radius};
					break;
				case CornerType.All:
					throw new ArgumentException("corner");
				default:
					throw new ArgumentException("corner");
			}

			GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls.ComponentProperty property = null;
			string propertyName = null;
			// The property name comes from a lambda, so it tracks the real member name when
			// ComponentProperty writes the new value.
			if(shape != null)
			{
				propertyName = GetPropertyName((() => shape.RoundingRadius));
				property = GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls.ComponentProperty.Create(shape, propertyName);
			}
			if(crossBox != null)
			{
				propertyName = GetPropertyName((() => crossBox.Radius));
				property = GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls.ComponentProperty.Create(crossBox, propertyName);
			}

			if(propertyName != null)
			{
				property.SetValue(res);
			}
			else
			{
				throw new ArgumentException("Property hasn't been set. Please check that designer.Control is either Shape or CrossSectionBox.");
			}
		}

		internal static GrapeCity.QuaveRen.Controls.CornersRadius GetCornersRadius(ReportControlDesigner designer)
		{
			// For any other control, this returns default(CornersRadius).
			if(designer.Control is Shape shape)
				return shape.RoundingRadius;
			if(designer.Control is CrossSectionBox crossBox)
				return crossBox.Radius;
			return default;
		}

		public static float GetDefaultRadius(ReportControlDesigner designer)
		{
			var cornersRadius = GetCornersRadius(designer);

			var topLeft = cornersRadius.TopLeft;
			var topRight = cornersRadius.TopRight;
			var bottomLeft = cornersRadius.BottomLeft;
			var bottomRight = cornersRadius.BottomRight;
			var def = cornersRadius.Default;

			// Returns the first corner that has a value, checked in the order TopLeft, TopRight,
			// BottomLeft, BottomRight. If none has one, it returns Default, or 0 when Default is
			// also missing.
			if(topLeft.HasValue)
				return (float)topLeft.Value;
			if(topRight.HasValue)
				return (float)topRight.Value;
			if(bottomLeft.HasValue)
				return (float)bottomLeft.Value;
			if(bottomRight.HasValue)
				return (float)bottomRight.Value;
			return def.GetValueOrDefault();
		}
	}
}

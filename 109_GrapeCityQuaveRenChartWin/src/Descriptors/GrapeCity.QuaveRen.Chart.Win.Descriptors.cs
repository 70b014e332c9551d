/*
 * Supplies product identity strings, sends resource lookups through a culture-aware
 * ResourceManager subclass, and implements a chart drawing canvas on top of System.Drawing.
 * ProductInfo computes its values once, in its static constructor, from the assembly's version and
 * name. ResourceBinder.ApplyResourceManager installs a ResourceBinder into a type's static
 * resource field. After that, GetString and GetObject try embedded per-culture resource sets when
 * no satellite assembly serves the culture, and otherwise use the base lookup. CanvasGdi forwards
 * drawing calls to a Graphics object. Between RegisteredDrawStart and RegisteredDrawEnd it also
 * unions each shape it draws into one region, so callers can learn the area that was covered.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Resources;
using System.Threading;
using System.Linq;
using System.Globalization;
using GrapeCity.QuaveRen.Chart.Win.Descriptors;
namespace GrapeCity.QuaveRen.Chart.Win.Descriptors
{
	internal static class ProductInfo
	{
		public static string MajorVersion;
		public static string CompanyName;
		public static string QuaveRenKey;
		public const string SoftwareKeyPrefix = "SOFTWARE\\";
		/// <summary>
		/// Runs once, before the first use of any ProductInfo member, so the three static fields
		/// are filled before they are read.
		/// </summary>
		static ProductInfo()
		{
			int majorVersion = typeof(ProductInfo).Assembly.GetName().Version.Major;
			MajorVersion = majorVersion.ToString();
			// Takes the text before the first dot of the executing assembly's full name; for a
			// full name "A.B.C, Version=..." this yields "A".
			CompanyName = System.Reflection.Assembly.GetExecutingAssembly().FullName.Split('.')[0];
			// The key is the company segment, then a fixed resource string, then the major version
			// number as text.
			QuaveRenKey = CompanyName + ResourceKeys.GetString(20930) + MajorVersion;
		}
	}
}
namespace GrapeCity.QuaveRen.Chart.Win.Descriptors
{
	/// <summary>
	/// A ResourceManager that first looks for per-culture .resources sets embedded in the main
	/// assembly, for cultures whose satellite assembly does not provide them. Results of both
	/// checks are cached per culture key in thread-safe dictionaries.
	/// </summary>
	internal sealed class ResourceBinder : ResourceManager
	{
		/// <summary>
		/// Every binder path is gated on this: off Windows, ApplyResourceManager does nothing and
		/// HasSatelliteResources always reports false.
		/// </summary>
		private static readonly bool IsWindows = Environment.OSVersion.Platform == PlatformID.Win32NT;
		private readonly ConcurrentDictionary<string, bool> satelliteResourceCache = new ConcurrentDictionary<string, bool>();
		private readonly ConcurrentDictionary<string, ResourceManager> resourceManagerCache = new ConcurrentDictionary<string, ResourceManager>();
		/// <summary>
		/// Replaces the ResourceManager held by a type's static field with a ResourceBinder that
		/// has the same base name and assembly. Throws ArgumentOutOfRangeException if the type has
		/// neither the expected property nor the expected non-public static field.
		/// </summary>
		public static void ApplyResourceManager(Type type)
		{
			if (!IsWindows)
			{
				return;
			}
			BindingFlags flags = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
			// Looks up the property by a fixed name first; if that fails, takes the first static
			// property typed ResourceManager.
			PropertyInfo property = type.GetProperty(ResourceKeys.GetString(20947), flags) ?? type.GetProperties(flags).FirstOrDefault((PropertyInfo candidate) => candidate.PropertyType == typeof(ResourceManager));
			if (property == null)
			{
				throw new ArgumentOutOfRangeException(ResourceKeys.GetString(20899), ResourceKeys.GetString(20916) + type.Name + ResourceKeys.GetString(20869));
			}
			FieldInfo field = type.GetField(ResourceKeys.GetString(20854), BindingFlags.Static | BindingFlags.NonPublic);
			if (field == null)
			{
				throw new ArgumentOutOfRangeException(ResourceKeys.GetString(20899), ResourceKeys.GetString(20916) + type.Name + ResourceKeys.GetString(20802));
			}
			// Reads the current manager through the property, so its BaseName can be reused for
			// the binder.
			ResourceManager resourceManager = (ResourceManager)property.GetValue(null);
			// Stops repeated calls from wrapping a binder inside another binder.
			if (resourceManager is ResourceBinder)
			{
				return;
			}
			ResourceBinder binder = new ResourceBinder(resourceManager.BaseName, type.Assembly);
			field.SetValue(null, binder);
		}
		public static void ApplyResourceManagers(params Type[] types)
		{
			for (int index = 0; index < types.Length; index++)
			{
				ApplyResourceManager(types[index]);
			}
		}
		internal ResourceBinder(string baseName, Assembly assembly) : base(baseName, assembly)
		{
		}
		public override string GetString(string name, CultureInfo culture)
		{
			// When a satellite assembly already carries the culture's resources, no custom manager
			// is used and the base lookup handles the name. Otherwise the call may replace a null
			// culture with the resolved one, which the base fallback then also receives.
			ResourceManager resourceManager = HasSatelliteResources(culture) ? null : GetCultureResourceManager(ref culture);
			string result = resourceManager?.GetString(name);
			// A missing name or a missing embedded set both fall through to the standard
			// ResourceManager lookup.
			if (result == null)
			{
				result = base.GetString(name, culture);
			}
			return result;
		}
		public override object GetObject(string name, CultureInfo culture)
		{
			ResourceManager resourceManager = HasSatelliteResources(culture) ? null : GetCultureResourceManager(ref culture);
			object result = resourceManager?.GetObject(name);
			if (result == null)
			{
				result = base.GetObject(name, culture);
			}
			return result;
		}
		/// <summary>
		/// Resolves a culture to an embedded ResourceManager, trying the culture's own key and
		/// then, for specific cultures only, its parent's key. Returns null when neither exists.
		/// </summary>
		private ResourceManager GetCultureResourceManager(ref CultureInfo culture)
		{
			if (culture == null)
			{
				culture = (Thread.CurrentThread.CurrentUICulture ?? new CultureInfo(ResourceKeys.GetString(20746)));
			}
			// Only successes are cached, so a culture with no embedded set rescans the manifest
			// names on every call.
			if (resourceManagerCache.TryGetValue(GetCultureKey(culture), out ResourceManager resourceManager))
			{
				return resourceManager;
			}
			if (TryCreateResourceManager(culture, BaseName + ResourceKeys.GetString(20748) + GetCultureKey(culture), out resourceManager))
			{
				return resourceManager;
			}
			// Neutral cultures get no parent attempt; resourceManager is already null here because
			// the failed attempt set it.
			if (culture.IsNeutralCulture)
			{
				return resourceManager;
			}
			// The parent's manager is cached under the child culture's key, so later calls for
			// that specific culture hit the cache directly.
			TryCreateResourceManager(culture, BaseName + ResourceKeys.GetString(20748) + GetCultureKey(culture.Parent), out resourceManager);
			return resourceManager;
		}
		/// <summary>
		/// Substitutes one fixed culture name, compared case-insensitively, with another fixed key;
		/// every other culture name is returned unchanged.
		/// </summary>
		private static string GetCultureKey(CultureInfo culture)
		{
			string name = culture.Name;
			if (name.Equals(ResourceKeys.GetString(20738), StringComparison.InvariantCultureIgnoreCase))
			{
				return ResourceKeys.GetString(20762);
			}
			return name;
		}
		/// <summary>
		/// Reports whether the culture's satellite assembly contains a resource name that starts
		/// with BaseName and ends with a fixed suffix. Results are cached per culture key.
		/// </summary>
		private bool HasSatelliteResources(CultureInfo culture)
		{
			if (!IsWindows)
			{
				return false;
			}
			if (culture == null)
			{
				culture = Thread.CurrentThread.CurrentUICulture ?? new CultureInfo(ResourceKeys.GetString(20764));
			}
			// One fixed culture name and the invariant culture are never treated as having
			// satellite resources.
			if (culture.Name == ResourceKeys.GetString(20764) || culture == CultureInfo.InvariantCulture)
			{
				return false;
			}
			bool result;
			if (satelliteResourceCache.TryGetValue(GetCultureKey(culture), out result))
			{
				return result;
			}
			try
			{
				// GetSatelliteAssembly throws when no satellite exists for the culture, which
				// sends control to the catch block.
				result = MainAssembly.GetSatelliteAssembly(culture).GetManifestResourceNames().Any((string resourceName) => resourceName.EndsWith(ResourceKeys.GetString(20720)) && resourceName.StartsWith(BaseName));
			}
			catch
			{
				// Falls back to the parent culture for specific cultures. The recursion ends
				// because the parent chain reaches the invariant culture, which returns false
				// above.
				result = (!culture.IsNeutralCulture && HasSatelliteResources(culture.Parent));
			}
			// TryAdd keeps the first value if two threads compute the same key at once.
			satelliteResourceCache.TryAdd(GetCultureKey(culture), result);
			return result;
		}
		/// <summary>
		/// Finds the first manifest resource name that starts with namePrefix and ends with a fixed
		/// suffix, both compared case-insensitively. It builds a manager from that name and caches
		/// it under the culture's key.
		/// </summary>
		private bool TryCreateResourceManager(CultureInfo culture, string namePrefix, out ResourceManager resourceManager)
		{
			string text = MainAssembly.GetManifestResourceNames().FirstOrDefault((string resourceName) => resourceName.StartsWith(namePrefix, StringComparison.InvariantCultureIgnoreCase) && resourceName.EndsWith(ResourceKeys.GetString(20799), StringComparison.InvariantCultureIgnoreCase));
			if (text == null)
			{
				resourceManager = null;
				return false;
			}
			// Cuts a trailing suffix off the resource name to get the base name that the
			// ResourceManager constructor expects.
			string path = text.Remove(text.Length - ResourceKeys.GetString(20758).Length);
			resourceManager = new ResourceManager(path, MainAssembly);
			resourceManagerCache.TryAdd(GetCultureKey(culture), resourceManager);
			return true;
		}
	}
}
namespace GrapeCity.QuaveRen.Chart.Graphics.Devices
{
	/// <summary>
	/// Draws through a System.Drawing.Graphics object that it does not own or dispose. Anti-alias
	/// settings are kept on a stack. While registeredRegion is non-null, each drawn shape or text
	/// box is added to it.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class CanvasGdi : Canvas
	{
		private readonly System.Drawing.Graphics graphics;
		private AntiAliasMode antiAliasMode;
		/// <summary>
		/// Non-null only between RegisteredDrawStart and RegisteredDrawEnd; every draw method
		/// checks it before adding its shape.
		/// </summary>
		private GrapeCity.QuaveRen.Chart.Drawing.Region registeredRegion;
		private readonly Stack<AntiAliasMode> antiAliasModes = new Stack<AntiAliasMode>();
		[EditorBrowsable(EditorBrowsableState.Never)]
		public CanvasGdi(System.Drawing.Graphics g)
		{
			graphics = g;
			// Sets the starting Graphics smoothing and text hints through the property setter
			// rather than only the field.
			CurrentAntiAliasMode = AntiAliasMode.Normal;
		}
		public override void SetClip(System.Drawing.RectangleF rect)
		{
			graphics.SetClip(rect);
		}
		public override void ResetClip()
		{
			graphics.ResetClip();
		}
		/// <summary>
		/// Strokes that CreatePen rejects (no style, zero width, fully transparent) draw nothing
		/// and register no region.
		/// </summary>
		public override void DrawPolyline(System.Drawing.PointF[] polyline, System.Drawing.Color color, int width, LineStyle style, bool isClosed, bool isCentered, GrapeCity.QuaveRen.Chart.Core.Objects.LineJoin lineJoin)
		{
			using (System.Drawing.Pen pen = CreatePen(color, width, style, isCentered, ToGdiLineJoin(lineJoin)))
			{
				if (pen == null)
				{
					return;
				}
				// A closed figure is drawn and registered as a polygon, without the distinct-point
				// check used for open lines.
				if (isClosed)
				{
					using (pen)
					{
						graphics.DrawPolygon(pen, polyline);
					}
					if (registeredRegion != null)
					{
						using (GrapeCity.QuaveRen.Chart.Drawing.Drawing2D.GraphicsPath graphicsPath = new GrapeCity.QuaveRen.Chart.Drawing.Drawing2D.GraphicsPath())
						{
							graphicsPath.AddPolygon(polyline);
							registeredRegion.Union(graphicsPath);
						}
					}
					return;
				}
				// An open line needs at least two distinct points; for example, [(1,1),(1,1)]
				// draws nothing.
				if (polyline.Distinct().ToArray().Length < 2)
				{
					return;
				}
				using (pen)
				{
					// Polylines of up to 8125 points go to DrawLines; longer ones are added to a
					// GraphicsPath and drawn with DrawPath.
					if (polyline.Length <= 8125)
					{
						graphics.DrawLines(pen, polyline);
					}
					else
					{
						using (System.Drawing.Drawing2D.GraphicsPath linePath = new System.Drawing.Drawing2D.GraphicsPath())
						{
							linePath.AddLines(polyline);
							graphics.DrawPath(pen, linePath);
						}
					}
					if (registeredRegion != null)
					{
						using (GrapeCity.QuaveRen.Chart.Drawing.Drawing2D.GraphicsPath graphicsPath2 = new GrapeCity.QuaveRen.Chart.Drawing.Drawing2D.GraphicsPath())
						{
							graphicsPath2.AddLines(polyline);
							// Widening turns the zero-area line into a band, so the registered
							// region actually covers the stroke.
							graphicsPath2.Widen(2f);
							registeredRegion.Union(graphicsPath2);
						}
					}
				}
			}
		}
		public override void DrawLine(System.Drawing.PointF p1, System.Drawing.PointF p2, System.Drawing.Color color)
		{
			using (System.Drawing.Pen pen = new System.Drawing.Pen(color))
			{
				graphics.DrawLine(pen, p1, p2);
			}
		}
		/// <summary>
		/// Maps each known join one-to-one; any other value becomes Round.
		/// </summary>
		private static System.Drawing.Drawing2D.LineJoin ToGdiLineJoin(GrapeCity.QuaveRen.Chart.Core.Objects.LineJoin lineJoin)
		{
			switch (lineJoin)
			{
			case GrapeCity.QuaveRen.Chart.Core.Objects.LineJoin.Miter:
				return System.Drawing.Drawing2D.LineJoin.Miter;
			case GrapeCity.QuaveRen.Chart.Core.Objects.LineJoin.Bevel:
				return System.Drawing.Drawing2D.LineJoin.Bevel;
			case GrapeCity.QuaveRen.Chart.Core.Objects.LineJoin.Round:
				return System.Drawing.Drawing2D.LineJoin.Round;
			case GrapeCity.QuaveRen.Chart.Core.Objects.LineJoin.MiterClipped:
				return System.Drawing.Drawing2D.LineJoin.MiterClipped;
			default:
				return System.Drawing.Drawing2D.LineJoin.Round;
			}
		}
		/// <summary>
		/// Always uses a centered pen with round joins. The region is registered only when a
		/// visible pen exists, because a null pen returns early.
		/// </summary>
		public override void DrawPath(GrapeCity.QuaveRen.Chart.Drawing.Drawing2D.GraphicsPath path, System.Drawing.Color color, int width, LineStyle style)
		{
			using (System.Drawing.Pen pen = CreatePen(color, width, style, true, System.Drawing.Drawing2D.LineJoin.Round))
			{
				if (pen == null)
				{
					return;
				}
				using (pen)
				{
					using (System.Drawing.Drawing2D.GraphicsPath systemPath = ImageConverter.ToSystemGraphicsPath(path))
					{
						graphics.DrawPath(pen, systemPath);
					}
				}
				registeredRegion?.Union(path);
			}
		}
		/// <summary>
		/// Fills path with a radial gradient whose shape comes from surroundPath. The optional
		/// centre point overrides the brush default, and each surround color applies to the
		/// matching point of surroundPath.
		/// </summary>
		public override void FillPath(GrapeCity.QuaveRen.Chart.Drawing.Drawing2D.GraphicsPath path, GrapeCity.QuaveRen.Chart.Drawing.Drawing2D.GraphicsPath surroundPath, System.Drawing.PointF? centerPoint, System.Drawing.Color centerColor, System.Drawing.Color[] colors, System.Numerics.Matrix3x2 brushTransform)
		{
			try
			{
				using (System.Drawing.Drawing2D.GraphicsPath surroundSystemPath = ImageConverter.ToSystemGraphicsPath(surroundPath))
				{
					using (System.Drawing.Drawing2D.PathGradientBrush pathGradientBrush = new System.Drawing.Drawing2D.PathGradientBrush(surroundSystemPath))
					{
						if (centerPoint.HasValue)
						{
							pathGradientBrush.CenterPoint = centerPoint.Value;
						}
						pathGradientBrush.CenterColor = centerColor;
						pathGradientBrush.SurroundColors = colors;
						pathGradientBrush.WrapMode = System.Drawing.Drawing2D.WrapMode.TileFlipXY;
						// Identity matrices are skipped as no-ops, and singular matrices
						// (determinant 0) are skipped because GDI+ brush transforms must be
						// invertible.
						if (!brushTransform.IsIdentity && brushTransform.GetDeterminant() != 0f)
						{
							pathGradientBrush.MultiplyTransform(ImageConverter.ToDrawingMatrix(brushTransform), System.Drawing.Drawing2D.MatrixOrder.Append);
						}
						using (System.Drawing.Drawing2D.GraphicsPath path2 = ImageConverter.ToSystemGraphicsPath(path))
						{
							graphics.FillPath(pathGradientBrush, path2);
						}
					}
				}
			}
			catch (Exception exception)
			{
				Console.WriteLine(exception);
			}
			registeredRegion?.Union(path);
		}
		/// <summary>
		/// Builds a linear gradient from the first to the last color along angle within bounds.
		/// When positions are given, a ColorBlend replaces the two-color ramp; for example, red,
		/// white and blue at 0, 0.5 and 1 put white in the middle.
		/// </summary>
		public override void FillPath(GrapeCity.QuaveRen.Chart.Drawing.Drawing2D.GraphicsPath path, System.Drawing.RectangleF bounds, System.Drawing.Color[] colors, float[] positions, float angle, System.Numerics.Matrix3x2 brushTransform)
		{
			try
			{
				using (System.Drawing.Drawing2D.LinearGradientBrush linearGradientBrush = new System.Drawing.Drawing2D.LinearGradientBrush(bounds, colors[0], colors[colors.Length - 1], angle))
				{
					// Positions must match colors in length and run from 0 to 1 for GDI+; a
					// mismatch throws and is caught below.
					if (colors != null && positions != null)
					{
						System.Drawing.Drawing2D.ColorBlend colorBlend = new System.Drawing.Drawing2D.ColorBlend();
						colorBlend.Colors = colors;
						colorBlend.Positions = positions;
						linearGradientBrush.InterpolationColors = colorBlend;
					}
					linearGradientBrush.WrapMode = System.Drawing.Drawing2D.WrapMode.TileFlipXY;
					if (!brushTransform.IsIdentity && brushTransform.GetDeterminant() != 0f)
					{
						linearGradientBrush.MultiplyTransform(ImageConverter.ToDrawingMatrix(brushTransform), System.Drawing.Drawing2D.MatrixOrder.Append);
					}
					using (System.Drawing.Drawing2D.GraphicsPath path2 = ImageConverter.ToSystemGraphicsPath(path))
					{
						graphics.FillPath(linearGradientBrush, path2);
					}
				}
			}
			catch (Exception exception)
			{
				Console.WriteLine(exception);
			}
			registeredRegion?.Union(path);
		}
		/// <summary>
		/// Paths with fewer than two distinct points are skipped and are not registered.
		/// </summary>
		public override void FillPath(GrapeCity.QuaveRen.Chart.Drawing.Drawing2D.GraphicsPath path, System.Drawing.Color color)
		{
			if (path.PathPoints.Distinct().ToArray().Length < 2)
			{
				return;
			}
			using (System.Drawing.SolidBrush solidBrush = new System.Drawing.SolidBrush(color))
			{
				using (System.Drawing.Drawing2D.GraphicsPath path2 = ImageConverter.ToSystemGraphicsPath(path))
				{
					graphics.FillPath(solidBrush, path2);
				}
			}
			registeredRegion?.Union(path);
		}
		public override void FillPath(GrapeCity.QuaveRen.Chart.Drawing.Drawing2D.GraphicsPath path, GrapeCity.QuaveRen.Chart.Drawing.Drawing2D.HatchStyle hatchStyle, System.Drawing.Color foreColor, System.Drawing.Color backColor)
		{
			// Casts the chart hatch enum straight to the GDI+ one, so both enums must share
			// numeric values.
			using (System.Drawing.Drawing2D.HatchBrush hatchBrush = new System.Drawing.Drawing2D.HatchBrush((System.Drawing.Drawing2D.HatchStyle)hatchStyle, foreColor, backColor))
			{
				using (System.Drawing.Drawing2D.GraphicsPath path2 = ImageConverter.ToSystemGraphicsPath(path))
				{
					graphics.FillPath(hatchBrush, path2);
				}
			}
			registeredRegion?.Union(path);
		}
		/// <summary>
		/// Fills path with a texture made from image. Opacity below 1 is applied by redrawing the
		/// bitmap, except for WMF images, which are used as they are.
		/// </summary>
		public override void FillPath(GrapeCity.QuaveRen.Chart.Drawing.Drawing2D.GraphicsPath path, GrapeCity.QuaveRen.Chart.Drawing.Image image, bool repeat, float opacity, System.Numerics.Matrix3x2 brushTransform)
		{
			System.Drawing.Image textureImage = ImageConverter.ToSystemImage(image);
			bool isNotMetafile = image.RawFormat.Guid != System.Drawing.Imaging.ImageFormat.Wmf.Guid;
			if (isNotMetafile && opacity < 1f)
			{
				System.Drawing.Image transparentImage = ApplyOpacity(textureImage, opacity);
				// ApplyOpacity returns its input on failure, so the converted image is disposed
				// only when a new bitmap replaced it.
				if (textureImage != transparentImage)
				{
					textureImage.Dispose();
				}
				textureImage = transparentImage;
			}
			using (System.Drawing.TextureBrush textureBrush = new System.Drawing.TextureBrush(textureImage))
			{
				textureBrush.WrapMode = (repeat ? System.Drawing.Drawing2D.WrapMode.Tile : System.Drawing.Drawing2D.WrapMode.Clamp);
				if (!brushTransform.IsIdentity && brushTransform.GetDeterminant() != 0f)
				{
					textureBrush.MultiplyTransform(ImageConverter.ToDrawingMatrix(brushTransform), System.Drawing.Drawing2D.MatrixOrder.Append);
				}
				// Clears any clip set earlier through SetClip before the texture fill.
				graphics.ResetClip();
				using (System.Drawing.Drawing2D.GraphicsPath path2 = ImageConverter.ToSystemGraphicsPath(path))
				{
					graphics.FillPath(textureBrush, path2);
				}
			}
			// Disposed after the brush, which uses the image until then.
			textureImage.Dispose();
			registeredRegion?.Union(path);
		}
		/// <summary>
		/// Redraws image into a new bitmap of the same size, with alpha scaled by opacity; for
		/// example, 0.5 turns pixel alpha 200 into 100. Returns the input image if any step throws.
		/// </summary>
		private System.Drawing.Image ApplyOpacity(System.Drawing.Image image, float opacity)
		{
			try
			{
				System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(image.Width, image.Height);
				using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(bitmap))
				{
					System.Drawing.Imaging.ColorMatrix colorMatrix = new System.Drawing.Imaging.ColorMatrix();
					colorMatrix.Matrix33 = opacity;
					System.Drawing.Imaging.ImageAttributes imageAttributes = new System.Drawing.Imaging.ImageAttributes();
					imageAttributes.SetColorMatrix(colorMatrix, System.Drawing.Imaging.ColorMatrixFlag.Default, System.Drawing.Imaging.ColorAdjustType.Bitmap);
					g.DrawImage(image, new System.Drawing.Rectangle(0, 0, bitmap.Width, bitmap.Height), 0, 0, image.Width, image.Height, System.Drawing.GraphicsUnit.Pixel, imageAttributes);
				}
				return bitmap;
			}
			catch
			{
				return image;
			}
		}
		/// <summary>
		/// Push and PopAAMode must be paired; popping more than was pushed throws, because the
		/// Stack is then empty.
		/// </summary>
		public override void PushAAMode(AntiAliasMode mode)
		{
			antiAliasModes.Push(CurrentAntiAliasMode);
			CurrentAntiAliasMode = mode;
		}
		public override void PopAAMode()
		{
			CurrentAntiAliasMode = antiAliasModes.Pop();
		}
		private AntiAliasMode CurrentAntiAliasMode
		{
			get
			{
				return antiAliasMode;
			}
			// Stores the mode and applies the matching smoothing and text hints; values not listed
			// store the mode but leave the Graphics settings as they were.
			set
			{
				antiAliasMode = value;
				switch (value)
				{
				case AntiAliasMode.Normal:
					graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.None;
					graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.SingleBitPerPixelGridFit;
					break;
				case AntiAliasMode.TextAndShapes:
					graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
					graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.SingleBitPerPixelGridFit;
					break;
				case AntiAliasMode.AllText:
					graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.None;
					graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
					break;
				case AntiAliasMode.All:
					graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
					graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
					break;
				}
			}
		}
		public override System.Drawing.SizeF MeasureText(string text, TextStyle textStyle)
		{
			return MeasureTextCore(text, textStyle);
		}
		[EditorBrowsable(EditorBrowsableState.Never)]
		private System.Drawing.SizeF MeasureTextCore(string text, TextStyle textStyle)
		{
			using (System.Drawing.StringFormat stringFormat = CreateStringFormat(textStyle))
			{
				using (System.Drawing.Font font = ImageConverter.ToSystemFont(textStyle.Font))
				{
					System.Drawing.SizeF result = graphics.MeasureString(text, font, textStyle.MaxWidth, stringFormat);
					if (textStyle.MaxHeight != 0)
					{
						result.Height = Math.Min(result.Height, textStyle.MaxHeight);
					}
					return result;
				}
			}
		}
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override void DrawText(string text, TextStyle textStyle, System.Drawing.RectangleF bounds, System.Drawing.PointF rotationAnchor)
		{
			// The Transform getter returns a copy, so this saved matrix can restore the original
			// state after drawing.
			System.Drawing.Drawing2D.Matrix transform = graphics.Transform;
			System.Drawing.Drawing2D.Matrix matrix = null;
			if (textStyle.Angle != 0f)
			{
				matrix = new System.Drawing.Drawing2D.Matrix();
				matrix.RotateAt(textStyle.Angle, rotationAnchor);
				System.Drawing.Drawing2D.Matrix matrix2 = transform.Clone();
				// Multiply prepends by default, so the rotation about rotationAnchor happens in
				// the current local coordinates before the existing transform.
				matrix2.Multiply(matrix);
				graphics.Transform = matrix2;
			}
			DrawTextInternal(text, textStyle, bounds);
			if (registeredRegion != null)
			{
				using (GrapeCity.QuaveRen.Chart.Drawing.Drawing2D.GraphicsPath graphicsPath = new GrapeCity.QuaveRen.Chart.Drawing.Drawing2D.GraphicsPath())
				{
					// Registers the text bounds, rotated like the text but without the Graphics
					// transform that was already in place.
					graphicsPath.AddRectangle(bounds);
					if (matrix != null)
					{
						graphicsPath.Transform(ImageConverter.ToMatrix3x2(matrix));
					}
					registeredRegion.Union(graphicsPath);
				}
			}
			// The transform is changed and restored only when the text was rotated.
			if (matrix != null)
			{
				graphics.Transform = transform;
			}
		}
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected virtual void DrawTextInternal(string text, TextStyle textStyle, System.Drawing.RectangleF bounds)
		{
			using (System.Drawing.Brush brush = new System.Drawing.SolidBrush(textStyle.Color))
			{
				using (System.Drawing.StringFormat format = CreateStringFormat(textStyle))
				{
					using (System.Drawing.Font font = ImageConverter.ToSystemFont(textStyle.Font))
					{
						graphics.DrawString(text, font, brush, bounds, format);
					}
				}
			}
		}
		/// <summary>
		/// Maps alignment (other values keep the Near default), sets vertical direction, and turns
		/// off clipping only when neither a width nor a height limit is set.
		/// </summary>
		private static System.Drawing.StringFormat CreateStringFormat(TextStyle textStyle)
		{
			System.Drawing.StringFormat stringFormat = new System.Drawing.StringFormat();
			System.Drawing.StringFormatFlags stringFormatFlags = 0;
			switch (textStyle.Align)
			{
			case TextAlign.Center:
				stringFormat.Alignment = System.Drawing.StringAlignment.Center;
				break;
			case TextAlign.Left:
				stringFormat.Alignment = System.Drawing.StringAlignment.Near;
				break;
			case TextAlign.Right:
				stringFormat.Alignment = System.Drawing.StringAlignment.Far;
				break;
			}
			if (textStyle.IsVertical)
			{
				stringFormatFlags |= System.Drawing.StringFormatFlags.DirectionVertical;
			}
			if (textStyle.MaxWidth == 0 && textStyle.MaxHeight == 0)
			{
				stringFormatFlags |= System.Drawing.StringFormatFlags.NoClip;
			}
			stringFormat.FormatFlags = stringFormatFlags;
			return stringFormat;
		}
		/// <summary>
		/// Starts a new empty region; the draw calls that follow union into it until
		/// RegisteredDrawEnd.
		/// </summary>
		public override void RegisteredDrawStart()
		{
			registeredRegion = new GrapeCity.QuaveRen.Chart.Drawing.Region();
		}
		/// <summary>
		/// Returns a clone of the accumulated region and its bounds, then disposes and clears the
		/// field. Without a prior start, the outputs are null and RectangleF.Empty.
		/// </summary>
		public override void RegisteredDrawEnd(out GrapeCity.QuaveRen.Chart.Drawing.Region region, out System.Drawing.RectangleF bounds)
		{
			region = null;
			bounds = System.Drawing.RectangleF.Empty;
			if (registeredRegion == null)
			{
				return;
			}
			region = registeredRegion.Clone();
			bounds = registeredRegion.GetBounds();
			registeredRegion.Dispose();
			registeredRegion = null;
		}
		/// <summary>
		/// Returns null for no style, zero width or alpha 0, and callers treat null as "draw
		/// nothing". Non-centered pens are inset so the stroke stays inside the shape.
		/// </summary>
		private static System.Drawing.Pen CreatePen(System.Drawing.Color color, int width, LineStyle style, bool isCentered, System.Drawing.Drawing2D.LineJoin lineJoin)
		{
			if (style == LineStyle.None)
			{
				return null;
			}
			if (width == 0)
			{
				return null;
			}
			if (color.A == System.Drawing.Color.Transparent.A)
			{
				return null;
			}
			System.Drawing.Pen pen = new System.Drawing.Pen(color, width);
			pen.LineJoin = lineJoin;
			if (style == LineStyle.Solid)
			{
				pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
			}
			else
			{
				pen.DashPattern = GetDashPattern(style);
			}
			if (!isCentered)
			{
				pen.Alignment = System.Drawing.Drawing2D.PenAlignment.Inset;
			}
			return pen;
		}
		/// <summary>
		/// Dash lengths are multiples of the pen width, so a width-2 Dash draws 10-unit dashes with
		/// 2-unit gaps. CreatePen never passes None or Solid here, and unknown styles throw.
		/// </summary>
		private static float[] GetDashPattern(LineStyle style)
		{
			float[] array;
			switch (style)
			{
			case LineStyle.Dash:
				array = new float[2]
				{
					5f,
					1f
				};
				break;
			case LineStyle.DashDot:
				array = new float[4]
				{
					5f,
					1f,
					1f,
					1f
				};
				break;
			case LineStyle.DashDotDot:
				array = new float[6]
				{
					5f,
					1f,
					1f,
					1f,
					1f,
					1f
				};
				break;
			case LineStyle.Dot:
				array = new float[2]
				{
					1f,
					1f
				};
				break;
			case LineStyle.None:
			case LineStyle.Solid:
				array = null;
				break;
			default:
				throw new Exception(ResourceKeys.GetString(20717));
			}
			return array;
		}
	}
}

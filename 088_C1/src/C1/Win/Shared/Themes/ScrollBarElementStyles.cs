/*
 * Reads scroll bar appearance from a theme into twelve style objects, six per orientation, and
 * later assigns them to scroll bar elements. StoreScrollBarElementStyles must run first. It builds
 * the track, line button, page region and thumb styles, hot and pressed variants for buttons and
 * thumb, disabled variants for buttons, and tinted arrow images. ApplyScrollBarElementStyles then
 * clones or shares those styles onto an element's parts and sizes the element for its DPI.
 * ClearScrollBarElementStyles drops them, so later applies fall back to DPI-based default sizes.
 * Theme brushes pass through ApplyBrush, with 90 subtracted from the gradient Factor for vertical
 * parts, and arrow glyphs are recoloured by a pixel mask.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using C1.Framework;
using C1.Win.Util;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace C1.Win.Shared.Themes
{
	/// <summary>
	/// Holds one set of theme-derived styles. Each Store call replaces all twelve fields with fresh
	/// Style objects, so elements that were given shared, uncloned styles keep the old instances.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	internal class ScrollBarElementStyles
	{
		#region Styles
		/// <summary>
		/// Per orientation there is the whole bar (track), the two line buttons, the two page
		/// regions and the thumb. All stay null until StoreScrollBarElementStyles runs, and again
		/// after ClearScrollBarElementStyles.
		/// </summary>
		private Style verticalStyle;
		private Style verticalLineUpStyle;
		private Style verticalPageUpStyle;
		private Style verticalThumbStyle;
		private Style verticalPageDownStyle;
		private Style verticalLineDownStyle;
		private Style horizontalStyle;
		private Style horizontalLineUpStyle;
		private Style horizontalPageUpStyle;
		private Style horizontalThumbStyle;
		private Style horizontalPageDownStyle, horizontalLineDownStyle;
		#endregion

		#region ** public

		/// <summary>
		/// Fills all twelve fields from theme keys, each read as scrollBarsPath plus a
		/// backslash-separated suffix. Missing keys leave the Style defaults, except sizes, which
		/// fall back to system scroll bar metrics. The order matters: sizes and margins are set
		/// before corners are derived from them. Each state style is created only after the default
		/// style's corners and margins are final, because CreateStateStyle copies them.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void StoreScrollBarElementStyles(object theme, string scrollBarsPath)
		{
			ThemeReader reader = new ThemeReader(theme);
			if (reader == null) return;
			// Every style is recreated, so nothing from a previously stored theme survives.
			verticalStyle = new Style();
			verticalLineUpStyle = new Style();
			verticalPageUpStyle = new Style();
			verticalThumbStyle = new Style();
			verticalPageDownStyle = new Style();
			verticalLineDownStyle = new Style();
			horizontalStyle = new Style();
			horizontalPageUpStyle = new Style();
			horizontalLineUpStyle = new Style();
			horizontalThumbStyle = new Style();
			horizontalPageDownStyle = new Style();
			horizontalLineDownStyle = new Style();
			// Page regions get only a transparent background; no later step styles them further.
			verticalPageUpStyle.BackColor = Color.Transparent;
			verticalPageDownStyle.BackColor = Color.Transparent;
			horizontalPageUpStyle.BackColor = Color.Transparent;
			horizontalPageDownStyle.BackColor = Color.Transparent;
			// These are logical units; ApplyScrollBarElementStyles scales them to device units
			// through the host view.
			verticalStyle.Width = reader.GetInt(scrollBarsPath + "\\VerticalWidth", SystemInformation.VerticalScrollBarWidth);
			horizontalStyle.Height = reader.GetInt(scrollBarsPath + "\\HorizontalHeight", SystemInformation.HorizontalScrollBarHeight);
			// The corner radius follows the bar thickness; GetCorners holds the arithmetic.
			if (reader.GetBool(scrollBarsPath + "\\RoundedCorners", false))
			{
				verticalStyle.Corners = GetCorners(verticalStyle.Width);
				horizontalStyle.Corners = GetCorners(horizontalStyle.Height);
			}
			// The button size sets only the length along the bar: height for vertical buttons,
			// width for horizontal ones.
			int buttonHeight = reader.GetInt(scrollBarsPath + "\\Buttons\\VerticalButtonHeight", SystemInformation.VerticalScrollBarArrowHeight);
			verticalLineUpStyle.Height = buttonHeight;
			verticalLineDownStyle.Height = buttonHeight;
			int buttonWidth = reader.GetInt(scrollBarsPath + "\\Buttons\\HorizontalButtonWidth", SystemInformation.HorizontalScrollBarArrowWidth);
			horizontalLineUpStyle.Width = buttonWidth;
			horizontalLineDownStyle.Width = buttonWidth;
			// Up and down buttons of one orientation get the same corners value, computed once
			// from the button length.
			if (reader.GetBool(scrollBarsPath + "\\Buttons\\RoundedCorners", false))
			{
				verticalLineUpStyle.Corners = GetCorners(buttonHeight);
				verticalLineDownStyle.Corners = verticalLineUpStyle.Corners;
				horizontalLineUpStyle.Corners = GetCorners(buttonWidth);
				horizontalLineDownStyle.Corners = horizontalLineUpStyle.Corners;
			}
			// Margins are read before the thumb corners below because the radius uses the bar
			// thickness minus these margins. Example: width 17 with Margins.Width 4 gives
			// GetCorners(13) = 3.
			if (reader.HasValue(scrollBarsPath + "\\Thumb\\VerticalThumbPadding"))
				verticalThumbStyle.Margins = (Thickness)reader.GetThickness(scrollBarsPath + "\\Thumb\\VerticalThumbPadding");
			if (reader.HasValue(scrollBarsPath + "\\Thumb\\HorizontalThumbPadding"))
				horizontalThumbStyle.Margins = (Thickness)reader.GetThickness(scrollBarsPath + "\\Thumb\\HorizontalThumbPadding");
			if (reader.GetBool(scrollBarsPath + "\\Thumb\\RoundedCorners", false))
			{
				verticalThumbStyle.Corners = GetCorners(verticalStyle.Width - verticalThumbStyle.Margins.Width);
				horizontalThumbStyle.Corners = GetCorners(horizontalStyle.Height - horizontalThumbStyle.Margins.Height);
			}
			// Both track keys are tried in turn. When both exist the Track\TrackBackground brush
			// wins, because ApplyBrush resets the provider before copying. Only the vertical copy
			// goes through RotateGradient.
			if (reader.HasValue(scrollBarsPath + "\\TrackBackground"))
			{
				ApplyBrush((BackgroundBrushProvider)verticalStyle.BackBrushProvider, RotateGradient(reader.GetBrush(scrollBarsPath + "\\TrackBackground", null)));
				ApplyBrush((BackgroundBrushProvider)horizontalStyle.BackBrushProvider, reader.GetBrush(scrollBarsPath + "\\TrackBackground", null));
			}
			if (reader.HasValue(scrollBarsPath + "\\Track\\TrackBackground"))
			{
				ApplyBrush((BackgroundBrushProvider)verticalStyle.BackBrushProvider, RotateGradient(reader.GetBrush(scrollBarsPath + "\\Track\\TrackBackground", null)));
				ApplyBrush((BackgroundBrushProvider)horizontalStyle.BackBrushProvider, reader.GetBrush(scrollBarsPath + "\\Track\\TrackBackground", null));
			}
			if (reader.HasValue(scrollBarsPath + "\\Buttons\\Default\\Background"))
			{
				ApplyBrush((BackgroundBrushProvider)verticalLineUpStyle.BackBrushProvider, RotateGradient(reader.GetBrush(scrollBarsPath + "\\Buttons\\Default\\Background", null)));
				ApplyBrush((BackgroundBrushProvider)verticalLineDownStyle.BackBrushProvider, RotateGradient(reader.GetBrush(scrollBarsPath + "\\Buttons\\Default\\Background", null)));
				ApplyBrush((BackgroundBrushProvider)horizontalLineUpStyle.BackBrushProvider, reader.GetBrush(scrollBarsPath + "\\Buttons\\Default\\Background", null));
				ApplyBrush((BackgroundBrushProvider)horizontalLineDownStyle.BackBrushProvider, reader.GetBrush(scrollBarsPath + "\\Buttons\\Default\\Background", null));
			}
			// For buttons, a BorderColor key alone turns on a border of thickness 1, even when the
			// colour is transparent. The thumb further down checks the colour first.
			if (reader.HasValue(scrollBarsPath + "\\Buttons\\Default\\BorderColor"))
			{
				verticalLineUpStyle.Border = new Thickness(1);
				verticalLineDownStyle.Border = new Thickness(1);
				horizontalLineUpStyle.Border = new Thickness(1);
				horizontalLineDownStyle.Border = new Thickness(1);
				Color borderColor = reader.GetColor(scrollBarsPath + "\\Buttons\\Default\\BorderColor");
				verticalLineUpStyle.BorderColor = borderColor;
				verticalLineDownStyle.BorderColor = borderColor;
				horizontalLineUpStyle.BorderColor = borderColor;
				horizontalLineDownStyle.BorderColor = borderColor;
			}
			// An arrow colour stays Color.Empty when its key is absent. TintImage then uses RGB 0,
			// which gives black arrows.
			Color arrowColor = Color.Empty;
			if (reader.HasValue(scrollBarsPath + "\\Buttons\\Default\\ArrowColor"))
				arrowColor = reader.GetColor(scrollBarsPath + "\\Buttons\\Default\\ArrowColor");
			// State styles start from the default style's corners and margins only. A Hot
			// background or border the theme doesn't define therefore stays unset and does not
			// inherit the default one.
			verticalLineUpStyle.Hot = CreateStateStyle(verticalLineUpStyle);
			verticalLineDownStyle.Hot = CreateStateStyle(verticalLineDownStyle);
			horizontalLineUpStyle.Hot = CreateStateStyle(horizontalLineUpStyle);
			horizontalLineDownStyle.Hot = CreateStateStyle(horizontalLineDownStyle);
			if (reader.HasValue(scrollBarsPath + "\\Buttons\\Hot\\Background"))
			{
				ApplyBrush((BackgroundBrushProvider)verticalLineUpStyle.Hot.BackBrushProvider, RotateGradient(reader.GetBrush(scrollBarsPath + "\\Buttons\\Hot\\Background", null)));
				ApplyBrush((BackgroundBrushProvider)verticalLineDownStyle.Hot.BackBrushProvider, RotateGradient(reader.GetBrush(scrollBarsPath + "\\Buttons\\Hot\\Background", null)));
				ApplyBrush((BackgroundBrushProvider)horizontalLineUpStyle.Hot.BackBrushProvider, reader.GetBrush(scrollBarsPath + "\\Buttons\\Hot\\Background", null));
				ApplyBrush((BackgroundBrushProvider)horizontalLineDownStyle.Hot.BackBrushProvider, reader.GetBrush(scrollBarsPath + "\\Buttons\\Hot\\Background", null));
			}
			if (reader.HasValue(scrollBarsPath + "\\Buttons\\Hot\\BorderColor"))
			{
				verticalLineUpStyle.Hot.Border = new Thickness(1);
				verticalLineDownStyle.Hot.Border = new Thickness(1);
				horizontalLineUpStyle.Hot.Border = new Thickness(1);
				horizontalLineDownStyle.Hot.Border = new Thickness(1);
				Color hotBorderColor = reader.GetColor(scrollBarsPath + "\\Buttons\\Hot\\BorderColor");
				verticalLineUpStyle.Hot.BorderColor = hotBorderColor;
				verticalLineDownStyle.Hot.BorderColor = hotBorderColor;
				horizontalLineUpStyle.Hot.BorderColor = hotBorderColor;
				horizontalLineDownStyle.Hot.BorderColor = hotBorderColor;
			}
			Color hotArrowColor = Color.Empty;
			if (reader.HasValue(scrollBarsPath + "\\Buttons\\Hot\\ArrowColor"))
				hotArrowColor = reader.GetColor(scrollBarsPath + "\\Buttons\\Hot\\ArrowColor");
			// Pressed variants follow the same pattern as Hot, again starting from the default
			// style rather than from Hot.
			verticalLineUpStyle.HotPressed = CreateStateStyle(verticalLineUpStyle);
			verticalLineDownStyle.HotPressed = CreateStateStyle(verticalLineDownStyle);
			horizontalLineUpStyle.HotPressed = CreateStateStyle(horizontalLineUpStyle);
			horizontalLineDownStyle.HotPressed = CreateStateStyle(horizontalLineDownStyle);
			if (reader.HasValue(scrollBarsPath + "\\Buttons\\HotPressed\\Background"))
			{
				ApplyBrush((BackgroundBrushProvider)verticalLineUpStyle.HotPressed.BackBrushProvider, RotateGradient(reader.GetBrush(scrollBarsPath + "\\Buttons\\HotPressed\\Background", null)));
				ApplyBrush((BackgroundBrushProvider)verticalLineDownStyle.HotPressed.BackBrushProvider, RotateGradient(reader.GetBrush(scrollBarsPath + "\\Buttons\\HotPressed\\Background", null)));
				ApplyBrush((BackgroundBrushProvider)horizontalLineUpStyle.HotPressed.BackBrushProvider, reader.GetBrush(scrollBarsPath + "\\Buttons\\HotPressed\\Background", null));
				ApplyBrush((BackgroundBrushProvider)horizontalLineDownStyle.HotPressed.BackBrushProvider, reader.GetBrush(scrollBarsPath + "\\Buttons\\HotPressed\\Background", null));
			}
			if (reader.HasValue(scrollBarsPath + "\\Buttons\\HotPressed\\BorderColor"))
			{
				verticalLineUpStyle.HotPressed.Border = new Thickness(1);
				verticalLineDownStyle.HotPressed.Border = new Thickness(1);
				horizontalLineUpStyle.HotPressed.Border = new Thickness(1);
				horizontalLineDownStyle.HotPressed.Border = new Thickness(1);
				Color pressedBorderColor = reader.GetColor(scrollBarsPath + "\\Buttons\\HotPressed\\BorderColor");
				verticalLineUpStyle.HotPressed.BorderColor = pressedBorderColor;
				verticalLineDownStyle.HotPressed.BorderColor = pressedBorderColor;
				horizontalLineUpStyle.HotPressed.BorderColor = pressedBorderColor;
				horizontalLineDownStyle.HotPressed.BorderColor = pressedBorderColor;
			}
			Color pressedArrowColor = Color.Empty;
			if (reader.HasValue(scrollBarsPath + "\\Buttons\\HotPressed\\ArrowColor"))
				pressedArrowColor = reader.GetColor(scrollBarsPath + "\\Buttons\\HotPressed\\ArrowColor");
			// The Disabled states must exist before SetArrowImages below, which writes into Hot,
			// HotPressed and Disabled.
			verticalLineUpStyle.Disabled = CreateStateStyle(verticalLineUpStyle);
			verticalLineDownStyle.Disabled = CreateStateStyle(verticalLineDownStyle);
			horizontalLineUpStyle.Disabled = CreateStateStyle(horizontalLineUpStyle);
			horizontalLineDownStyle.Disabled = CreateStateStyle(horizontalLineDownStyle);
			if (reader.HasValue(scrollBarsPath + "\\Buttons\\Disabled\\Background"))
			{
				ApplyBrush((BackgroundBrushProvider)verticalLineUpStyle.Disabled.BackBrushProvider, RotateGradient(reader.GetBrush(scrollBarsPath + "\\Buttons\\Disabled\\Background", null)));
				ApplyBrush((BackgroundBrushProvider)verticalLineDownStyle.Disabled.BackBrushProvider, RotateGradient(reader.GetBrush(scrollBarsPath + "\\Buttons\\Disabled\\Background", null)));
				ApplyBrush((BackgroundBrushProvider)horizontalLineUpStyle.Disabled.BackBrushProvider, reader.GetBrush(scrollBarsPath + "\\Buttons\\Disabled\\Background", null));
				ApplyBrush((BackgroundBrushProvider)horizontalLineDownStyle.Disabled.BackBrushProvider, reader.GetBrush(scrollBarsPath + "\\Buttons\\Disabled\\Background", null));
			}
			if (reader.HasValue(scrollBarsPath + "\\Buttons\\Disabled\\BorderColor"))
			{
				verticalLineUpStyle.Disabled.Border = new Thickness(1);
				verticalLineDownStyle.Disabled.Border = new Thickness(1);
				horizontalLineUpStyle.Disabled.Border = new Thickness(1);
				horizontalLineDownStyle.Disabled.Border = new Thickness(1);
				Color disabledBorderColor = reader.GetColor(scrollBarsPath + "\\Buttons\\Disabled\\BorderColor");
				verticalLineUpStyle.Disabled.BorderColor = disabledBorderColor;
				verticalLineDownStyle.Disabled.BorderColor = disabledBorderColor;
				horizontalLineUpStyle.Disabled.BorderColor = disabledBorderColor;
				horizontalLineDownStyle.Disabled.BorderColor = disabledBorderColor;
			}
			Color disabledArrowColor = Color.Empty;
			if (reader.HasValue(scrollBarsPath + "\\Buttons\\Disabled\\ArrowColor"))
				disabledArrowColor = reader.GetColor(scrollBarsPath + "\\Buttons\\Disabled\\ArrowColor");
			// Theme glyphs override the embedded images. Horizontal line up and line down buttons
			// use the left and right glyphs.
			Image arrowUp = GetArrowImage(reader, scrollBarsPath + "\\Buttons\\ArrowUpGlyph", "ArrowUp.png");
			SetArrowImages(verticalLineUpStyle, arrowUp, arrowColor, hotArrowColor, pressedArrowColor, disabledArrowColor);
			Image arrowDown = GetArrowImage(reader, scrollBarsPath + "\\Buttons\\ArrowDownGlyph", "ArrowDown.png");
			SetArrowImages(verticalLineDownStyle, arrowDown, arrowColor, hotArrowColor, pressedArrowColor, disabledArrowColor);
			Image arrowLeft = GetArrowImage(reader, scrollBarsPath + "\\Buttons\\ArrowLeftGlyph", "ArrowLeft.png");
			SetArrowImages(horizontalLineUpStyle, arrowLeft, arrowColor, hotArrowColor, pressedArrowColor, disabledArrowColor);
			Image arrowRight = GetArrowImage(reader, scrollBarsPath + "\\Buttons\\ArrowRightGlyph", "ArrowRight.png");
			SetArrowImages(horizontalLineDownStyle, arrowRight, arrowColor, hotArrowColor, pressedArrowColor, disabledArrowColor);
			if (reader.HasValue(scrollBarsPath + "\\Thumb\\Default\\Background"))
			{
				ApplyBrush((BackgroundBrushProvider)verticalThumbStyle.BackBrushProvider, RotateGradient(reader.GetBrush(scrollBarsPath + "\\Thumb\\Default\\Background", null)));
				ApplyBrush((BackgroundBrushProvider)horizontalThumbStyle.BackBrushProvider, reader.GetBrush(scrollBarsPath + "\\Thumb\\Default\\Background", null));
			}
			// Unlike the buttons, the thumb gets a border of thickness 1 only for a visible
			// colour. An empty or transparent colour is stored but leaves Border unset.
			if (reader.HasValue(scrollBarsPath + "\\Thumb\\Default\\BorderColor"))
			{
				var thumbBorderColor = reader.GetColor(scrollBarsPath + "\\Thumb\\Default\\BorderColor");
				verticalThumbStyle.BorderColor = thumbBorderColor;
				horizontalThumbStyle.BorderColor = thumbBorderColor;
				if (!thumbBorderColor.IsEmpty && thumbBorderColor != Color.Transparent)
				{
					verticalThumbStyle.Border = new Thickness(1);
					horizontalThumbStyle.Border = new Thickness(1);
				}
			}
			// The thumb gets Hot and HotPressed variants but no Disabled one.
			verticalThumbStyle.Hot = CreateStateStyle(verticalThumbStyle);
			horizontalThumbStyle.Hot = CreateStateStyle(horizontalThumbStyle);
			if (reader.HasValue(scrollBarsPath + "\\Thumb\\Hot\\Background"))
			{
				ApplyBrush((BackgroundBrushProvider)verticalThumbStyle.Hot.BackBrushProvider, RotateGradient(reader.GetBrush(scrollBarsPath + "\\Thumb\\Hot\\Background", null)));
				ApplyBrush((BackgroundBrushProvider)horizontalThumbStyle.Hot.BackBrushProvider, reader.GetBrush(scrollBarsPath + "\\Thumb\\Hot\\Background", null));
			}
			if (reader.HasValue(scrollBarsPath + "\\Thumb\\Hot\\BorderColor"))
			{
				var hotThumbBorderColor = reader.GetColor(scrollBarsPath + "\\Thumb\\Hot\\BorderColor");
				verticalThumbStyle.Hot.BorderColor = hotThumbBorderColor;
				horizontalThumbStyle.Hot.BorderColor = hotThumbBorderColor;
				if (!hotThumbBorderColor.IsEmpty && hotThumbBorderColor != Color.Transparent)
				{
					verticalThumbStyle.Hot.Border = new Thickness(1);
					horizontalThumbStyle.Hot.Border = new Thickness(1);
				}
			}
			verticalThumbStyle.HotPressed = CreateStateStyle(verticalThumbStyle);
			horizontalThumbStyle.HotPressed = CreateStateStyle(horizontalThumbStyle);
			if (reader.HasValue(scrollBarsPath + "\\Thumb\\HotPressed\\Background"))
			{
				ApplyBrush((BackgroundBrushProvider)verticalThumbStyle.HotPressed.BackBrushProvider, RotateGradient(reader.GetBrush(scrollBarsPath + "\\Thumb\\HotPressed\\Background", null)));
				ApplyBrush((BackgroundBrushProvider)horizontalThumbStyle.HotPressed.BackBrushProvider, reader.GetBrush(scrollBarsPath + "\\Thumb\\HotPressed\\Background", null));
			}
			// The last steps are written as early returns. Any step appended to this method must
			// go above them, or it is skipped whenever the pressed thumb border is absent, empty
			// or transparent.
			if (!reader.HasValue(scrollBarsPath + "\\Thumb\\HotPressed\\BorderColor"))
				return;
			var pressedThumbBorderColor = reader.GetColor(scrollBarsPath + "\\Thumb\\HotPressed\\BorderColor");
			verticalThumbStyle.HotPressed.BorderColor = pressedThumbBorderColor;
			horizontalThumbStyle.HotPressed.BorderColor = pressedThumbBorderColor;
			if (pressedThumbBorderColor.IsEmpty || pressedThumbBorderColor == Color.Transparent) return;
			verticalThumbStyle.HotPressed.Border = new Thickness(1);
			horizontalThumbStyle.HotPressed.Border = new Thickness(1);
		}
		/// <summary>
		/// Drops every stored style, so a later ApplyScrollBarElementStyles assigns null styles and
		/// falls back to DPI-based default sizes. Elements that already hold shared instances keep
		/// them.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void ClearScrollBarElementStyles()
		{
			verticalStyle = null;
			verticalLineUpStyle = null;
			verticalPageUpStyle = null;
			verticalThumbStyle = null;
			verticalPageDownStyle = null;
			verticalLineDownStyle = null;
			horizontalStyle = null;
			horizontalLineUpStyle = null;
			horizontalPageUpStyle = null;
			horizontalThumbStyle = null;
			horizontalPageDownStyle = null;
			horizontalLineDownStyle = null;
		}
		/// <summary>
		/// Assigns the stored styles for the element's orientation to the bar and its five parts,
		/// then sets the bar's thickness. With clone true, each element gets its own copies, so
		/// per-element edits stay local. With clone false, all elements share the stored instances,
		/// and a change to one reaches every element. A null element is ignored.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void ApplyScrollBarElementStyles(ScrollBarElement scrollBarElement, bool clone = true)
		{
			if (scrollBarElement == null) return;
			IView hostView = scrollBarElement.HostView;
			// The DPI is used only for the fallback size when no bar style is stored.
			int deviceDpi = (hostView != null) ? hostView.DeviceDpi : DpiHelper.SystemDpi;
			// Any orientation other than Horizontal takes the vertical path further down.
			if (scrollBarElement.Orientation == Orientation.Horizontal)
			{
				if (clone)
				{
					scrollBarElement.Style = horizontalStyle?.Clone();
					scrollBarElement.LineUpButton.Style = horizontalLineUpStyle?.Clone();
					scrollBarElement.PageUpButton.Style = horizontalPageUpStyle?.Clone();
					scrollBarElement.Thumb.Style = horizontalThumbStyle?.Clone();
					scrollBarElement.PageDownButton.Style = horizontalPageDownStyle?.Clone();
					scrollBarElement.LineDownButton.Style = horizontalLineDownStyle?.Clone();
				}
				else
				{
					scrollBarElement.Style = horizontalStyle;
					scrollBarElement.LineUpButton.Style = horizontalLineUpStyle;
					scrollBarElement.PageUpButton.Style = horizontalPageUpStyle;
					scrollBarElement.Thumb.Style = horizontalThumbStyle;
					scrollBarElement.PageDownButton.Style = horizontalPageDownStyle;
					scrollBarElement.LineDownButton.Style = horizontalLineDownStyle;
				}
				if (scrollBarElement.Style != null)
				{
					// The stored height is logical, so it is converted through the host. Without a
					// host view, the logical value is used as is.
					int height = scrollBarElement.Style.Height;
					if (hostView != null)
						height = hostView.LogicalToDeviceUnits(height);
					scrollBarElement.Height = height;
					return;
				}
				// No style is stored here, either because Store never ran or because Clear was
				// called, so the default height for the device DPI is used.
				scrollBarElement.Height = DpiHelper.GetHorizontalScrollBarHeight(deviceDpi);
				return;
			}
			// Mirrors the horizontal path but sets Width from the vertical styles.
			if (clone)
			{
				scrollBarElement.Style = verticalStyle?.Clone();
				scrollBarElement.LineUpButton.Style = verticalLineUpStyle?.Clone();
				scrollBarElement.PageUpButton.Style = verticalPageUpStyle?.Clone();
				scrollBarElement.Thumb.Style = verticalThumbStyle?.Clone();
				scrollBarElement.PageDownButton.Style = verticalPageDownStyle?.Clone();
				scrollBarElement.LineDownButton.Style = verticalLineDownStyle?.Clone();
			}
			else
			{
				scrollBarElement.Style = verticalStyle;
				scrollBarElement.LineUpButton.Style = verticalLineUpStyle;
				scrollBarElement.PageUpButton.Style = verticalPageUpStyle;
				scrollBarElement.Thumb.Style = verticalThumbStyle;
				scrollBarElement.PageDownButton.Style = verticalPageDownStyle;
				scrollBarElement.LineDownButton.Style = verticalLineDownStyle;
			}
			if (scrollBarElement.Style != null)
			{
				int width = scrollBarElement.Style.Width;
				if (hostView != null)
					width = hostView.LogicalToDeviceUnits(width);
				scrollBarElement.Width = width;
				return;
			}
			// Fallback when no vertical style is stored.
			scrollBarElement.Width = DpiHelper.GetVerticalScrollBarWidth(deviceDpi);
		}

		#endregion ** public

		#region ** private

		/// <summary>
		/// The radius is the size plus one, divided by five with integer division. Example: 17
		/// gives 18 / 5 = 3, 0 gives 0, and -10 gives -9 / 5 = -1, which Math.Max clamps to 0.
		/// </summary>
		private Corners GetCorners(int width)
		{
			return new Corners(Math.Max((width + 1) / 5, 0));
		}

		/// <summary>
		/// Copies only Corners and Margins, so a state variant keeps the part's shape. Background,
		/// border and images must be set on it separately.
		/// </summary>
		private Style CreateStateStyle(Style source)
		{
			return new Style
			{
				Corners = source.Corners,
				Margins = source.Margins
			};
		}

		/// <summary>
		/// First resets every provider field to a neutral value, so brushes applied one after
		/// another don't mix. It then copies the fields that match the brush's runtime type. A null
		/// brush or an unrecognised type falls to the last branch and becomes solid white.
		/// </summary>
		private void ApplyBrush(BackgroundBrushProvider provider, ThemeBrush2 brush)
		{
			provider.BackColor = Color.Transparent;
			provider.GradientColor = Color.Transparent;
			provider.GradientMode = GradientMode.None;
			provider.InterpolationColors = null;
			provider.Blend = null;
			provider.Center = new Point(50, 50);
			provider.GammaCorrection = true;
			if (brush is ThemeSolidBrush3)
				provider.BackColor = ((ThemeSolidBrush3)brush).Color;
			else if (brush is LinearGradientSettings)
			{
				LinearGradientSettings linear = (LinearGradientSettings)brush;
				provider.GradientMode = (GradientMode)(byte)GradientConverter.GetGradientMode(((ThemeGradientBase)linear).Factor);
				provider.GammaCorrection = ((ThemeGradientBase)linear).GammaCorrection;
				provider.BackColor = linear.GammaCorrection;
				provider.GradientColor = linear.Factor;
				provider.Blend = linear.BlendFactors;
			}
			else if (brush is PathGradientSettings)
			{
				PathGradientSettings path = (PathGradientSettings)brush;
				provider.Center = ((PathGradientBase)path).CenterPoint;
				provider.GradientMode = GradientMode.Radial;
				provider.BackColor = path.CenterPoint;
				provider.GradientColor = path.SurroundColor;
				provider.Blend = path.Blend;
			}
			else if (brush is LinearInterpolatedGradient)
			{
				LinearInterpolatedGradient linearInterpolated = (LinearInterpolatedGradient)brush;
				provider.GradientMode = (GradientMode)(byte)GradientConverter.GetGradientMode(linearInterpolated.Factor);
				provider.GammaCorrection = ((ThemeGradientBase)linearInterpolated).GammaCorrection;
				provider.InterpolationColors = linearInterpolated.GammaCorrection;
			}
			else if (brush is PathInterpolatedGradient)
			{
				PathInterpolatedGradient pathInterpolated = (PathInterpolatedGradient)brush;
				provider.Center = ((PathGradientBase)pathInterpolated).CenterPoint;
				provider.GradientMode = GradientMode.Radial;
				provider.InterpolationColors = pathInterpolated.CenterPoint;
			}
			else
				provider.BackColor = Color.White;
		}

		/// <summary>
		/// Subtracts 90 from Factor on any gradient brush and returns the same object, so the brush
		/// passed in is changed in place. Solid brushes and null come back untouched. Only vertical
		/// parts call it.
		/// </summary>
		private ThemeBrush2 RotateGradient(ThemeBrush2 brush)
		{
			if (brush is ThemeGradientBase)
				((ThemeGradientBase)brush).Factor -= 90f;
			return brush;
		}

		/// <summary>
		/// Requires style.Hot, HotPressed and Disabled to be non-null. Each state gets the same
		/// glyph tinted in its own colour, clipped and centred.
		/// </summary>
		private void SetArrowImages(Style style, Image glyph, Color normalColor, Color hotColor, Color pressedColor, Color disabledColor)
		{
			style.BackImage = TintImage(glyph, normalColor);
			style.BackImageScaling = C1.Framework.ImageScaling.Clip;
			style.BackImageAlignment = ImageAlignment.CenterCenter;
			style.Hot.BackImage = TintImage(glyph, hotColor);
			style.Hot.BackImageScaling = C1.Framework.ImageScaling.Clip;
			style.Hot.BackImageAlignment = ImageAlignment.CenterCenter;
			style.HotPressed.BackImage = TintImage(glyph, pressedColor);
			style.HotPressed.BackImageScaling = C1.Framework.ImageScaling.Clip;
			style.HotPressed.BackImageAlignment = ImageAlignment.CenterCenter;
			style.Disabled.BackImage = TintImage(glyph, disabledColor);
			style.Disabled.BackImageScaling = C1.Framework.ImageScaling.Clip;
			style.Disabled.BackImageAlignment = ImageAlignment.CenterCenter;
		}

		/// <summary>
		/// A glyph in the theme takes precedence; otherwise the embedded resource with the given
		/// file name is loaded.
		/// </summary>
		private Image GetArrowImage(ThemeReader reader, string path, string resourceName)
		{
			Image image = null;
			if (reader.HasValue(path))
				image = reader.GetImage(path);
			else
				image = LoadResourceImage(resourceName);
			return image;
		}

		/// <summary>
		/// Recolours a glyph. Each output pixel takes its alpha from the inverted red channel of
		/// the input and its RGB from the given colour, whose own alpha is dropped. Example: an
		/// opaque black pixel becomes fully opaque in the tint colour, and an opaque white pixel
		/// becomes fully transparent.
		/// </summary>
		private Image TintImage(Image image, Color color)
		{
			int[] pixels = GetInvertedPixels(image, image.Width, image.Height);
			// Masks off the colour's alpha byte, keeping only 0xRRGGBB.
			int rgb = color.ToArgb() & 16777215;
			return CreateBitmap(pixels, rgb, image.Size);
		}

		/// <summary>
		/// Draws the image into a 32-bit ARGB bitmap so that any source format yields ARGB ints,
		/// copies them out, then inverts and shifts each one. Trace: black 0xFF000000 inverts to
		/// 0x00FFFFFF and shifts to 0xFFFFFF00, so the top byte becomes 255 minus the original red.
		/// </summary>
		private int[] GetInvertedPixels(Image image, int width, int height)
		{
			int count = width * height;
			int[] pixels = new int[count];
			using (Bitmap bitmap = new Bitmap(width, height, PixelFormat.Format32bppArgb))
			{
				using (Graphics graphics = Graphics.FromImage(bitmap))
				{
					graphics.DrawImage(image, 0, 0, width, height);
				}
				// At 32 bits per pixel each row is exactly width ints, so a single copy of
				// width*height ints reads the whole image.
				BitmapData bitmapData = bitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
				Marshal.Copy(bitmapData.Scan0, pixels, 0, count);
				bitmap.UnlockBits(bitmapData);
			}
			for (int i = 0; i < count; i++)
			{
				// The shift moves the inverted red byte into the alpha position and pushes the
				// inverted alpha out, so the source's own transparency is not kept.
				pixels[i] = ~pixels[i] << 8;
			}
			return pixels;
		}

		/// <summary>
		/// Overwrites the pixel array in place, keeping each top byte as alpha and replacing RGB
		/// with rgb. The size must match the dimensions GetInvertedPixels used to build the array.
		/// </summary>
		private Image CreateBitmap(int[] pixels, int rgb, Size size)
		{
			int count = size.Width * size.Height;
			for (int i = 0; i < count; i++)
			{
				// Example: 0xFFFFFF00 with rgb 0x336699 becomes 0xFF336699.
				pixels[i] = ((pixels[i] & unchecked((int)0xFF000000)) | rgb);
			}
			Bitmap bitmap = new Bitmap(size.Width, size.Height, PixelFormat.Format32bppArgb);
			BitmapData bitmapData = bitmap.LockBits(new Rectangle(0, 0, size.Width, size.Height), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
			Marshal.Copy(pixels, 0, bitmapData.Scan0, count);
			bitmap.UnlockBits(bitmapData);
			return bitmap;
		}

		/// <summary>
		/// The decoded image is copied into a new Bitmap before the stream is disposed, because an
		/// Image created by FromStream needs its stream to stay open.
		/// </summary>
		private Image LoadResourceImage(string name)
		{
			string text = FindResourceName(name);
			Image image;
			using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(text))
			{
				using (Image source = Image.FromStream(stream))
				{
					image = new Bitmap(source);
				}
			}
			return image;
		}

		/// <summary>
		/// Returns the first manifest resource name that ends in a dot plus name, ignoring case, or
		/// an empty string when none matches. The leading dot keeps "ArrowUp.png" from matching a
		/// name such as "Res.BigArrowUp.png".
		/// </summary>
		private string FindResourceName(string name)
		{
			Assembly executingAssembly = Assembly.GetExecutingAssembly();
			name = "." + name;
			string[] manifestResourceNames = executingAssembly.GetManifestResourceNames();
			string text = string.Empty;
			for (int i = 0; i < manifestResourceNames.Length; i++)
			{
				text = manifestResourceNames[i];
				if (text.EndsWith(name, StringComparison.OrdinalIgnoreCase))
				{
					return text;
				}
			}
			return string.Empty;
		}

		#endregion ** private
	}
}

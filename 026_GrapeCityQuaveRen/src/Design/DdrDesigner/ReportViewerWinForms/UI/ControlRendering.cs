/*
 * Forwards every drawing, layout, DPI and color request to one rendering implementation that is
 * shared through the service provider. GetImpl chooses the plain implementation when no theme
 * manager is passed and the themed one otherwise. It first asks the provider for that type, and
 * only when nothing is registered does it create one and add it to a service container, if it
 * finds one. Later instances over the same container therefore reuse the same object and its
 * Colors. The themed implementation is registered with the theme manager only at creation, and its
 * colorable elements write theme colors straight into that shared Colors object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Viewer.Win;
using GrapeCity.QuaveRen.Viewer.Win.Theming;
using Control = System.Windows.Forms.Control;
using Image = System.Drawing.Image;
using Point = System.Drawing.Point;
using Rectangle = System.Drawing.Rectangle;
using Brush = System.Drawing.Brush;
using Font = System.Drawing.Font;
using Color = System.Drawing.Color;
using StringFormat = System.Drawing.StringFormat;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel.Design;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI
{
	/// <summary>
	/// Represents control for working with the control rendering.
	/// </summary>
    public sealed class ControlRendering : IControlRendering, IColorableControl
    {
        /// <summary>
        /// Target of all the delegating members. It is assigned once in the constructor and can't
        /// be null afterwards, because GetImpl returns either a service that matched the type
        /// pattern or a newly constructed object.
        /// </summary>
        private IControlRendering Impl { get; }

		/// <summary>
		/// Initializes a new instance of the <see cref="ControlRendering"/> class. 
		/// </summary>
		/// <param name="serviceProvider">Service provider instance.</param>
		public ControlRendering(IServiceProvider serviceProvider, IThemeManager themeManager = default)
        {
            // Checked before GetImpl runs, because GetImpl calls GetService on the provider at
            // once and would otherwise fail with a NullReferenceException instead of a clear
            // argument error.
            if (serviceProvider == null)
                throw new ArgumentNullException(nameof(serviceProvider));
            Impl = GetImpl(serviceProvider, themeManager);
        }

        /// <summary>
        /// Resolves the implementation in three steps: look it up by its concrete type, create it
        /// if absent, then cache it in a service container so other callers find it. The concrete
        /// type serves as both the choice and the service key.
        /// </summary>
        private static IControlRendering GetImpl(IServiceProvider serviceProvider, IThemeManager themeManager = default)
        {
            // Only the presence of a theme manager decides the type. Its identity doesn't matter,
            // so two different theme managers on one provider resolve to the same cached themed
            // implementation.
            var implType = themeManager == null
                ? typeof(ControlRenderingImpl)
                : typeof(VsControlRenderingImpl);

            // The type pattern rejects both a null result and a registered object that doesn't
            // implement IControlRendering, and either case falls through to creating a new
            // instance.
            if (serviceProvider.GetService(implType) is IControlRendering impl)
                return impl;

            // The provider may itself be the container, or may offer one as a service. If neither
            // holds, the value is null and the new implementation is not cached, so each
            // ControlRendering built on such a provider gets its own instance.
            var serviceContainer = serviceProvider as IServiceContainer ??
                serviceProvider.GetService(typeof(IServiceContainer)) as IServiceContainer;

            if (implType == typeof(ControlRenderingImpl))
                impl = new ControlRenderingImpl(serviceProvider);
            else
            {
                impl = new VsControlRenderingImpl(serviceProvider);
                // The cast holds because VsControlRenderingImpl implements IColorableControl.
                // Registration happens here only. When a themed implementation is found in the
                // provider instead, the theme manager passed in this call is not told about it.
                themeManager.AddControl((IColorableControl)impl);
            }
            // Caching uses the same concrete type that the lookup above uses, so the next call
            // with the same kind of theme argument returns this instance.
            serviceContainer?.AddService(implType, impl);

            return impl;
        }

        /// <inheritdoc cref="IControlRendering.DrawBorder"/>
        public void DrawBorder(Control forControl, PaintEventArgs pe, EdgeStyle style, Edges edges)
        {
            Impl.DrawBorder(forControl, pe, style, edges);
        }

        /// <inheritdoc cref="IControlRendering.DrawEdge"/>
        public void DrawEdge(Graphics graphics, Point start, Point end)
        {
            Impl.DrawEdge(graphics, start, end);
        }

        /// <inheritdoc cref="IControlRendering.DrawString(Graphics, string, Font, Brush, Rectangle, StringFormat)"/>
        public void DrawString(Graphics graphics, string text, Font font, Brush textBrush, Rectangle bounds, StringFormat stringFormat)
        {
            Impl.DrawString(graphics, text, font, textBrush, bounds, stringFormat);
        }

        /// <inheritdoc cref="IControlRendering.DrawString(Graphics, string, Font, Brush, Rectangle)"/>
        public void DrawString(Graphics graphics, string text, Font font, Brush textBrush, Rectangle bounds)
        {
            Impl.DrawString(graphics, text, font, textBrush, bounds);
        }

        /// <inheritdoc cref="IControlRendering.DrawString(Graphics, string, Font, Color, Rectangle)"/>
        public void DrawString(Graphics graphics, string text, Font font, Color textColor, Rectangle bounds)
        {
            Impl.DrawString(graphics, text, font, textColor, bounds);
        }

        /// <inheritdoc cref="IControlRendering.DrawButton"/>
        public void DrawButton(Graphics graphics, Rectangle bounds, Image image, bool isPressed, bool isFocused, bool isMouseOverButton, bool enabled, bool flat, ControlColors controlColors)
        {
            Impl.DrawButton(graphics, bounds, image, isPressed, isFocused, isMouseOverButton, enabled, flat, controlColors);
        }

        /// <inheritdoc cref="IControlRendering.DrawImage"/>
        public void DrawImage(Graphics graphics, Image image, int x, int y)
        {
            Impl.DrawImage(graphics, image, x, y);
        }

        /// <inheritdoc cref="IControlRendering.DrawImage"/>
        public void DrawImage(Graphics graphics, Image image, Rectangle bounds)
        {
            Impl.DrawImage(graphics, image, bounds);
        }

        /// <inheritdoc cref="IControlRendering.DrawImageDisabled"/>
        public void DrawImageDisabled(Graphics graphics, Image image, Rectangle bounds)
        {
            Impl.DrawImageDisabled(graphics, image, bounds);
        }

        /// <inheritdoc cref="IControlRendering.GetButtonRect(Rectangle, bool)"/>
        public Rectangle GetButtonRect(Rectangle bounds, bool flat)
        {
            return Impl.GetButtonRect(bounds, flat);
        }

        /// <inheritdoc cref="IControlRendering.GetButtonRect(Rectangle, bool, int)"/>
        public Rectangle GetButtonRect(Rectangle bounds, bool flat, int buttonWidth)
        {
            return Impl.GetButtonRect(bounds, flat, buttonWidth);
        }

        /// <inheritdoc cref="IControlRendering.GetContentRect(Rectangle, bool)"/>
        public Rectangle GetContentRect(Rectangle bounds, bool flat)
        {
            return Impl.GetContentRect(bounds, flat);
        }

        /// <inheritdoc cref="IControlRendering.ControlIndent"/>
        public int ControlIndent => Impl.ControlIndent;

        /// <inheritdoc cref="IControlRendering.DrawControlBackground"/>
        public void DrawControlBackground(PaintEventArgs e)
        {
            Impl.DrawControlBackground(e);
        }

        /// <inheritdoc cref="IControlRendering.InchesToPixelsX"/>
        public int InchesToPixelsX(float inchesX)
        {
            return Impl.InchesToPixelsX(inchesX);
        }

        /// <inheritdoc cref="IControlRendering.InchesToPixelsY"/>
        public int InchesToPixelsY(float inchesY)
        {
            return Impl.InchesToPixelsY(inchesY);
        }

        /// <summary>
        /// A width given at 96 dpi, in pixels of the current horizontal resolution.
        /// </summary>
        public int ScaleToCurrentDpiX(int widthAt96Pdi)
        {
            // Floating-point division keeps sizes below 96 from becoming zero inches. For example,
            // 16 gives 16 / 96f ≈ 0.1667 inches, which InchesToPixelsX then turns into pixels at
            // DpiX. Integer division would give 0.
            return InchesToPixelsX(widthAt96Pdi / 96f);
        }

        /// <summary>
        /// A height given at 96 dpi, in pixels of the current vertical resolution.
        /// </summary>
        public int ScaleToCurrentDpiY(int heightAt96Pdi)
        {
            // Works the same way as the horizontal version, but uses InchesToPixelsY and therefore
            // DpiY. Vertical sizes scale correctly even when the two resolutions differ.
            return InchesToPixelsY(heightAt96Pdi / 96f);
        }

        /// <inheritdoc cref="IControlRendering.DpiX"/>
        public float DpiX => Impl.DpiX;

        /// <inheritdoc cref="IControlRendering.DpiY"/>
        public float DpiY => Impl.DpiY;

        /// <inheritdoc cref="IControlRendering.Colors"/>
        public ControlColors Colors => Impl.Colors;

        /// <inheritdoc cref="IControlRendering.Brushes"/>
        public ControlBrushes Brushes => Impl.Brushes;

        /// <inheritdoc cref="IControlRendering.Pens"/>
        public ControlPens Pens => Impl.Pens;

        /// <inheritdoc cref="IControlRendering.Fonts"/>
        public ControlFonts Fonts => Impl.Fonts;

        /// <inheritdoc cref="IControlRendering.CustomColors"/>
        public Color[] CustomColors => Impl.CustomColors;

        /// <inheritdoc cref="IControlRendering.CenterVertically"/>
        public void CenterVertically(Control child)
        {
            Impl.CenterVertically(child);
        }

        /// <inheritdoc cref="IControlRendering.ControlInfo"/>
        public ControlInfo ControlInfo(Type control)
        {
            return Impl.ControlInfo(control);
        }

        /// <inheritdoc cref="IControlRendering.ChartGalleryInfo"/>
        public ChartGalleryInfo ChartGalleryInfo => Impl.ChartGalleryInfo;

        /// <inheritdoc cref="IControlRendering.DrawHorizontalConvexRectangle"/>
        public void DrawHorizontalConvexRectangle(Rectangle bounds, Graphics g, Color? color = default, Color? borderColor = default)
        {
            Impl.DrawHorizontalConvexRectangle(bounds, g, color, borderColor);
        }

        /// <inheritdoc cref="IControlRendering.DrawHorizontalConcaveRectangle"/>
        public void DrawHorizontalConcaveRectangle(Rectangle bounds, Graphics g, Color? color = default, Color? borderColor = default)
        {
            Impl.DrawHorizontalConcaveRectangle(bounds, g, color, borderColor);
        }

        /// <inheritdoc cref="IControlRendering.DrawVerticalConvexRectangle"/>
        public void DrawVerticalConvexRectangle(Rectangle bounds, Graphics g, Color? color = default, Color? borderColor = default)
        {
            Impl.DrawVerticalConvexRectangle(bounds, g, color, borderColor);
        }

        /// <inheritdoc cref="IControlRendering.DrawVerticalConcaveRectangle"/>
        public void DrawVerticalConcaveRectangle(Rectangle bounds, Graphics g, Color? color = default, Color? borderColor = default)
        {
            Impl.DrawVerticalConcaveRectangle(bounds, g, color, borderColor);
        }

        /// <inheritdoc cref="IControlRendering.DrawFrameRectangle"/>
        public void DrawFrameRectangle(Rectangle bounds, Graphics g, Color? color = default)
        {
            Impl.DrawFrameRectangle(bounds, g, color);
        }

        /// <inheritdoc cref="IColorableControl.GetElements"/>
        public IEnumerable<ColorableElement> GetElements()
        {
            // When the implementation isn't colorable, an empty sequence is returned instead of
            // null, so callers can enumerate the result without checking.
            return (Impl as IColorableControl)?.GetElements() ?? Enumerable.Empty<ColorableElement>();
        }

        /// <inheritdoc cref="IColorableControl.GetChildControls"/>
        public IEnumerable<IColorableControl> GetChildControls()
        {
            // Uses the same fallback as GetElements: a non-colorable implementation reports no
            // child controls rather than null.
            return (Impl as IColorableControl)?.GetChildControls() ?? Enumerable.Empty<IColorableControl>();
        }

        /// <inheritdoc cref="IColorableControl.ReApplyColors"/>
        public Action<IColorableControl> ReApplyColors
        {
            // Returns null when the implementation isn't colorable.
            get => (Impl as IColorableControl)?.ReApplyColors;
            // Assignments are dropped silently when the implementation isn't colorable, so reading
            // the property back can return null even after a non-null set.
            set
            {
                if (Impl is IColorableControl control)
                    control.ReApplyColors = value;
            }
        }
    }

    /// <summary>
    /// Themed implementation that the theme manager drives. It inherits all rendering from the base
    /// class and adds only the mapping from theme colors onto its Colors.
    /// </summary>
    internal sealed class VsControlRenderingImpl : BaseControlRenderingImpl, IColorableControl
    {
        public VsControlRenderingImpl(IServiceProvider serviceProvider) : base(serviceProvider)
        {
        }

        public IEnumerable<ColorableElement> GetElements()
        {
            // Each element pairs a control type and an element type with a lambda that writes the
            // supplied color into Colors. Because this implementation is shared through the
            // service container, one applied color is seen by every ControlRendering that resolved
            // it. The array is rebuilt on each call.
            return new[]
            {
                new ColorableElement
                {
                    ControlType = ControlType.LayerListToolbar,
                    ElementType = ElementType.Background,
                    ApplyColor = color =>
                    {
                        // The chained assignment gives ToolbarBackgroundStart and
                        // ToolbarBackgroundEnd the same single theme color, so there is no
                        // difference between start and end.
                        Colors.ToolbarBackgroundStart =
                        Colors.ToolbarBackgroundEnd = color;
                    }
                },
                new ColorableElement
                {
                    ControlType = ControlType.LayerListToolbarButton,
                    ElementType = ElementType.Border,
                    ApplyColor = color =>
                    {
                        // The border color of a layer-list toolbar button is stored in
                        // ActiveCaptionStart. Code that reads that property for captions will see
                        // this color too.
                        Colors.ActiveCaptionStart = color;
                    }
                },
                new ColorableElement
                {
                    ControlType = ControlType.ActiveCaption,
                    ElementType = ElementType.Background,
                    ApplyColor = color =>
                    {
                        // As with the toolbar, one color fills both the start and end of the title
                        // bar background.
                        Colors.TitleBarBackgroundStart =
                        Colors.TitleBarBackgroundEnd = color;
                    }
                },
                new ColorableElement
                {
                    ControlType = ControlType.ActiveCaption,
                    ElementType = ElementType.Text,
                    ApplyColor = color =>
                    {
                        // Panel, highlight and window entries each map one theme slot to exactly
                        // one Colors property, with the background and text parts kept separate.
                        Colors.ActiveCaptionText = color;
                    }
                },
                new ColorableElement
                {
                    ControlType = ControlType.Panel,
                    ElementType = ElementType.Background,
                    ApplyColor = color =>
                    {
                        // Panel background and border set ControlBackground and ControlDark, so
                        // any base drawing that reads those properties follows the theme.
                        Colors.ControlBackground = color;
                    }
                },
                new ColorableElement
                {
                    ControlType = ControlType.Panel,
                    ElementType = ElementType.Border,
                    ApplyColor = color =>
                    {
                        Colors.ControlDark = color;
                    }
                },
                new ColorableElement
                {
                    ControlType = ControlType.ControlRenderingHighlight,
                    ElementType = ElementType.Background,
                    ApplyColor = color =>
                    {
                        // Highlight and HighlightText change together through the two elements of
                        // the ControlRenderingHighlight control type.
                        Colors.Highlight = color;
                    }
                },
                new ColorableElement
                {
                    ControlType = ControlType.ControlRenderingHighlight,
                    ElementType = ElementType.Text,
                    ApplyColor = color =>
                    {
                        Colors.HighlightText = color;
                    }
                },
                new ColorableElement
                {
                    ControlType = ControlType.ControlRenderingWindow,
                    ElementType = ElementType.Background,
                    ApplyColor = color =>
                    {
                        // Window and WindowText take the colors given for the
                        // ControlRenderingWindow control type.
                        Colors.Window = color;
                    }
                },
                new ColorableElement
                {
                    ControlType = ControlType.ControlRenderingWindow,
                    ElementType = ElementType.Text,
                    ApplyColor = color =>
                    {
                        Colors.WindowText = color;
                    }
                },
            };
        }

        /// <summary>
        /// The theme manager finds no nested colorable controls here, so the elements above are the
        /// whole set.
        /// </summary>
        public IEnumerable<IColorableControl> GetChildControls()
        {
            return Enumerable.Empty<IColorableControl>();
        }

        /// <summary>
        /// Only stored. Nothing in this class invokes the callback, and ControlRendering's
        /// ReApplyColors reads and writes it through to here.
        /// </summary>
        public Action<IColorableControl> ReApplyColors { get; set; }
    }

    /// <summary>
    /// Implementation used when no theme manager is supplied. It adds nothing to the base class, so
    /// its colors change only through code outside this class.
    /// </summary>
    internal sealed class ControlRenderingImpl : BaseControlRenderingImpl
    {
        public ControlRenderingImpl(IServiceProvider serviceProvider) : base(serviceProvider)
        {
        }
    }
}

/*
 * Concrete painter factories. Each one overrides CreatePainter to build a new renderer per call,
 * and the base GetPainter swaps in ItemRenderer.Default for null or unsupported results. Several
 * read the element's back and fore colors through a fresh PropertyReader and pick a scheme from
 * ColorScheme.Systems. StylePainterFactory reads the element's FlatStyle and delegates to one of
 * the other factories, and PainterKinds maps the three marker factories to a PainterKind.
 */
using System.Drawing;
using GrapeCity.Framework.Drawing.Themes;
using GrapeCity.Framework.Views;

internal class DefaultPainterFactory : PainterFactory
{
    protected override ItemRenderer CreatePainter(IElement element)
    {
        return new DefaultPainter();
    }
    public DefaultPainterFactory()
    {

    }
}
/// <summary>
/// This factory derives from DefaultPainterFactory but overrides CreatePainter completely, so it
/// never produces a DefaultPainter; the flat and popup factories below do the same.
/// </summary>
internal class ThemedPainterFactory : DefaultPainterFactory
{
    protected override ItemRenderer CreatePainter(IElement element)
    {
        PropertyReader types = new PropertyReader();
        Color _BackColor = types.Get<Color>(element, ThemeKeys.ColorKeys.BackColor);
        Color _ForeColor = types.Get<Color>(element, ThemeKeys.ColorKeys.ForeColor);
        ColorScheme scheme = ColorScheme.Systems[_BackColor, _ForeColor];
        ButtonBase _ButtonVisual = element as ButtonBase;
        // Only a ButtonBase with a non-null ButtonState changes the scheme. Its border, mouse-down
        // and mouse-over colors each replace a scheme slot only when ShouldSerialize reports them
        // as set, so unset colors keep the scheme's values.
        if (_ButtonVisual != null && _ButtonVisual.ButtonState != null)
        {
            if (_ButtonVisual.ButtonState.ShouldSerializeBorderColor())
            {
                scheme.Frame = _ButtonVisual.ButtonState.BorderColor;
            }
            if (_ButtonVisual.ButtonState.ShouldSerializeMouseDownBackColor())
            {
                scheme.DimLight = _ButtonVisual.ButtonState.MouseDownBackColor;
            }
            if (_ButtonVisual.ButtonState.ShouldSerializeMouseOverBackColor())
            {
                scheme.DimBackground = _ButtonVisual.ButtonState.MouseOverBackColor;
            }
            // A Time of exactly 1 uses the one-argument constructor; any other value, including 0
            // or a negative one, is passed on explicitly.
            if (_ButtonVisual.ButtonState.Time != 1)
            {
                return new ColorSchemePainter(scheme, _ButtonVisual.ButtonState.Time);
            }
            else
            {
                return new ColorSchemePainter(scheme);
            }
        }
        return new ColorSchemePainter(scheme);
    }

    public ThemedPainterFactory()
    {

    }
}

internal class FlatPainterFactory : DefaultPainterFactory
{
    protected override ItemRenderer CreatePainter(IElement element)
    {
        PropertyReader types = new PropertyReader();
        Color _BackColor = types.Get<Color>(element, ThemeKeys.ColorKeys.BackColor);
        Color _ForeColor = types.Get<Color>(element, ThemeKeys.ColorKeys.ForeColor);
        return new FlatPainter(ColorScheme.Systems[_BackColor, _ForeColor]);
    }

    public FlatPainterFactory()
    {

    }
}

internal class PopupPainterFactory : DefaultPainterFactory
{
    protected override ItemRenderer CreatePainter(IElement element)
    {
        PropertyReader types = new PropertyReader();
        Color _BackColor = types.Get<Color>(element, ThemeKeys.ColorKeys.BackColor);
        Color _ForeColor = types.Get<Color>(element, ThemeKeys.ColorKeys.ForeColor);
        return new PopupPainter(ColorScheme.Systems[_BackColor, _ForeColor]);
    }

    public PopupPainterFactory()
    {

    }
}

/// <summary>
/// Ignores the element and always builds a ThemedRenderer.
/// </summary>
internal class FallbackPainterFactory : PainterFactory
{
    protected override ItemRenderer CreatePainter(IElement element)
    {
        return new ThemedRenderer();
    }
    public FallbackPainterFactory()
    {

    }
}
internal class PlainPainterFactory : PainterFactory
{
    protected override ItemRenderer CreatePainter(IElement element)
    {
        return new PressedPainter();
    }
    public PlainPainterFactory()
    {

    }
}

/// <summary>
/// Passes the back and fore colors straight into GradientColors instead of looking up a
/// ColorScheme.
/// </summary>
internal class GradientPainterFactory : PainterFactory
{
    protected override ItemRenderer CreatePainter(IElement element)
    {
        PropertyReader types = new PropertyReader();
        Color _BackColor = types.Get<Color>(element, ThemeKeys.ColorKeys.BackColor);
        Color _ForeColor = types.Get<Color>(element, ThemeKeys.ColorKeys.ForeColor);
        return new GradientPainter(new GradientPainter.GradientColors(_BackColor, _ForeColor));
    }
    public GradientPainterFactory()
    {

    }
}

internal class StylePainterFactory : PainterFactory
{
    protected override ItemRenderer CreatePainter(IElement element)
    {
        // Standard goes to the popup factory, Popup to the flat factory, and Flat to the themed
        // factory. System, or any other value, goes to the fallback factory.
        switch (new FlatStyleReader().Get<System.Windows.Forms.FlatStyle>(element, ThemeKeys.ColorKeys.FlatStyle))
        {
            case System.Windows.Forms.FlatStyle.Standard:
                // Each branch calls the inner factory's GetPainter, so the Default check runs
                // inside it and then again in this factory's own GetPainter on the result.
                return new PopupPainterFactory().GetPainter(element);
            case System.Windows.Forms.FlatStyle.Popup:
                return new FlatPainterFactory().GetPainter(element);
            case System.Windows.Forms.FlatStyle.Flat:
                return new ThemedPainterFactory().GetPainter(element);
            default:
                return new FallbackPainterFactory().GetPainter(element);
        }
    }
    public StylePainterFactory()
    {

    }
}

/// <summary>
/// Groups the factories that wrap a color table instance in a new ButtonColorTable; it adds no
/// members.
/// </summary>
internal abstract class ResourcePainterFactory : PainterFactory
{
    protected ResourcePainterFactory()
    {

    }
}

internal class FirstResourcePainterFactory : ResourcePainterFactory
{
    protected override ItemRenderer CreatePainter(IElement element)
    {
        return new ButtonColorTable(Office2007BlackColorTable.Instance);
    }
    public FirstResourcePainterFactory()
    {

    }
}

internal class SecondResourcePainterFactory : ResourcePainterFactory
{
    protected override ItemRenderer CreatePainter(IElement element)
    {
        return new ButtonColorTable(Office2007BlueTheme.Instance);
    }
    public SecondResourcePainterFactory()
    {

    }
}

internal class ThirdResourcePainterFactory : ResourcePainterFactory
{
    protected override ItemRenderer CreatePainter(IElement element)
    {
        return new ButtonColorTable(Office2007SilverTheme.Instance);
    }
    public ThirdResourcePainterFactory()
    {

    }
}

/// <summary>
/// Groups the marker factories, each of which ignores the element and casts a fixed value to
/// MarkerKind.
/// </summary>
internal abstract class GlyphPainterFactory : PainterFactory
{
    protected GlyphPainterFactory()
    {

    }
}

internal class RadioPainterFactory : GlyphPainterFactory
{
    protected override ItemRenderer CreatePainter(IElement element)
    {
        return new MarkerPainter((MarkerKind)SquareMarkers.Value);
    }
    public RadioPainterFactory()
    {

    }
}

internal class CheckPainterFactory : GlyphPainterFactory
{
    protected override ItemRenderer CreatePainter(IElement element)
    {
        return new MarkerPainter((MarkerKind)CircleMarkers.Value);
    }
    public CheckPainterFactory()
    {

    }
}

internal class TogglePainterFactory : GlyphPainterFactory
{
    protected override ItemRenderer CreatePainter(IElement element)
    {
        return new MarkerPainter((MarkerKind)TriangleMarkers.Value);
    }
    public TogglePainterFactory()
    {

    }
}

internal static class PainterKinds
{
    internal static PainterKind KindOf(PainterFactory factory)
    {
        // Type tests also match subclasses. The three factories are siblings, so at most one test
        // can succeed, and a null or any other factory gives None.
        if (factory is RadioPainterFactory)
        {
            return PainterKind.Radio;
        }
        if (factory is CheckPainterFactory)
        {
            return PainterKind.Check;
        }
        if (factory is TogglePainterFactory)
        {
            return PainterKind.Toggle;
        }
        return PainterKind.None;
    }
}

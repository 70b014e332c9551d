/*
 * Adapts a SkinBase to the ControlTheme interface. It reports fixed edge paddings and preferred
 * sizes for some element kinds, and routes each Draw call to a SkinPainter method chosen by
 * testing the element's runtime type. The skin and its painter are created together in the
 * constructor and are not replaced afterwards. Elements it does not recognise are handed to a
 * classic theme instead.
 */
using GrapeCity.Framework.Drawing.Themes;
using System;
using System.Drawing;
using System.Windows.Forms;

class SkinRenderer : ControlTheme
{
    /// <summary>
    /// Set only in the constructor, which rejects null, so it is non-null for the object's
    /// lifetime.
    /// </summary>
    SkinBase skin;
    SkinPainter skinPaint;

    public SkinRenderer(SkinBase skin)
    {
        if (skin == null)
        {
            throw new ArgumentNullException("skin");
        }
        this.skin = skin;
        skinPaint = new SkinPainter(skin);
    }

    public SkinBase Skin => skin;
    protected SkinPainter SkinPaint => skinPaint;
    /// <summary>
    /// Always true here, so the IsSupported guards below never exit early for this class itself.
    /// They take effect only if a subclass overrides this property.
    /// </summary>
    public override bool IsSupported => true;

    /// <summary>
    /// Push buttons and scrollbar thumb buttons get a 1 pixel edge, and borders get 2 pixels on
    /// every side. Every other element reports no edge.
    /// </summary>
    public override Padding GetEdgesSize(RenderElement state, Rectangle skinBounds)
    {
        if (!IsSupported)
            return Padding.Empty;
        if (state is PushButtonElement)
            return new Padding(1);
        if (state is ScrollBarElement.ScrollBarThumbButton)
            return new Padding(1);
        if (state is BorderElement)
            return new Padding(2);
        return Padding.Empty;
    }

    /// <summary>
    /// Check boxes are fixed at 13 by 13 and radio buttons at 12 by 12, whatever actualSize is
    /// passed in. Other elements keep the size they were given.
    /// </summary>
    public override Size GetPreferredSize(RenderElement state, Size actualSize)
    {
        if (!IsSupported)
        {
            return actualSize;
        }
        if (state is GrapeCity.Framework.Drawing.Themes.CheckBoxElement)
        {
            return new Size(13, 13);
        }
        if (state is RadioButtonElement)
        {
            return new Size(12, 12);
        }
        return actualSize;
    }

    /// <summary>
    /// Types are tested in order and the first match wins, so an element matching more than one
    /// type goes to the earlier painter; drop-down and spin buttons, for example, are tested before
    /// PushButtonElement. Bounds rejected by BoundsHelper.IsValidBounds draw nothing.
    /// </summary>
    public override void Draw(Graphics g, RenderElement state, Rectangle bounds)
    {
        if (!IsSupported || !BoundsHelper.IsValidBounds(bounds))
        {
            return;
        }
        if (state is BorderElement)
        {
            SkinPaint.DrawEditBorder(g, state as BorderElement, bounds);
            return;
        }
        if (state is DropDownButtonElement)
        {
            SkinPaint.DrawDropdownButton(g, state as DropDownButtonElement, bounds);
            return;
        }
        if (state is SpinButton2.SpinButtonElement)
        {
            SkinPaint.DrawSpinButton(g, state as SpinButton2.SpinButtonElement, bounds);
            return;
        }
        if (state is PushButtonElement)
        {
            SkinPaint.DrawPushButton(g, state as PushButtonElement, bounds);
            return;
        }
        if (state is SymbolElement)
        {
            SkinPaint.DrawSymbol(g, state as SymbolElement, bounds);
            return;
        }
        if (state is GrapeCity.Framework.Drawing.Themes.CheckBoxElement)
        {
            SkinPaint.DrawCheckBox(g, state as GrapeCity.Framework.Drawing.Themes.CheckBoxElement, bounds);
            return;
        }
        if (state is ScrollBarElement.ScrollBarArrowButton)
        {
            SkinPaint.DrawScrollbarArrowButton(g, state as ScrollBarElement.ScrollBarArrowButton, bounds);
            return;
        }
        if (state is ScrollBarElement.ScrollBarThumbButton)
        {
            SkinPaint.DrawScrollbarThumbButton(g, state as ScrollBarElement.ScrollBarThumbButton, bounds);
            return;
        }
        if (state is ScrollBarElement.ScrollBarGripper)
        {
            SkinPaint.DrawScrollbarGripper(g, state as ScrollBarElement.ScrollBarGripper, bounds);
            return;
        }
        if (state is ScrollBarElement.ScrollBarLowerTrack)
        {
            SkinPaint.DrawScrollbarLowerTrack(g, state as ScrollBarElement.ScrollBarLowerTrack, bounds);
            return;
        }
        if (state is ScrollBarElement.ScrollBarUpperTrack)
        {
            SkinPaint.DrawScrollbarUpperTrack(g, state as ScrollBarElement.ScrollBarUpperTrack, bounds);
            return;
        }
        // Fallback for unmatched elements. A new ClassicTheme2 is created on each such call, and
        // ClassicRenderer takes over when that theme reports it is not supported.
        ControlTheme subSkin = new ClassicTheme2();
        if (!subSkin.IsSupported)
        {
            subSkin = new ClassicRenderer();
        }
        subSkin.Draw(g, state, bounds);
    }
}

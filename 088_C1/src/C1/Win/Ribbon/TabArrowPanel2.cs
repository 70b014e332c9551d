/*
 * A column panel holding one nested arrow button that toggles the owner's view mode when clicked.
 * ApplyPanelStyle must run to give the panel and button their styles. It styles the panel, then
 * hands the same style set to the button, which sizes its inner arrow element from a glyph size.
 * After that, UpdateStyle is called back for the button's dynamic styles. It picks the back brush
 * and the glyph's shape and color from the button's pressed and hot state and the owner's hidden
 * and simplified-view flags.
 */
using C1.Framework;
using System.Windows.Forms;

namespace C1.Win.Ribbon
{
    internal class TabArrowPanel2 : C1.Framework.ColumnPanel
    {
        /// <summary>
        /// Created once in the constructor and added as the panel's only child here.
        /// </summary>
        private TabArrowButton2 arrowButton;

        public TabArrowPanel2(ILicenseStatus a)
        {
            this.arrowButton = new TabArrowPanel2.TabArrowButton2(a);
            this.Children.Add((Element)this.arrowButton);
        }

        internal void ApplyPanelStyle(XStyleSet a)
        {
            _ = a.RibbonStyle;
            this.Style = ((XStyleSet)a)[XRibbonStyles.TabArrowPanel];
            this.arrowButton.ApplyButtonStyle(a);
        }

        internal TabArrowButton2 ArrowButton
        {
            get
            {
                return this.arrowButton;
            }
        }

        /// <summary>
        /// Holds an inner arrow element whose background image is the glyph.
        /// </summary>
        internal class TabArrowButton2 : ButtonElement
        {
            private ILicenseStatus owner;
            private Element arrowElement;

            internal TabArrowButton2(ILicenseStatus a)
            {
                this.owner = a;
                this.arrowElement = new Element();
                this.Children.Add((Element)this.arrowElement);
            }

            /// <summary>
            /// Every click flips the owner between its view modes. UpdateStyle then shows the
            /// matching glyph.
            /// </summary>
            protected override void OnClick()
            {
                this.owner.ToggleViewMode();
            }

            /// <summary>
            /// Handles only the two named styles and returns true for them. Any other style name
            /// returns false and is left untouched.
            /// </summary>
            protected override bool UpdateStyle(DynamicStyle a, Element b)
            {
                RibbonThemeStyle ldStyleSet = ((XStyleSet) a.Owner).RibbonStyle;
                StyleColorSet styleColors = ldStyleSet.ColorSet;
                switch (a.Name)
                {
                    case "TabArrowButton":
                        // Pressed takes precedence over hot. When the button is neither, the back
                        // brush provider is left as the style set gave it.
                        if (this.IsPressed)
                        {
                            a.BackBrushProvider = ldStyleSet.BrushSet.GetBrushProvider(StyleBrush.Pressed);
                        }
                        else if (this.IsHot)
                        {
                            a.BackBrushProvider = ldStyleSet.BrushSet.GetBrushProvider(StyleBrush.Hot);
                        }
                        return true;

                    case "TabArrow":
                        // Color precedence is pressed, then hot, then plain: a pressed button uses
                        // DropDownArrowPressed even while hot.
                        StyleColor fhih = StyleColor.DropDownArrow;
                        if (!this.IsPressed)
                        {
                            if (this.IsHot)
                                fhih = StyleColor.DropDownArrowHot;
                        }
                        else
                        {
                            fhih = StyleColor.DropDownArrowPressed;
                        }
                        // A pin glyph is shown when the owner is hidden and its host disallows
                        // simplified view. Otherwise a down arrow is shown in simplified view and
                        // an up arrow in all other cases.
                        if (this.owner.IsHidden && !this.owner.Host.AllowSimplifiedView)
                            a.BackImage = ldStyleSet.GlyphSet.GetColored(StyleGlyph.TabPin, styleColors[fhih], false);
                        else if (this.owner.IsSimplifiedView)
                            a.BackImage = ldStyleSet.GlyphSet.GetColored(StyleGlyph.TabArrowDown, styleColors[fhih], false);
                        else
                            a.BackImage = ldStyleSet.GlyphSet.GetColored(StyleGlyph.TabArrowUp, styleColors[fhih], false);

                        return true;
                }
                return false;
            }

            internal void ApplyButtonStyle(XStyleSet a)
            {
                var ldStyleSet = a.RibbonStyle;
                this.Style = a[XRibbonStyles.TabArrowButton];
                this.arrowElement.Style = a[XRibbonStyles.TabArrow];
                // The element is sized only here, so a later change to the owner's hidden state or
                // host setting needs this method rerun. The TabArrowDown size also serves the
                // up-arrow glyph.
                if (this.owner.IsHidden && !this.owner.Host.AllowSimplifiedView)
                    this.arrowElement.Size = this.arrowElement.Style.Inflate(ldStyleSet.GlyphSet.GetSize(StyleGlyph.TabPin));
                else
                    this.arrowElement.Size = this.arrowElement.Style.Inflate(ldStyleSet.GlyphSet.GetSize(StyleGlyph.TabArrowDown));
            }
        }
    }
}

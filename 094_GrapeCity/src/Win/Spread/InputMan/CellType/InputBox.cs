/*
 * An input cell in a character-mask editor. The box reads its single character from the editor at
 * the position mapped from its own index. It replaces that character with a password character
 * when the editor asks for one, and shows a recommended value while it is empty. Owner is the
 * container that indexes the box through Owner.IndexOf(this), and Owner.Owner is the mask editor.
 * Each lookup returns empty or false when either link is null. The nested view paints either the
 * recommendation or the normal content, and sizes itself from the font's largest character plus
 * padding and borders.
 */
using GrapeCity.Framework.Spread.InputMan.CellType;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders;
using GrapeCity.Win.Views.Drawing;
using System;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Drawing;
using System.Windows.Forms;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
    /// <summary>
    /// Implements a editable box of child class.
    /// </summary>
    [TypeConverter(typeof(InputBoxTypeConverter))]
    internal class InputBox : CharBox
    {
        #region constructor

        /// <summary>
        /// Initializes a new instance of the <c>InputBox</c> class.
        /// </summary>
        public InputBox()
            :
            base(true, new Size(27, 17))
        {
        }

        /// <summary>
        /// Initializes a new instance of the <c>InputBox</c> class.
        /// </summary>
        /// <param name="autoSize">Specifies whether to specify automatically.</param>
        /// <param name="size">Specifies the minimum size.</param>
        /// <param name="backColor">Specifies the background color for internal area.</param>
        /// <param name="foreColor">Specifies the fore color for internal area.</param>
        /// <param name="style">Specifies <c>CharBoxStyle</c>.</param>
        /// <param name="margin">Specifies the margin information off the outside.</param>
        /// <param name="padding">Specifies the margin information off the inside.</param>
        /// <param name="border">Specifies information about border.</param>
        /// <param name="font">Specifies the font information for internal text.</param>
        /// <param name="contentAlignment">Specifies the alignment information for internal text.</param>
        public InputBox(bool autoSize,
            Size size,
            Color backColor,
            Color foreColor,
            CharBoxStyle style,
            Padding margin,
            Padding padding,
            CharBoxBorder border,
            Font font,
            ContentAlignment contentAlignment)
            :
            base(autoSize,
                size,
                backColor,
                foreColor,
                style,
                margin,
                padding,
                border,
                font,
                contentAlignment)
        {
        }

        #endregion

        #region props

        /// <summary>
        /// True only when the box is attached to an editor, the editor reports
        /// CanShowRecommendedValue, and this box holds no inner text. As soon as a character is
        /// typed into the box, the recommendation stops showing.
        /// </summary>
        internal bool ShowRecommendedValue
        {
            get
            {
                if (Owner != null &&
                    Owner.Owner != null &&
                    Owner.Owner.CanShowRecommendedValue)
                {
                    if (string.IsNullOrEmpty(InnerText))
                        return true;
                    else
                        return false;
                }
                else
                    return false;
            }
        }

        internal string RecommendedValue
        {
            get
            {
                if (Owner != null &&
                    Owner.Owner != null)
                {
                    // The recommendation is looked up by this box's position in its container, so
                    // each box can get its own hint.
                    return Owner.Owner.GetCharBoxRecommendedValue(Owner.IndexOf(this));
                }
                else
                    return string.Empty;
            }
        }

        /// <summary>
        /// Passes RecommendedValue through unchanged; this is the text PaintContent draws while
        /// ShowRecommendedValue is true.
        /// </summary>
        internal string RecommendedText
        {
            get
            {
                return RecommendedValue;
            }
        }
        #endregion

        #region override

        internal override string InnerText
        {
            get
            {
                if (Owner != null &&
                    Owner.Owner != null)
                {
                    var tempMaskEditor = Owner.Owner;
                    Win.Views.CharMaskEditor.MappingOption option;
                    // Left-to-right input maps with the Right option and any other direction maps
                    // with Left. The choice decides which side of the mapped boundary is taken.
                    if (tempMaskEditor.InputDirection == CharMaskInputDirection.LeftToRight)
                        option = Win.Views.CharMaskEditor.MappingOption.Right;
                    else
                        option = Win.Views.CharMaskEditor.MappingOption.Left;

                    // The box index is turned into a character index, and that is turned into an
                    // input position in the editor's text.
                    int innerIndex = tempMaskEditor.CharIndexToInputPosition(tempMaskEditor.CharBoxIndexToCharIndex(Owner.IndexOf(this)), option);

                    // For right-to-left input the position is stepped back by one, so the box
                    // reads the character before the mapped position. For example, a mapped
                    // position of 5 reads the span from 4 to 5.
                    if (tempMaskEditor.InputDirection == CharMaskInputDirection.RightToLeft)
                        innerIndex--;

                    // Reads a span one character wide. An empty result here is what makes
                    // ShowRecommendedValue true.
                    var result = tempMaskEditor.GetChars(innerIndex, innerIndex + 1);
                    return result;
                }
                else
                    return string.Empty;
            }
        }

        internal override string DisplayText
        {
            get
            {
                if (Owner != null && Owner.Owner != null)
                {
                    string text = InnerText;
                    // When a password is in use, each character of the inner text becomes one mask
                    // character, so the masked text keeps the original length. The system password
                    // character is used when UseSystemPassword is set, otherwise the editor's
                    // PasswordChar.
                    if (Owner.Owner.UsePassword())
                    {
                        StringBuilder builder = new StringBuilder();
                        for (int i = 0; i < text.Length; i++)
                        {
                            if (Owner.Owner.UseSystemPassword)
                                builder.Append(GrapeCity.Framework.Spread.InputMan.CellType.Drawing.ExtendedSystemInformation.SystemPasswordChar);
                            else
                                builder.Append(Owner.Owner.PasswordChar);
                        }
                        return builder.ToString();
                    }
                    else
                        return text;
                }
                // An unattached box falls back to the base class display text.
                return base.DisplayText;
            }
        }

        /// <summary>
        /// This box always reports itself as accepting input.
        /// </summary>
        internal override bool Inputable
        {
            get { return true; }
        }

        /// <summary>
        /// This box always reports itself as selectable.
        /// </summary>
        internal override bool Selectable
        {
            get { return true; }
        }

        #endregion

        #region create view

        internal override CharBoxView CreateInnerView()
        {
            // Each box supplies an InputBoxView, so painting and sizing go through the overrides
            // below.
            return new InputBoxView(this);
        }

        internal class InputBoxView : CharBoxView
        {
            #region props

            /// <summary>
            /// Walks from the view to its box, then to the container, then to the editor. Returns
            /// null if any link in that chain is missing.
            /// </summary>
            public Win.Views.CharMaskEditor OwnerCharMaskEditer
            {
                get
                {
                    if (_owner != null &&
                        _owner.Owner != null &&
                        _owner.Owner.Owner != null)
                        return _owner.Owner.Owner;
                    else
                        return null;
                }
            }

            #endregion

            #region ctor

            public InputBoxView(CharBox owner)
                :
                base(owner)
            {
            }

            #endregion

            #region over ride

            /// <summary>
            /// Colors are chosen in this order. An inactive state gives the disabled color.
            /// Otherwise focus with a non-empty active color gives the active color. Otherwise
            /// read-only with a non-empty read-only color gives the read-only color. If none
            /// applies, the view's ForeColor is used.
            /// </summary>
            protected virtual Color GetRenderedRecommendedValueForeColor()
            {
                var foreColor = this.ForeColor;
                if (OwnerCharMaskEditer != null)
                {
                    if (this.State == CharBoxState.Inactive)
                        foreColor = OwnerCharMaskEditer.DisabledForeColor;
                    else if (OwnerCharMaskEditer.ContainsFocus && OwnerCharMaskEditer.ActiveForeColor != Color.Empty)
                        foreColor = OwnerCharMaskEditer.ActiveForeColor;
                    else if (OwnerCharMaskEditer.ReadOnly && OwnerCharMaskEditer.ReadOnlyForeColor != Color.Empty)
                        foreColor = OwnerCharMaskEditer.ReadOnlyForeColor;
                }
                // A round trip through a Win32 color drops the alpha channel, so Transparent
                // becomes an opaque color with the same RGB. The helper then derives the
                // recommendation color from that opaque color.
                if (foreColor == Color.Transparent)
                    foreColor =
                        ColorTranslator.FromWin32(ColorTranslator.ToWin32(foreColor));
                return DrawingHelper.GetRenderedRecommendedValueForeColor(foreColor);
            }

            /// <summary>
            /// While the recommendation is shown, the normal content is not painted. If the bounds
            /// are valid, the background is filled first. The text is then drawn inside the
            /// padding, so an empty recommendation leaves only the background.
            /// </summary>
            internal override void PaintContent(System.Windows.Forms.PaintEventArgs e, Rectangle innerBounds)
            {
                var box = _owner as InputBox;
                if (box != null && box.ShowRecommendedValue)
                {
                    if (ComponentRender.IsValidBounds(innerBounds))
                    {
                        ComponentRender.FillRectangle(e.Graphics, this.BackColor, innerBounds);
                        var text = box.RecommendedText;
                        if (!string.IsNullOrEmpty(text))
                        {
                            TextFormatFlags flags = GetTextFormatFlags();
                            innerBounds = Alignmentor.DeflateRectangle(innerBounds, Padding);
                            var foreColor = GetRenderedRecommendedValueForeColor();
                            TextRenderer.DrawText(e.Graphics, text, Font, innerBounds, foreColor, flags);
                        }
                    }
                }
                else
                    base.PaintContent(e, innerBounds);
            }

            /// <summary>
            /// Holds the font last used for measuring. It is compared by reference, so the
            /// measurement is redone only when a different Font object is assigned.
            /// </summary>
            private Font _fontCache = null;

            /// <summary>
            /// The largest character size measured for the cached font, reused until the font
            /// changes.
            /// </summary>
            private Size _charSizeCache = Size.Empty;

            /// <summary>
            /// The preferred size is the largest character size plus padding plus the border line
            /// widths on each side. For example, a 10x14 character with 2-pixel padding on each
            /// side and 1-pixel borders gives 10+4+2=16 wide and 14+4+2=20 high.
            /// </summary>
            public override Size GetPreferredSize(Size proposedSize)
            {
                if (_fontCache != Font)
                {
                    _fontCache = Font;
                    _charSizeCache = new FontMaxCharSizeCache(_fontCache).FontMaxCharSize;
                }

                int width = _charSizeCache.Width + Padding.Horizontal;
                width += this.Border.Left.LineWidth;
                width += this.Border.Right.LineWidth;

                int height = _charSizeCache.Height + Padding.Vertical;
                height += this.Border.Top.LineWidth;
                height += this.Border.Bottom.LineWidth;
                return new Size(width, height);
            }

            #endregion

        }

        #endregion
    }
}

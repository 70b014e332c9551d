using GrapeCity.Win.Common;
using GrapeCity.Win.Containers.Drawing;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace GrapeCity.Win.Containers.Skins
{
    /// <summary>The class that represents a flat skin.</summary>
    [Serializable()]
    public abstract class Skin : StripSkin
    {
        /// <summary>Constructor</summary>
        public Skin()
        {
        }

        /// <summary>Draws the tab navigator buttons.</summary>
        /// <param name="graphics">Graphics that represents a part of the StripSkin.</param>
        /// <param name="rectangle">The rectangle that represents the button.</param>
        /// <param name="navigatorSettings">Settings of the navigator.</param>
        /// <param name="controlSettings">Settings of the control.</param>
        public virtual void DrawNavigatorButton(Graphics graphics, Rectangle rectangle, NavigatorSettings navigatorSettings, ControlSettings controlSettings)
        {
            // The element is chosen before the renderer so that every themed renderer draws the
            // same rotated or mirrored glyph. Right-to-left comes from the control settings;
            // rotation, button type and state come from the navigator settings.
            NavigatorElement navigatorElement =
                 CreateNavigatorElement(navigatorSettings, controlSettings.RightToLeft);
            NavigatorRenderer renderer = null;
            // Style is dereferenced here and again when drawing, so navigatorSettings.Style must
            // not be null. NavigatorSettings.Default carries a null style and cannot be drawn as
            // it stands.
            VisualStyle style = navigatorSettings.Style.VisualStyle;
            // NotSet is resolved from the skin itself, so the switch below never receives NotSet.
            if (style == VisualStyle.NotSet) {
                // The comparison is on the exact runtime type, not on inheritance. A class derived
                // from any of the listed skins does not match here and falls through to System.
                if (GetType() == typeof(VS2008Skin)) {
                    style = VisualStyle.VS2008;
                } else if (GetType() == typeof(Office2007BlueSkin)) {
                    style = VisualStyle.Office2007Blue;
                } else if (GetType() == typeof(Office2007BlackSkin)) {
                    style = VisualStyle.Office2007Black;
                } else if (GetType() == typeof(Office2007SilverSkin)) {
                    style = VisualStyle.Office2007Silver;
                } else if (GetType() == typeof(OneNote2010Skin)) {
                    style = VisualStyle.OneNote2010;
                } else if (GetType() == typeof(OneNote2013Skin)) {
                    style = VisualStyle.OneNote2013;
                } else if (GetType() == typeof(Office2021DarkGraySkin)) {
                    style = VisualStyle.Office2021DarkGray;
                } else if (GetType() == typeof(Office2021BlackSkin)) {
                    style = VisualStyle.Office2021Black;
                } else if (GetType() == typeof(Office2021WhiteSkin)) {
                    style = VisualStyle.Office2021White;
                } else {
                    // Any skin type not listed above draws System navigator buttons when the style
                    // is NotSet, including subclasses of the listed skins.
                    style = VisualStyle.System;
                }
            }
            // Every arm assigns a renderer, and the default arm shares the Office2007Blue branch,
            // so renderer is never null after this switch. A style value without its own case is
            // drawn as Office2007Blue, not as System.
            switch (style) {
                case VisualStyle.Standard:
                    renderer = new StandardNavigatorRenderer(navigatorElement);
                    break;
                case VisualStyle.System:
                    renderer = new SystemNavigatorRenderer(navigatorElement);
                    break;
                case VisualStyle.OfficeXP:
                    renderer = new OfficeXPNavigatorRenderer(navigatorElement);
                    break;
                case VisualStyle.VS2008:
                    renderer = new VS2008NavigatorRenderer(navigatorElement);
                    break;
                case VisualStyle.Office2007Blue:
                // The default label falls together with Office2007Blue. Its position in the middle
                // of the switch does not change which case matches.
                default:
                    renderer = new Office2007BlueNavigatorRenderer(navigatorElement);
                    break;
                case VisualStyle.Office2007Black:
                    renderer = new Office2007BlackNavigatorRenderer(navigatorElement);
                    break;
                case VisualStyle.Office2007Silver:
                    renderer = new Office2007SilverNavigatorRenderer(navigatorElement);
                    break;
                case VisualStyle.OneNote2010:
                    renderer = new OneNote2010NavigatorRenderer(navigatorElement);
                    break;
                case VisualStyle.OneNote2013:
                    renderer = new OneNote2013NavigatorRenderer(navigatorElement);
                    break;
                case VisualStyle.Office2021DarkGray:
                    renderer = new Office2021DarkGrayNavigatorRenderer(navigatorElement);
                    break;
                case VisualStyle.Office2021Black:
                    renderer = new Office2021BlackNavigatorRenderer(navigatorElement);
                    break;
                case VisualStyle.Office2021White:
                    renderer = new Office2021WhiteNavigatorRenderer(navigatorElement);
                    break;
            }
            // Only renderers deriving from Office2007NavigatorRenderer take the control's layout
            // style. For every other renderer, ControlSettings.LayoutStyle has no effect on the
            // navigator buttons.
            if (renderer is Office2007NavigatorRenderer) {
                (renderer as Office2007NavigatorRenderer).LayoutStyle =controlSettings.LayoutStyle;
            }
            // The colors come from the navigator's own style, not from ControlSettings.BackColor
            // or ForeColor.
            renderer.DrawButton(graphics, rectangle, navigatorSettings.Style.BackColor, navigatorSettings.Style.ForeColor);
        }

        /// <summary>Creates an instance of <see cref="NavigatorElement"/> that draws the tab navigator buttons.</summary>
        /// <param name="navigatorSettings">Settings of the navigator.</param>
        /// <param name="isRightToLeft">Value indicates whether the <see cref="TabPortfolio"/> component is drawn from right to left for locales using right-to-left fonts.</param>
        /// <returns>Instance of <see cref="NavigatorElement"/></returns>
        protected virtual NavigatorElement CreateNavigatorElement(NavigatorSettings navigatorSettings, bool isRightToLeft)
        {
            // Rotate selects the Vertical element family, otherwise the Horizontal family is used.
            // Within each family, right-to-left swaps First with Last and Previous with Next, so
            // the glyph is mirrored along with the layout.
            if (navigatorSettings.Rotate == false) {
                switch (navigatorSettings.NavigatorType) {
                    case TabNavigatorType.First:
                        if (isRightToLeft == false) {
                            // The state tests run in a fixed order and the first match wins.
                            // Pressed needs both HotLight and Checked; then HotLight alone gives
                            // Hot; then Disabled; otherwise Normal. For example, HotLight|Checked
                            // gives Pressed, HotLight|Disabled gives Hot rather than Disabled, and
                            // Checked alone gives Normal. Reordering the tests changes what is
                            // drawn for combined flags. The same order repeats in every branch
                            // below, so keep them in step.
                            if ((navigatorSettings.ItemState & (DrawItemState.HotLight | DrawItemState.Checked)) == (DrawItemState.HotLight | DrawItemState.Checked)) {
                                return NavigatorElement.Horizontal.First.Pressed;
                            } else if ((navigatorSettings.ItemState & DrawItemState.HotLight) == DrawItemState.HotLight) {
                                return NavigatorElement.Horizontal.First.Hot;
                            } else if ((navigatorSettings.ItemState & DrawItemState.Disabled) == DrawItemState.Disabled) {
                                return NavigatorElement.Horizontal.First.Disabled;
                            } else {
                                return NavigatorElement.Horizontal.First.Normal;
                            }
                        } else {
                            // With right-to-left, the First button draws the Last element, under
                            // the same state rules.
                            if ((navigatorSettings.ItemState & (DrawItemState.HotLight | DrawItemState.Checked)) == (DrawItemState.HotLight | DrawItemState.Checked)) {
                                return NavigatorElement.Horizontal.Last.Pressed;
                            } else if ((navigatorSettings.ItemState & DrawItemState.HotLight) == DrawItemState.HotLight) {
                                return NavigatorElement.Horizontal.Last.Hot;
                            } else if ((navigatorSettings.ItemState & DrawItemState.Disabled) == DrawItemState.Disabled) {
                                return NavigatorElement.Horizontal.Last.Disabled;
                            } else {
                                return NavigatorElement.Horizontal.Last.Normal;
                            }
                        }
                    case TabNavigatorType.Last:
                        if (isRightToLeft == false) {
                            if ((navigatorSettings.ItemState & (DrawItemState.HotLight | DrawItemState.Checked)) == (DrawItemState.HotLight | DrawItemState.Checked)) {
                                return NavigatorElement.Horizontal.Last.Pressed;
                            } else if ((navigatorSettings.ItemState & DrawItemState.HotLight) == DrawItemState.HotLight) {
                                return NavigatorElement.Horizontal.Last.Hot;
                            } else if ((navigatorSettings.ItemState & DrawItemState.Disabled) == DrawItemState.Disabled) {
                                return NavigatorElement.Horizontal.Last.Disabled;
                            } else {
                                return NavigatorElement.Horizontal.Last.Normal;
                            }
                        } else {
                            // With right-to-left, the Last button draws the First element.
                            if ((navigatorSettings.ItemState & (DrawItemState.HotLight | DrawItemState.Checked)) == (DrawItemState.HotLight | DrawItemState.Checked)) {
                                return NavigatorElement.Horizontal.First.Pressed;
                            } else if ((navigatorSettings.ItemState & DrawItemState.HotLight) == DrawItemState.HotLight) {
                                return NavigatorElement.Horizontal.First.Hot;
                            } else if ((navigatorSettings.ItemState & DrawItemState.Disabled) == DrawItemState.Disabled) {
                                return NavigatorElement.Horizontal.First.Disabled;
                            } else {
                                return NavigatorElement.Horizontal.First.Normal;
                            }
                        }
                    // The default label shares the Previous case, so any navigator type other than
                    // First, Last and Next is drawn as Previous.
                    default:
                    case TabNavigatorType.Previous:
                        if (isRightToLeft == false) {
                            if ((navigatorSettings.ItemState & (DrawItemState.HotLight | DrawItemState.Checked)) == (DrawItemState.HotLight | DrawItemState.Checked)) {
                                return NavigatorElement.Horizontal.Previous.Pressed;
                            } else if ((navigatorSettings.ItemState & DrawItemState.HotLight) == DrawItemState.HotLight) {
                                return NavigatorElement.Horizontal.Previous.Hot;
                            } else if ((navigatorSettings.ItemState & DrawItemState.Disabled) == DrawItemState.Disabled) {
                                return NavigatorElement.Horizontal.Previous.Disabled;
                            } else {
                                return NavigatorElement.Horizontal.Previous.Normal;
                            }
                        } else {
                            // With right-to-left, the Previous button draws the Next element.
                            if ((navigatorSettings.ItemState & (DrawItemState.HotLight | DrawItemState.Checked)) == (DrawItemState.HotLight | DrawItemState.Checked)) {
                                return NavigatorElement.Horizontal.Next.Pressed;
                            } else if ((navigatorSettings.ItemState & DrawItemState.HotLight) == DrawItemState.HotLight) {
                                return NavigatorElement.Horizontal.Next.Hot;
                            } else if ((navigatorSettings.ItemState & DrawItemState.Disabled) == DrawItemState.Disabled) {
                                return NavigatorElement.Horizontal.Next.Disabled;
                            } else {
                                return NavigatorElement.Horizontal.Next.Normal;
                            }
                        }
                    case TabNavigatorType.Next:
                        if (isRightToLeft == false) {
                            if ((navigatorSettings.ItemState & (DrawItemState.HotLight | DrawItemState.Checked)) == (DrawItemState.HotLight | DrawItemState.Checked)) {
                                return NavigatorElement.Horizontal.Next.Pressed;
                            } else if ((navigatorSettings.ItemState & DrawItemState.HotLight) == DrawItemState.HotLight) {
                                return NavigatorElement.Horizontal.Next.Hot;
                            } else if ((navigatorSettings.ItemState & DrawItemState.Disabled) == DrawItemState.Disabled) {
                                return NavigatorElement.Horizontal.Next.Disabled;
                            } else {
                                return NavigatorElement.Horizontal.Next.Normal;
                            }
                        } else {
                            // With right-to-left, the Next button draws the Previous element.
                            if ((navigatorSettings.ItemState & (DrawItemState.HotLight | DrawItemState.Checked)) == (DrawItemState.HotLight | DrawItemState.Checked)) {
                                return NavigatorElement.Horizontal.Previous.Pressed;
                            } else if ((navigatorSettings.ItemState & DrawItemState.HotLight) == DrawItemState.HotLight) {
                                return NavigatorElement.Horizontal.Previous.Hot;
                            } else if ((navigatorSettings.ItemState & DrawItemState.Disabled) == DrawItemState.Disabled) {
                                return NavigatorElement.Horizontal.Previous.Disabled;
                            } else {
                                return NavigatorElement.Horizontal.Previous.Normal;
                            }
                        }
                }
            } else {
                // This is the rotated branch. It uses the same type mapping, right-to-left swap
                // and state order as the horizontal branch, only with Vertical elements. A change
                // to one branch has to be repeated in the other.
                switch (navigatorSettings.NavigatorType) {
                    case TabNavigatorType.First:
                        if (isRightToLeft == false) {
                            if ((navigatorSettings.ItemState & (DrawItemState.HotLight | DrawItemState.Checked)) == (DrawItemState.HotLight | DrawItemState.Checked)) {
                                return NavigatorElement.Vertical.First.Pressed;
                            } else if ((navigatorSettings.ItemState & DrawItemState.HotLight) == DrawItemState.HotLight) {
                                return NavigatorElement.Vertical.First.Hot;
                            } else if ((navigatorSettings.ItemState & DrawItemState.Disabled) == DrawItemState.Disabled) {
                                return NavigatorElement.Vertical.First.Disabled;
                            } else {
                                return NavigatorElement.Vertical.First.Normal;
                            }
                        } else {
                            if ((navigatorSettings.ItemState & (DrawItemState.HotLight | DrawItemState.Checked)) == (DrawItemState.HotLight | DrawItemState.Checked)) {
                                return NavigatorElement.Vertical.Last.Pressed;
                            } else if ((navigatorSettings.ItemState & DrawItemState.HotLight) == DrawItemState.HotLight) {
                                return NavigatorElement.Vertical.Last.Hot;
                            } else if ((navigatorSettings.ItemState & DrawItemState.Disabled) == DrawItemState.Disabled) {
                                return NavigatorElement.Vertical.Last.Disabled;
                            } else {
                                return NavigatorElement.Vertical.Last.Normal;
                            }
                        }
                    case TabNavigatorType.Last:
                        if (isRightToLeft == false) {
                            if ((navigatorSettings.ItemState & (DrawItemState.HotLight | DrawItemState.Checked)) == (DrawItemState.HotLight | DrawItemState.Checked)) {
                                return NavigatorElement.Vertical.Last.Pressed;
                            } else if ((navigatorSettings.ItemState & DrawItemState.HotLight) == DrawItemState.HotLight) {
                                return NavigatorElement.Vertical.Last.Hot;
                            } else if ((navigatorSettings.ItemState & DrawItemState.Disabled) == DrawItemState.Disabled) {
                                return NavigatorElement.Vertical.Last.Disabled;
                            } else {
                                return NavigatorElement.Vertical.Last.Normal;
                            }
                        } else {
                            if ((navigatorSettings.ItemState & (DrawItemState.HotLight | DrawItemState.Checked)) == (DrawItemState.HotLight | DrawItemState.Checked)) {
                                return NavigatorElement.Vertical.First.Pressed;
                            } else if ((navigatorSettings.ItemState & DrawItemState.HotLight) == DrawItemState.HotLight) {
                                return NavigatorElement.Vertical.First.Hot;
                            } else if ((navigatorSettings.ItemState & DrawItemState.Disabled) == DrawItemState.Disabled) {
                                return NavigatorElement.Vertical.First.Disabled;
                            } else {
                                return NavigatorElement.Vertical.First.Normal;
                            }
                        }
                    // As in the horizontal branch, any type other than First, Last and Next is
                    // drawn as Previous.
                    default:
                    case TabNavigatorType.Previous:
                        if (isRightToLeft == false) {
                            if ((navigatorSettings.ItemState & (DrawItemState.HotLight | DrawItemState.Checked)) == (DrawItemState.HotLight | DrawItemState.Checked)) {
                                return NavigatorElement.Vertical.Previous.Pressed;
                            } else if ((navigatorSettings.ItemState & DrawItemState.HotLight) == DrawItemState.HotLight) {
                                return NavigatorElement.Vertical.Previous.Hot;
                            } else if ((navigatorSettings.ItemState & DrawItemState.Disabled) == DrawItemState.Disabled) {
                                return NavigatorElement.Vertical.Previous.Disabled;
                            } else {
                                return NavigatorElement.Vertical.Previous.Normal;
                            }
                        } else {
                            if ((navigatorSettings.ItemState & (DrawItemState.HotLight | DrawItemState.Checked)) == (DrawItemState.HotLight | DrawItemState.Checked)) {
                                return NavigatorElement.Vertical.Next.Pressed;
                            } else if ((navigatorSettings.ItemState & DrawItemState.HotLight) == DrawItemState.HotLight) {
                                return NavigatorElement.Vertical.Next.Hot;
                            } else if ((navigatorSettings.ItemState & DrawItemState.Disabled) == DrawItemState.Disabled) {
                                return NavigatorElement.Vertical.Next.Disabled;
                            } else {
                                return NavigatorElement.Vertical.Next.Normal;
                            }
                        }
                    case TabNavigatorType.Next:
                        if (isRightToLeft == false) {
                            if ((navigatorSettings.ItemState & (DrawItemState.HotLight | DrawItemState.Checked)) == (DrawItemState.HotLight | DrawItemState.Checked)) {
                                return NavigatorElement.Vertical.Next.Pressed;
                            } else if ((navigatorSettings.ItemState & DrawItemState.HotLight) == DrawItemState.HotLight) {
                                return NavigatorElement.Vertical.Next.Hot;
                            } else if ((navigatorSettings.ItemState & DrawItemState.Disabled) == DrawItemState.Disabled) {
                                return NavigatorElement.Vertical.Next.Disabled;
                            } else {
                                return NavigatorElement.Vertical.Next.Normal;
                            }
                        } else {
                            if ((navigatorSettings.ItemState & (DrawItemState.HotLight | DrawItemState.Checked)) == (DrawItemState.HotLight | DrawItemState.Checked)) {
                                return NavigatorElement.Vertical.Previous.Pressed;
                            } else if ((navigatorSettings.ItemState & DrawItemState.HotLight) == DrawItemState.HotLight) {
                                return NavigatorElement.Vertical.Previous.Hot;
                            } else if ((navigatorSettings.ItemState & DrawItemState.Disabled) == DrawItemState.Disabled) {
                                return NavigatorElement.Vertical.Previous.Disabled;
                            } else {
                                return NavigatorElement.Vertical.Previous.Normal;
                            }
                        }
                }
            }
        }

        /// <summary>Creates a new instance of the <see cref="Region"/> class for the tab navigator buttons.</summary>
        /// <param name="rectangle">Rectangle that represents the tab navigator buttons.</param>
        /// <param name="buttonType">Type of button.</param>
        /// <returns>New instance of the <see cref="Region"/> class.</returns>
        /// <remarks>If the filled shape of the button is deformed,<br />
        /// Override this method to modify the shape of button.</remarks>
        /// <example>Shape of the button changed with an arc of center angle 30 degree(in case of First button).<br />
        /// In this case, the creation region code is as follows.<br />
        /// <code>GraphicsPath gp = new GraphicsPath();<br />
        /// gp.StartFigure();<br />
        /// gp.AddArc(rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height, 75f, 30f);<br />
        /// gp.AddArc(rectangle.X + 6f, rectangle.Y + 6f, rectangle.Width - 12f, rectangle.Height - 12f, <br />
        /// 75f, -30f);<br />
        /// gp.CloseFigure();<br />
        /// return new Region(gp);</code></example>
        public virtual Region CreateNavigatorRegion(Rectangle rectangle, TabNavigatorType buttonType)
        {
            // The base region is the full button rectangle for every button type. buttonType is
            // not used here; it serves overrides that shape each button differently.
            return new Region(rectangle);
        }
    }

    /// <summary>
    /// Provides the internal settings of the <see cref="StripSkin"/>class.
    /// </summary>
    public struct StripSettings
    {
        #region Value

        #region TabStyle

        /// <summary>
        /// Every field is assigned only by a constructor and exposed through getters, so a
        /// StripSettings value does not change after construction. The zero value of the struct
        /// leaves Text null, Enable false and a 0×0 close-button size. StripSettings.Default
        /// differs: it has empty text, Enable true and a 16×16 close button.
        /// </summary>
        private TabStyle _tabStyle;

        #endregion

        #region Text

        private string _text;

        #endregion

        #region Image

        private Image _image;

        #endregion

        #region BackgroundImage

        private Image _backgroundImage;

        #endregion

        #region ItemState

        private DrawItemState _itemState;

        #endregion

        #region TextOrientation

        private TextOrientation _textOrientation;

        #endregion

        #region HotTrackEffect

        private HotTrackEffect _hotTrackEffect;

        #endregion

        #region HotkeyPrefix

        private System.Drawing.Text.HotkeyPrefix _hotkeyPrefix;

        #endregion

        #region UseMnemonic

        private bool _useMnemonic;

        #endregion

        #region ShowFocus

        private bool _showFocus;

        #endregion

        #region Enable

        /// <summary>
        /// StripSettings.Default sets this to true, while the zero value of the struct has it
        /// false.
        /// </summary>
        private bool _enable;

        #endregion

        #region IsStart

        private bool _isStart;

        #endregion

        #region IsEnd

        private bool _isEnd;

        #endregion

        #region IsPreselected

        private bool _isPreselected;

        #endregion

        #region CloseButtonAlign

        private CloseButtonAlignment _closeButtonAlign;

        #endregion

        #region CloseButtonVisibility

        private CloseButtonVisibility _closeButtonVisibility;

        #endregion

        #region CloseButtonSize

        /// <summary>
        /// The shorter constructor and StripSettings.Default both use 16×16 here.
        /// </summary>
        private Size _closeButtonSize;

        #endregion

        #region CloseButtonState

        private CloseButtonStates _closeButtonState;

        #endregion

        #endregion

        #region Constructor

        /// <summary>Constructor (obsolete)</summary>
        /// <param name="text">Text displayed in the tab.</param>
        /// <param name="image">Image displayed in the tab.</param>
        /// <param name="backgroundImage">Background image of the tab set with the <see cref="TabPortfolio.Tabs"/> property of <see cref="TabPortfolio"/> control. </param>
        /// <param name="currentStyle">The current visual style of the resolve the visual style.</param>
        /// <param name="textOrientation">The direction of the text displayed in the tab.</param>
        /// <param name="hotTrackEffect">The HotTrack effect.</param>
        /// <param name="hotkeyPrefix">Indicates whether and how a mnemonic is displayed.</param>
        /// <param name="itemState">The value that defines the tab state.</param>
        /// <param name="isPreselected">Value indicates a pre-selected state.</param>
        /// <param name="useMnemonic">A value indicating whether the tab text interprets an ampersand (&amp;) character in tab's text as a shortcut-key prefix character.</param>
        /// <param name="showFocus">A value showing the focus.</param>
        /// <param name="enable">A value indicating whether a tab is enabled.</param>
        /// <param name="isStart">A value indicating whether a tab is the first tab.</param>
        /// <param name="isEnd">A value indicating whether a tab is the last tab.</param>
        /// <remarks>The constructor is obsolete in v12. Use the constructor with additional closeButton arguments newly added in v12.</remarks>
        public StripSettings(string text, Image image, Image backgroundImage, TabStyle currentStyle,
            TextOrientation textOrientation, HotTrackEffect hotTrackEffect, System.Drawing.Text.HotkeyPrefix hotkeyPrefix,
            DrawItemState itemState, bool isPreselected, bool useMnemonic, bool showFocus,
            bool enable, bool isStart, bool isEnd) : this(text, image, backgroundImage, currentStyle,
            textOrientation, hotTrackEffect, hotkeyPrefix, itemState, isPreselected, useMnemonic, showFocus,
            enable, isStart, isEnd, CloseButtonAlignment.BeforeContent, CloseButtonVisibility.Never, new Size(16, 16), CloseButtonStates.Normal)
        {
        }

        /// <summary>Constructor</summary>
        /// <param name="text">Text displayed in the tab.</param>
        /// <param name="image">Image displayed in the tab.</param>
        /// <param name="backgroundImage">Background image of the tab set with the <see cref="TabPortfolio.Tabs"/> property of <see cref="TabPortfolio"/> control. </param>
        /// <param name="currentStyle">The current visual style of the resolve the visual style.</param>
        /// <param name="textOrientation">The direction of the text displayed in the tab.</param>
        /// <param name="hotTrackEffect">The HotTrack effect.</param>
        /// <param name="hotkeyPrefix">Indicates whether and how a mnemonic is displayed.</param>
        /// <param name="itemState">The value that defines the tab state.</param>
        /// <param name="isPreselected">Value indicates a pre-selected state.</param>
        /// <param name="useMnemonic">A value indicating whether the tab text interprets an ampersand (&amp;) character in tab's text as a shortcut-key prefix character.</param>
        /// <param name="showFocus">A value showing the focus.</param>
        /// <param name="enable">A value indicating whether a tab is enabled.</param>
        /// <param name="isStart">A value indicating whether a tab is the first tab.</param>
        /// <param name="isEnd">A value indicating whether a tab is the last tab.</param>
        public StripSettings(string text, Image image, Image backgroundImage, TabStyle currentStyle,
                           TextOrientation textOrientation, HotTrackEffect hotTrackEffect, System.Drawing.Text.HotkeyPrefix hotkeyPrefix,
                           DrawItemState itemState, bool isPreselected, bool useMnemonic, bool showFocus,
                           bool enable, bool isStart, bool isEnd,
                           CloseButtonAlignment closeButtonAlign, CloseButtonVisibility closeButtonVisibility,
                           Size closeButtonSize, CloseButtonStates closeButtonState)
        {
            this._text = text;
            this._image = image;
            this._backgroundImage = backgroundImage;
            // The currentStyle parameter is stored as TabStyle. StripSettings.Default passes null
            // for it.
            this._tabStyle = currentStyle;
            this._textOrientation = textOrientation;
            this._hotTrackEffect = hotTrackEffect;
            this._hotkeyPrefix = hotkeyPrefix;
            this._itemState = itemState;
            this._isPreselected = isPreselected;
            this._useMnemonic = useMnemonic;
            this._showFocus = showFocus;
            this._enable = enable;
            this._isStart = isStart;
            this._isEnd = isEnd;
            // The shorter constructor fills these four fields with BeforeContent, Never, a 16×16
            // size and Normal. Tabs built through it therefore always carry close-button
            // visibility Never.
            this._closeButtonAlign = closeButtonAlign;
            this._closeButtonVisibility = closeButtonVisibility;
            this._closeButtonSize = closeButtonSize;
            this._closeButtonState = closeButtonState;
        }

        #endregion

        #region Value ^v(4.0.2012.3000)

        /// <summary>Gets the text displayed in the tab.</summary>
        public string Text
        {
            get { return _text; }
        }

        /// <summary>Gets the image displayed in the tab.</summary>
        public Image Image
        {
            get { return _image; }
        }

        /// <summary>Gets the visual style of the resolve the visual style.</summary>
        public TabStyle TabStyle
        {
            get { return _tabStyle; }
        }

        /// <summary>Gets the value that defines the tab state.</summary>
        public DrawItemState ItemState
        {
            get { return _itemState; }
        }

        /// <summary>Gets the HotTrack effect.</summary>
        public HotTrackEffect HotTrackEffect
        {
            get { return _hotTrackEffect; }
        }

        /// <summary>Gets the indicates whether and how a mnemonic is displayed.</summary>
        public System.Drawing.Text.HotkeyPrefix HotkeyPrefix
        {
            get { return _hotkeyPrefix; }
        }

        /// <summary>Gets the direction of the text displayed in the tab.</summary>
        public TextOrientation TextOrientation
        {
            get { return _textOrientation; }
        }

        /// <summary>Gets the background image of the tab set with the <see cref="TabPortfolio.Tabs"/> property of <see cref="TabPortfolio"/> control.</summary>
        public Image BackgroundImage
        {
            get { return this._backgroundImage; }
        }

        /// <summary>Gets a value indicating the pre-selected state.</summary>
        public bool IsPreselected
        {
            get { return this._isPreselected; }
        }

        /// <summary>Gets a value indicating whether the tab text interprets an ampersand (&amp;) character in tab's text as a shortcut-key prefix character.</summary>
        public bool UseMnemonic
        {
            get { return this._useMnemonic; }
        }

        /// <summary>Gets a value showing the focus.</summary>
        public bool ShowFocus
        {
            get { return this._showFocus; }
        }

        /// <summary>Gets a value indicating whether a tab is enabled.</summary>
        public bool Enable
        {
            get { return _enable; }
        }

        /// <summary>Gets a value indicating whether a tab is the first tab.</summary>
        public bool IsStart
        {
            get { return this._isStart; }
        }

        /// <summary>Gets a value indicating whether a tab is the last tab.</summary>
        public bool IsEnd
        {
            get { return this._isEnd; }
        }

        /// <summary>(v12)Gets the special animation size displayed at close button position..</summary>
        public Size CloseButtonSize
        {
            get { return this._closeButtonSize; }
        }

        /// <summary>(v12)Gets the special animation align displayed at close button position.</summary>
        public CloseButtonAlignment CloseButtonAlign
        {
            get { return this._closeButtonAlign; }
        }

        /// <summary>(v12)Gets the special animation visibility displayed at close button position.</summary>
        public CloseButtonVisibility CloseButtonVisibility
        {
            get { return this._closeButtonVisibility; }
        }

        /// <summary>(v12)Gets the state of close button.</summary>
        public CloseButtonStates CloseButtonState
        {
            get { return _closeButtonState; }
        }
        #endregion

        #region Initialization

        /// <summary>Default setting</summary>
        public static StripSettings Default = new StripSettings(String.Empty, null, null, null,
             TextOrientation.Horizontal, HotTrackEffect.NotSet, 0, 0, false, false, false, true,
             false, false, CloseButtonAlignment.BeforeContent, CloseButtonVisibility.Never, new Size(16, 16), CloseButtonStates.Normal);

        #endregion
    }

    /// <summary>
    /// Provides the internal settings of the <see cref="StripSkin"/>class.
    /// </summary>
    public struct NavigatorSettings
    {
        #region Value

        #region NavigatorType

        /// <summary>
        /// CreateNavigatorElement draws any type other than First, Last and Next as Previous. This
        /// includes the Back type used by NavigatorSettings.Default.
        /// </summary>
        private TabNavigatorType _navigatorType;

        #endregion

        #region Style

        /// <summary>
        /// Skin.DrawNavigatorButton reads VisualStyle, BackColor and ForeColor from this style, so
        /// the style must be set before drawing.
        /// </summary>
        private NavigatorStyle _style;

        #endregion

        #region ItemState

        /// <summary>
        /// Only HotLight, Checked and Disabled affect the navigator element, and they are tested in
        /// the order HotLight+Checked, HotLight, Disabled. Any other flag leaves the button Normal.
        /// </summary>
        private DrawItemState _itemState;

        #endregion

        #region Image

        private Image _image;

        #endregion

        #region Rotate

        /// <summary>
        /// When true, the Vertical navigator elements are used instead of the Horizontal ones.
        /// </summary>
        private bool _rotate;

        #endregion

        #endregion

        #region Constructor

        /// <summary>Constructor</summary>
        /// <param name="buttonType">Type of navigator buttons.</param>
        /// <param name="image">Image displayed in the tab navigator buttons.</param>
        /// <param name="navigatorStyle">The <see cref="GrapeCity.Win.Containers.NavigatorStyle"/> object that represents a style of the tab navigator elements.</param>
        public NavigatorSettings(TabNavigatorType buttonType, Image image, NavigatorStyle navigatorStyle,
            DrawItemState itemState, bool rotate)
        {
            this._navigatorType = buttonType;
            this._image = image;
            this._style = navigatorStyle;
            this._itemState = itemState;
            this._rotate = rotate;
        }

        #endregion

        #region Value ^v(4.0.2012.3000)

        /// <summary>Gets the type of the navigator element.</summary>
        public TabNavigatorType NavigatorType
        {
            get { return _navigatorType; }
        }

        /// <summary>Gets the <see cref="GrapeCity.Win.Containers.NavigatorStyle"/> object that represents a style of the tab navigator elements.</summary>
        public NavigatorStyle Style
        {
            get { return _style; }
        }

        /// <summary>Gets the value that defines the navigator state.</summary>
        public DrawItemState ItemState
        {
            get { return _itemState; }
        }

        /// <summary>Gets the image displayed in the tab navigator buttons.</summary>
        public Image Image
        {
            get { return _image; }
        }

        /// <summary>Gets the tab navigator buttons is rotated.</summary>
        public bool Rotate
        {
            get { return this._rotate; }
        }
        #endregion

        /// <summary>Default setting</summary>
        public static NavigatorSettings Default = new NavigatorSettings(TabNavigatorType.Back, null, null, 0, false);
    }

    /// <summary>
    /// Provides the internal settings of the <see cref="StripSkin"/>class.
    /// </summary>
    public struct ControlSettings
    {
        #region Value

        #region BackColor

        private Color _backColor;

        #endregion

        #region ForeColor

        private Color _foreColor;

        #endregion

        #region OutLineColor

        private Color _outLineColor;

        #endregion

        #region Alignment

        private TabAlignment _alignment;

        #endregion

        #region TabBorder ^v7.0(2008.0918.3000)

        private int _tabIndentation;

        #endregion

        #region TabSpace ^v7.0(2008.0918.3000)

        private int _tabSpace;

        #endregion

        #region TransparentBackground ^v7.0(2008.0918.3000)

        private bool _transparentBackground;

        #endregion

        #region Flat

        private bool _flat;

        #endregion

        #region BackgroundImage ^v(4.0.2012.3000)

        private Image _backgroundImage;

        #endregion

        #region RightToLeft ^v7.0(2008.0918.3000)

        /// <summary>
        /// When true, CreateNavigatorElement swaps First with Last and Previous with Next.
        /// </summary>
        private bool _rightToLeft;

        #endregion

        #region EnabledHotTrack ^v(4.0.2012.3000)

        private bool _enabledHotTrack;

        #endregion

        #region ControlClientRectangle ^v8.0

        private Rectangle _controlClientRectangle;

        #endregion

        #region LayoutStyle ^v9.0(2010.8.16)

        /// <summary>
        /// DrawNavigatorButton passes this value only to renderers deriving from
        /// Office2007NavigatorRenderer.
        /// </summary>
        private LayoutStyle _layoutStyle;

        #endregion

        #endregion

        #region Constructor

        /// <summary>Constructor</summary>
        public ControlSettings(Color foreColor, Color backColor, Color outLineColor, TabAlignment alignment,
            int tabIndentation, int tabSpace, bool transparentBackground, bool flat,
            Image backgroundImage, bool rightToLeft, bool enableHotTrack)
        {
            // The constructor takes foreColor before backColor, while the fields are declared in
            // the opposite order. Positional callers must follow the parameter order, because both
            // arguments are Color and a swap still compiles.
            this._foreColor = foreColor;
            this._backColor = backColor;
            this._outLineColor = outLineColor;
            this._alignment = alignment;
            this._tabIndentation = tabIndentation;
            this._tabSpace = tabSpace;
            this._transparentBackground = transparentBackground;
            this._flat = flat;
            this._backgroundImage = backgroundImage;
            this._rightToLeft = rightToLeft;
            this._enabledHotTrack = enableHotTrack;
            // Neither value is a constructor parameter. They start as Empty and Normal and can
            // only be changed through the internal setters after construction.
            this._controlClientRectangle = Rectangle.Empty;
            this._layoutStyle = LayoutStyle.Normal;
        }



        #endregion

        #region Value ^v(4.0.2012.3000)

        /// <summary>Gets the background color of the control.</summary>
        public Color BackColor
        {
            get { return _backColor; }
        }

        /// <summary>Gets the foreground color of the control.</summary>
        public Color ForeColor
        {
            get { return _foreColor; }
        }

        /// <summary>Gets the outline color of the control.</summary>
        public Color OutLineColor
        {
            get { return _outLineColor; }
        }

        /// <summary>Gets a value indicating the tab alignment.</summary>
        public TabAlignment Alignment
        {
            get { return _alignment; }
        }

        /// <summary>Gets the number of pixels for a tab corner on either side.</summary>
        public int TabIndentation
        {
            get { return _tabIndentation; }
        }

        /// <summary>Gets the number of pixels by which the tabs overlap.</summary>
        public int TabSpace
        {
            get { return _tabSpace; }
        }

        /// <summary>Gets a value indicating whether the background is transparent.</summary>
        public bool TransparentBackground
        {
            get { return _transparentBackground; }
        }

        /// <summary>Gets a value whether the tab strip is flat.</summary>
        public bool Flat
        {
            get { return _flat; }
        }

        /// <summary>Gets the image currently displayed.</summary>
        public Image BackgroundImage
        {
            get
            {
                return this._backgroundImage;
            }
        }

        /// <summary>Gets a value indicating whether the element's visible properties, such as text, are displayed from right to left instead of from left to right.</summary>
        public bool RightToLeft
        {
            get { return this._rightToLeft; }
        }

        /// <summary>Gets a value indicating whether the tab can be tracked.</summary>
        public bool EnabledHotTrack
        {
            get { return this._enabledHotTrack; }
        }
        /// <summary>size of client area</summary>
        internal Rectangle ControlClientRectangle
        {
            get { return this._controlClientRectangle; }
            // ControlSettings is a struct, so setting this on a copy, such as a value returned
            // from a property or method, leaves the original unchanged. Set it on the variable or
            // field that is later passed on.
            set { this._controlClientRectangle = value; }
        }
        /// <summary>Layout style</summary>
        internal LayoutStyle LayoutStyle
        {
            get { return _layoutStyle; }
            // This follows the same value-copy rule as ControlClientRectangle. The layout style
            // reaches DrawNavigatorButton only if it is set on the instance actually passed in.
            set { _layoutStyle = value; }
        }
        #endregion

        #region Initialization ^v7.0(2008.0918.3000)

        /// <summary>Default setting</summary>
        public static ControlSettings Default = new ControlSettings(Color.Empty, Color.Empty, Color.Empty, 0,
            0, 0, false, false, null, false, false);

        #endregion
    }
}

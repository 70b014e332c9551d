using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Text;
using System.Windows.Forms;
using System.Xml;
using C1.Framework;
using C1.Win.Ribbon.Localization;
using C1.Win.SuperTooltip;
using C1CategoryAttribute = C1.Win.Ribbon.Localization.C1CategoryAttribute;
using C1DescriptionAttribute = C1.Win.Ribbon.Localization.C1DescriptionAttribute;

namespace C1.Win.Ribbon
{
    /// <summary>
    /// Provides C1 rich tooltip settings for the <see cref="C1Ribbon"/>, <see cref="C1ApplicationMenu"/> and <see cref="C1Gallery"/>.
    /// </summary>
    /// <remarks>
    /// C1 rich tooltips allow you to display more information than just a short help text usually associated with tooltips.
    /// The C1 rich tooltip can consist of a text, one or more images, have custom colors, and so on.
    /// </remarks>
    [TypeConverter(typeof(GenericExpandableConverter))]
    public class ToolTipSettings
    {
        /// <summary>
        /// Internal constructor.
        /// </summary>
        internal ToolTipSettings(C1SuperTooltipBase toolTip, Font font)
        {
            _toolTip = toolTip;

            _font = font;

            // Delays are in milliseconds; these match the defaults that Load reads back and Save
            // omits, so a file written with defaults reloads to the same state.
            _toolTip.AutomaticDelay = 900;
            // A very large pop delay keeps the tooltip up for as long as the pointer rests, in
            // practice; 1000000 ms is about 16.7 minutes.
            _toolTip.AutoPopDelay = 1000000;
            // The tooltip is seeded from the same defaults that the baseline fields hold, so
            // ShouldSerializeBorderColor, BackColor and ForeColor start out false.
            _toolTip.BorderColor = DefaultBorderColor;
            // _backgroundGradient is still its default enum value here, because the constructor
            // runs before any BackgroundGradientSetting assignment.
            _toolTip.BackgroundGradient = (SuperTooltip.BackgroundGradient)_backgroundGradient;
            // The font passed in becomes both the live font and the baseline in _font, so
            // ShouldSerializeFont starts out false.
            _toolTip.Font = font;
            _toolTip.BackColor = DefaultBackColor;
            _toolTip.ForeColor = DefaultForeColor;
        }

        /// <summary>Do not serialize.</summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void Load(XmlNode node)
        {
            // Load resets every property that has no attribute, instead of leaving it as it was,
            // so loading the same node twice always gives the same state.
            Active = C1.Framework.XmlUtil.Read(node, "active", true);
            // AutomaticDelay must be read before InitialDelay and ReshowDelay, because their
            // defaults derive from it; its setter also resets AutoPopDelay.
            AutomaticDelay = C1.Framework.XmlUtil.Read(node, "automaticDelay", 900);
            // AutoPopDelay is read after AutomaticDelay, because setting AutomaticDelay forces
            // AutoPopDelay back to its default and would overwrite a stored value.
            AutoPopDelay = C1.Framework.XmlUtil.Read(node, "autoPopDelay", 1000000);
            ShowAlways = C1.Framework.XmlUtil.Read(node, "showAlways", false);

            // An absent attribute means "follow AutomaticDelay"; a malformed number makes
            // int.Parse throw instead of falling back.
            string s = C1.Framework.XmlUtil.Read(node, "initialDelay", string.Empty);
            if (s.Length > 0)
            {
                this.InitialDelay = int.Parse(s);
            }
            else
            {
                this.ResetInitialDelay();
            }

            // With no attribute the delay is reset to AutomaticDelay / 5; for example, 900 gives
            // 180.
            s = C1.Framework.XmlUtil.Read(node, "reshowDelay", string.Empty);
            if (s.Length > 0)
            {
                this.ReshowDelay = int.Parse(s);
            }
            else
            {
                this.ResetReshowDelay();
            }

            // Enum.Parse is case-sensitive here and throws on an unknown name.
            s = C1.Framework.XmlUtil.Read(node, "backgroundGradient", string.Empty);
            if (s.Length > 0)
            {
                BackgroundGradient = (ToolTipGradient)Enum.Parse(typeof(ToolTipGradient), s);
            }
            else
            {
                ResetBackgroundGradient();
            }

            // The hex attribute wins over the older decimal one; both hold a full 32-bit ARGB
            // value, as written by ToArgb().ToString("X8").
            s = C1.Framework.XmlUtil.Read(node, "backColor0x", string.Empty);
            if (s.Length > 0)
            {
                // AllowHexSpecifier takes only hex digits with no "0x" prefix; "FFFFFFFF" parses
                // to -1, which is opaque white.
                BackColor = ColorPalette.ColorFromArgb(int.Parse(s, System.Globalization.NumberStyles.AllowHexSpecifier));
            }
            else
            {
                s = C1.Framework.XmlUtil.Read(node, "backColor", string.Empty);
                if (s.Length > 0)
                {
                    // A colour with alpha below 255 is discarded by the BackColor setter, which
                    // keeps the baseline colour instead.
                    BackColor = ColorPalette.ColorFromArgb(int.Parse(s));
                }
                else
                {
                    this.ResetBackColor();
                }
            }

            s = C1.Framework.XmlUtil.Read(node, "foreColor0x", string.Empty);
            if (s.Length > 0)
            {
                ForeColor = ColorPalette.ColorFromArgb(int.Parse(s, System.Globalization.NumberStyles.AllowHexSpecifier));
            }
            else
            {
                s = C1.Framework.XmlUtil.Read(node, "foreColor", string.Empty);
                if (s.Length > 0)
                {
                    ForeColor = ColorPalette.ColorFromArgb(int.Parse(s));
                }
                else
                {
                    this.ResetForeColor();
                }
            }

            // The font string is parsed with the invariant culture to match Save, so files move
            // between machines with different decimal separators.
            s = C1.Framework.XmlUtil.Read(node, "font", string.Empty);
            if (s.Length > 0)
            {
                var fontConverter = TypeDescriptor.GetConverter(typeof(Font));
                Font = (Font)fontConverter.ConvertFromString(null, System.Globalization.CultureInfo.InvariantCulture, s);
            }
            else
            {
                ResetFont();
            }

            // Shadow, Border, RoundedCorners and UseFading are read as raw attributes because
            // their "set" flags, not their values, decide whether they are saved; a missing
            // attribute clears the flag.
            XmlAttribute attr = node.Attributes["shadow"];
            if (attr != null)
            {
                // bool.Parse takes "True" or "False" in any case, as written by bool.ToString, and
                // throws on anything else.
                Shadow = bool.Parse(attr.Value);
            }
            else
            {
                ResetShadow();
            }

            attr = node.Attributes["border"];
            if (attr != null)
            {
                Border = bool.Parse(attr.Value);
            }
            else
            {
                ResetBorder();
            }

            s = C1.Framework.XmlUtil.Read(node, "borderColor0x", string.Empty);
            if (s.Length > 0)
            {
                BorderColor = ColorPalette.ColorFromArgb(int.Parse(s, System.Globalization.NumberStyles.AllowHexSpecifier));
            }
            else
            {
                s = C1.Framework.XmlUtil.Read(node, "borderColor", string.Empty);
                if (s.Length > 0)
                {
                    BorderColor = ColorPalette.ColorFromArgb(int.Parse(s));
                }
                else
                {
                    ResetBorderColor();
                }
            }

            // The image is assigned even when the attribute is absent, so a missing
            // backgroundImage leaves no image.
            BackgroundImage = C1.Framework.XmlUtil.ReadImage(node, "backgroundImage");

            s = C1.Framework.XmlUtil.Read(node, "backgroundImageLayout", string.Empty);
            if (s.Length > 0)
            {
                BackgroundImageLayout = (BackgroundImageLayout)Enum.Parse(typeof(BackgroundImageLayout), s);
            }
            else
            {
                // TileStretch is the default layout that Save omits.
                BackgroundImageLayout = BackgroundImageLayout.TileStretch;
            }

            IsBalloon = C1.Framework.XmlUtil.Read(node, "isBalloon", false);

            attr = node.Attributes["roundedCorners"];
            if (attr != null)
            {
                RoundedCorners = bool.Parse(attr.Value);
            }
            else
            {
                ResetRoundedCorners();
            }

            StripAmpersands = C1.Framework.XmlUtil.Read(node, "stripAmpersands", false);

            attr = node.Attributes["useFading"];
            if (attr != null)
            {
                UseFading = bool.Parse(attr.Value);
            }
            else
            {
                ResetUseFading();
            }

            // Opacity is passed through without clamping to the 0–1 range.
            this.Opacity = C1.Framework.XmlUtil.Read(node, "opacity", 1.0);

            this.HitTestVisible = C1.Framework.XmlUtil.Read(node, "hitTestVisible", false);

            this.MaximumWidth = C1.Framework.XmlUtil.Read(node, "maximumWidth", 0);

            s = C1.Framework.XmlUtil.Read(node, "placementMode", string.Empty);
            if (s.Length > 0)
            {
                PlacementMode = (PlacementMode)Enum.Parse(typeof(PlacementMode), s);
            }
            else
            {
                PlacementMode = PlacementMode.Default;
            }

            // Images are cleared first so that loading replaces the collection and does not add to
            // it.
            this.Images.Clear();
            // node is reused here, so from this point on it refers to the images element and no
            // longer to the settings node.
            node = node.SelectSingleNode("images");
            if (node != null)
            {
                foreach (XmlNode child in node.ChildNodes)
                {
                    // Only element children are read; whitespace and comment nodes are skipped.
                    if (child.NodeType == XmlNodeType.Element)
                    {
                        ImageEntry entry = new ImageEntry();
                        entry.Key = XmlUtil.Read(child, "key", string.Empty);
                        entry.Image = XmlUtil.ReadImage(child, "image");
                        // Entries with an empty key or an unreadable image are dropped, which
                        // matches the filter in Save.
                        if (entry.Key.Length > 0 && entry.Image != null)
                        {
                            ((System.Collections.ObjectModel.Collection<ImageEntry>)this.Images).Add(entry);
                        }
                    }
                }
            }
        }

        /// <summary>Do not serialize.</summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void Save(XmlWriter writer)
        {
            // Every attribute is written before any child element, as XmlWriter requires; the
            // images element must stay last.
            writer.WriteStartElement("toolTipSettings");

            C1.Framework.XmlUtil.Write(writer, "active", Active, true);
            // The last argument is the default; a value equal to it is not written, and Load
            // restores that same default.
            C1.Framework.XmlUtil.Write(writer, "automaticDelay", AutomaticDelay, 900);
            C1.Framework.XmlUtil.Write(writer, "autoPopDelay", AutoPopDelay, 1000000);
            C1.Framework.XmlUtil.Write(writer, "showAlways", ShowAlways, false);

            // InitialDelay is written only when it differs from AutomaticDelay, the value Load
            // falls back to.
            if (this.ShouldSerializeInitialDelay())
            {
                // ToString uses the current culture; for int values that gives plain digits, which
                // int.Parse in Load accepts.
                writer.WriteAttributeString("initialDelay", InitialDelay.ToString());
            }

            if (this.ShouldSerializeReshowDelay())
            {
                writer.WriteAttributeString("reshowDelay", ReshowDelay.ToString());
            }

            if (ShouldSerializeBackgroundGradient())
            {
                writer.WriteAttributeString("backgroundGradient", BackgroundGradient.ToString());
            }

            if (ShouldSerializeBackColor())
            {
                // Only the hex form is written, so the decimal attribute is read only for older
                // files.
                writer.WriteAttributeString("backColor0x", BackColor.ToArgb().ToString("X8"));
            }

            if (ShouldSerializeForeColor())
            {
                writer.WriteAttributeString("foreColor0x", ForeColor.ToArgb().ToString("X8"));
            }

            if (ShouldSerializeFont())
            {
                string s = TypeDescriptor.GetConverter(typeof(Font)).ConvertToString(null, System.Globalization.CultureInfo.InvariantCulture, this.Font);
                writer.WriteAttributeString("font", s);
            }

            if (ShouldSerializeShadow())
            {
                writer.WriteAttributeString("shadow", Shadow.ToString());
            }

            if (ShouldSerializeBorder())
            {
                writer.WriteAttributeString("border", Border.ToString());
            }

            if (ShouldSerializeBorderColor())
            {
                writer.WriteAttributeString("borderColor0x", BorderColor.ToArgb().ToString("X8"));
            }

            if (BackgroundImage != null)
            {
                XmlUtil.WriteImage(writer, "backgroundImage", BackgroundImage);
            }

            // The default layout is omitted, because Load treats a missing attribute as
            // TileStretch.
            if (BackgroundImageLayout != BackgroundImageLayout.TileStretch)
                writer.WriteAttributeString("backgroundImageLayout", BackgroundImageLayout.ToString());

            XmlUtil.Write(writer, "isBalloon", IsBalloon, false);

            if (ShouldSerializeRoundedCorners())
            {
                writer.WriteAttributeString("roundedCorners", RoundedCorners.ToString());
            }

            C1.Framework.XmlUtil.Write(writer, "stripAmpersands", StripAmpersands, false);

            if (ShouldSerializeUseFading())
            {
                writer.WriteAttributeString("useFading", UseFading.ToString());
            }

            C1.Framework.XmlUtil.Write(writer, "opacity", this.Opacity, 1.0);
            C1.Framework.XmlUtil.Write(writer, "hitTestVisible", HitTestVisible, false);
            C1.Framework.XmlUtil.Write(writer, "maximumWidth", MaximumWidth, 0);

            if (PlacementMode != PlacementMode.Default)
                writer.WriteAttributeString("placementMode", PlacementMode.ToString());

            // An images element is written when the collection has entries, even if every entry is
            // filtered out; it is then empty, which Load accepts.
            if (Images.Count > 0)
            {
                writer.WriteStartElement("images");
                foreach (ImageEntry entry in this.Images)
                {
                    if (!string.IsNullOrEmpty(entry.Key) && entry.Image != null)
                    {
                        writer.WriteStartElement("imageEntry");
                        writer.WriteAttributeString("key", entry.Key);
                        XmlUtil.WriteImage(writer, "image", entry.Image);
                        writer.WriteEndElement();
                    }
                }
                writer.WriteEndElement();
            }

            writer.WriteEndElement();
        }

        /// <summary>
        /// Every public property lives on _toolTip; the private fields below hold the baseline
        /// defaults that the Reset and ShouldSerialize methods compare against.
        /// </summary>
        private readonly C1SuperTooltipBase _toolTip;
        private Font _font;
        private ToolTipGradient _backgroundGradient;

        private bool _shadow;
        /// <summary>
        /// Each "Set" flag records an explicit assignment; while it is false, the owner can push a
        /// new baseline through the matching *Setting property.
        /// </summary>
        private bool _shadowSet;

        private bool _border = true;
        private bool _borderSet;

        private bool _roundedCorners = true;
        private bool _roundedCornersSet;

        private bool _useFading = true;
        private bool _useFadingSet;

        private Color _borderColor = DefaultBorderColor;
        private Color _foreColor = DefaultForeColor;
        private Color _backColor = DefaultBackColor;

        /// <summary>
        /// These are the defaults that the constructor seeds and that the Reset*Setting methods
        /// restore.
        /// </summary>
        private static readonly Color DefaultBorderColor = Color.FromArgb(255, 190, 190, 190);
        private static readonly Color DefaultForeColor = Color.FromArgb(255, 93, 93, 93);
        private static readonly Color DefaultBackColor = Color.White;

        /// <summary>
        /// The *Setting members let the owner change a baseline; the live tooltip follows only
        /// while the user has not overridden the value.
        /// </summary>
        internal Font FontSetting
        {
            get
            {
                return _font;
            }
            set
            {
                // The override test runs before _font changes, because ShouldSerializeFont
                // compares the live font with the old baseline.
                if (!ShouldSerializeFont())
                {
                    // A font the user has set is kept; only the baseline moves, so that font now
                    // counts as differing from it.
                    _toolTip.Font = value;
                }
                _font = value;
            }
        }

        internal ToolTipGradient BackgroundGradientSetting
        {
            get
            {
                return _backgroundGradient;
            }
            set
            {
                // This check must come before the assignment, because an explicit gradient keeps
                // its value while only the baseline changes.
                if (!ShouldSerializeBackgroundGradient())
                {
                    _toolTip.BackgroundGradient = (SuperTooltip.BackgroundGradient)value;
                }
                _backgroundGradient = value;
            }
        }

        internal Color BackColorSetting
        {
            get
            {
                return _backColor;
            }
            set
            {
                // If the live colour still equals the old baseline, it follows the new one, and so
                // it stays unserialized.
                if (!ShouldSerializeBackColor())
                {
                    _toolTip.BackColor = value;
                }
                _backColor = value;
            }
        }

        internal void ResetBackColorSetting()
        {
            BackColorSetting = DefaultBackColor;
        }

        internal Color ForeColorSetting
        {
            get
            {
                return _foreColor;
            }
            set
            {
                if (!this.ShouldSerializeForeColor())
                {
                    _toolTip.ForeColor = value;
                }
                _foreColor = value;
            }
        }

        internal void ResetForeColorSetting()
        {
            ForeColorSetting = DefaultForeColor;
        }

        internal Color BorderColorSetting
        {
            get
            {
                return _borderColor;
            }
            set
            {
                if (!ShouldSerializeBorderColor())
                {
                    _toolTip.BorderColor = value;
                }
                _borderColor = value;
            }
        }

        internal void ResetBorderColorSetting()
        {
            BorderColorSetting = DefaultBorderColor;
        }

        internal bool BorderSetting
        {
            get
            {
                return _border;
            }
            set
            {
                if (!this.ShouldSerializeBorder())
                {
                    _toolTip.Border = value;
                }
                _border = value;
            }
        }

        internal void ResetBorderSetting()
        {
            this.BorderSetting = true;
        }

        internal bool ShadowSetting
        {
            get
            {
                return _shadow;
            }
            set
            {
                if (!this.ShouldSerializeShadow())
                {
                    _toolTip.Shadow = value;
                }
                _shadow = value;
            }
        }

        internal void ResetShadowSetting()
        {
            this.ShadowSetting = false;
        }

        internal bool RoundedCornersSetting
        {
            get
            {
                return _roundedCorners;
            }
            set
            {
                // This reads the flag directly, which is the same test that
                // ShouldSerializeRoundedCorners makes.
                if (!_roundedCornersSet)
                {
                    _toolTip.RoundedCorners = value;
                }
                _roundedCorners = value;
            }
        }

        internal void ResetRoundedCornersSetting()
        {
            RoundedCornersSetting = true;
        }

        internal bool UseFadingSetting
        {
            get
            {
                return _useFading;
            }
            set
            {
                if (!_useFadingSet)
                {
                    _toolTip.UseFading = value;
                }
                _useFading = value;
            }
        }

        internal void ResetUseFadingSetting()
        {
            UseFadingSetting = true;
        }

        /// <summary>
        /// Gets or sets a value indicating whether the tooltip is currently active.
        /// </summary>
        /// <remarks>
        /// This property is set to true when the tooltip is currently allowed to show.
        /// If you set this property to false, the tooltip will no longer appear for any control.
        /// </remarks>
        [C1Category("Behavior")]
        [C1Description("ToolTipSettings.Active", "Gets or sets a value indicating whether the tooltip is currently active.")]
        [DefaultValue(true)]
        public bool Active
        {
            get
            {
                return _toolTip.Active;
            }
            set
            {
                _toolTip.Active = value;
            }
        }

        /// <summary>
        /// Gets or sets the automatic delay for the rich tooltip.
        /// The value is set in milliseconds.
        /// </summary>
        /// <remarks>
        /// Negative values are replaced with the default of 900 milliseconds.
        /// Setting this property also resets <see cref="AutoPopDelay"/> to its default value.
        /// </remarks>
        [C1Category("Behavior")]
        [C1Description("ToolTipSettings.AutomaticDelay", "The automatic delay for the rich tooltip.")]
        [RefreshProperties(RefreshProperties.Repaint)]
        [DefaultValue(900)]
        public int AutomaticDelay
        {
            get
            {
                return _toolTip.AutomaticDelay;
            }
            set
            {
                // A negative value restores the default of 900 instead of throwing.
                if (value < 0)
                {
                    value = 900;
                }
                _toolTip.AutomaticDelay = value;
                // -1 goes through AutoPopDelay's negative check, which sets it to 1000000.
                AutoPopDelay = -1;
            }
        }

        /// <summary>
        /// Gets or sets the period of time the tooltip remains visible if the mouse pointer
        /// is resting on a control that has a valid tooltip description.
        /// The default time is 1000000 milliseconds.
        /// </summary>
        [C1Category("Behavior")]
        [C1Description("ToolTipSettings.AutoPopDelay", "The period of time (in milliseconds) the tooltip remains visible if the mouse pointer is stationary within a control.")]
        [DefaultValue(1000000)]
        public int AutoPopDelay
        {
            get
            {
                return _toolTip.AutoPopDelay;
            }
            set
            {
                if (value < 0)
                {
                    value = 1000000;
                }
                _toolTip.AutoPopDelay = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether a tooltip window is displayed
        /// even when its parent control is not active.
        /// </summary>
        [C1Category("Behavior")]
        [C1Description("ToolTipSettings.ShowAlways", "Indicates whether a tooltip window is displayed even when its parent control is not active.")]
        [DefaultValue(false)]
        public bool ShowAlways
        {
            get
            {
                return _toolTip.ShowAlways;
            }
            set
            {
                _toolTip.ShowAlways = value;
            }
        }

        /// <summary>
        /// Gets or sets the time that passes before the tooltip appears.
        /// </summary>
        /// <remarks>
        /// The InitialDelay property determines the length of time that must
        /// pass while the mouse pointer remains stationary before the tooltip window appears.
        /// You can change this property to increase or decrease the delay.
        /// </remarks>
        [C1Category("Behavior")]
        [C1Description("ToolTipSettings.InitialDelay", "The time that passes before the tooltip appears.")]
        public int InitialDelay
        {
            get
            {
                return _toolTip.InitialDelay;
            }
            set
            {
                // A negative value resets to follow AutomaticDelay instead of throwing.
                if (value >= 0)
                {
                    _toolTip.InitialDelay = value;
                }
                else
                {
                    ResetInitialDelay();
                }
            }
        }

        /// <summary>
        /// Indicates whether the <see cref="InitialDelay"/> property should be persisted.
        /// </summary>
        protected bool ShouldSerializeInitialDelay()
        {
            // The default InitialDelay is not fixed; it tracks the current AutomaticDelay.
            return InitialDelay != AutomaticDelay;
        }

        /// <summary>
        /// Resets the <see cref="InitialDelay"/> property to its default value.
        /// </summary>
        protected void ResetInitialDelay()
        {
            InitialDelay = AutomaticDelay;
        }

        /// <summary>
        /// Gets or sets the length of time that must transpire before subsequent tooltip windows appear as
        /// the mouse pointer moves from one control to another.
        /// </summary>
        /// <remarks>
        /// The ReshowDelay property determines the length of time that passes before
        /// another tooltip window appears, as the mouse pointer moves from one control
        /// to another. If the mouse pointer moves to another control within the length of time specified
        /// by this property, a tooltip window immediately appears without waiting for a delay.
        /// </remarks>
        [C1Category("Behavior")]
        [C1Description("ToolTipSettings.ReshowDelay", "The length of time that must transpire before subsequent tooltip windows appear as the mouse pointer moves from one control to another.")]
        public int ReshowDelay
        {
            get
            {
                return _toolTip.ReshowDelay;
            }
            set
            {
                if (value >= 0)
                {
                    _toolTip.ReshowDelay = value;
                }
                else
                {
                    ResetReshowDelay();
                }
            }
        }

        /// <summary>
        /// Indicates whether the <see cref="ReshowDelay"/>> property should be persisted.
        /// </summary>
        protected bool ShouldSerializeReshowDelay()
        {
            // Integer division; an AutomaticDelay of 903 gives 180, so a stored 180 is not
            // written.
            return ReshowDelay != AutomaticDelay / 5;
        }

        /// <summary>
        /// Resets the <see cref="ReshowDelay"/>> property to its default value.
        /// </summary>
        protected void ResetReshowDelay()
        {
            ReshowDelay = AutomaticDelay / 5;
        }

        private bool _backgroundGradientSet;

        /// <summary>
        /// Gets or sets the background gradient for the tooltip.
        /// </summary>
        [C1Category("Appearance")]
        [C1Description("ToolTipSettings.BackgroundGradient", "Specifies a background gradient for the tooltips.")]
        public ToolTipGradient BackgroundGradient
        {
            get
            {
                return (ToolTipGradient)_toolTip.BackgroundGradient;
            }
            set
            {
                // Any assignment marks the value as explicit, even when it equals the baseline, so
                // it is then always saved.
                _toolTip.BackgroundGradient = (SuperTooltip.BackgroundGradient)value;
                _backgroundGradientSet = true;
            }
        }

        /// <summary>
        /// Indicates whether the <see cref="BackgroundGradient"/> property should be persisted.
        /// </summary>
        protected bool ShouldSerializeBackgroundGradient()
        {
            return _backgroundGradientSet;
        }

        /// <summary>
        /// Resets the <see cref="BackgroundGradient"/> property to its default value.
        /// </summary>
        protected void ResetBackgroundGradient()
        {
            // The tooltip goes back to the baseline that the owner supplied through
            // BackgroundGradientSetting.
            _toolTip.BackgroundGradient = (SuperTooltip.BackgroundGradient)_backgroundGradient;
            _backgroundGradientSet = false;
        }

        /// <summary>
        /// Gets or sets the background color of the tooltip.
        /// </summary>
        [C1Category("Appearance")]
        [C1Description("ToolTipSettings.BackColor", "The background color of the tooltip window.")]
        public Color BackColor
        {
            get
            {
                return _toolTip.BackColor;
            }
            set
            {
                // Colours that are not fully opaque are rejected by keeping the baseline, because
                // Load and the designer pass through here too.
                if (value.A < 255)
                {
                    value = _backColor;
                }

                this._toolTip.BackColor = value;
            }
        }

        /// <summary>
        /// Indicates whether the <see cref="BackColor"/> property should be persisted.
        /// </summary>
        protected bool ShouldSerializeBackColor()
        {
            // "Default" means the owner's baseline in _backColor, not DefaultBackColor.
            return BackColor != _backColor;
        }

        /// <summary>
        /// Resets the <see cref="BackColor"/> property to its default value.
        /// </summary>
        protected void ResetBackColor()
        {
            BackColor = _backColor;
        }

        /// <summary>
        /// Gets or sets the foreground color of the tooltip.
        /// </summary>
        [C1Category("Appearance")]
        [C1Description("ToolTipSettings.ForeColor", "The foreground color of the tooltip window.")]
        public Color ForeColor
        {
            get
            {
                return _toolTip.ForeColor;
            }
            set
            {
                _toolTip.ForeColor = value;
            }
        }

        /// <summary>
        /// Indicates whether the <see cref="ForeColor"/> property should be persisted.
        /// </summary>
        protected bool ShouldSerializeForeColor()
        {
            return ForeColor != _foreColor;
        }

        /// <summary>
        /// Resets the <see cref="ForeColor"/> property to its default value.
        /// </summary>
        protected void ResetForeColor()
        {
            ForeColor = _foreColor;
        }

        /// <summary>
        /// Gets or sets the default font used to display the tooltip.
        /// </summary>
        [C1Category("Appearance")]
        [C1Description("ToolTipSettings.Font", "The default font used to display the tooltip.")]
        public Font Font
        {
            get
            {
                return _toolTip.Font;
            }
            set
            {
                this._toolTip.Font = value;
            }
        }

        /// <summary>
        /// Indicates whether the <see cref="Font"/> property should be persisted.
        /// </summary>
        protected bool ShouldSerializeFont()
        {
            // Font.Equals compares by value, so an equal new instance does not count as a change.
            return !_font.Equals(Font);
        }

        /// <summary>
        /// Resets the <see cref="Font"/> property to its default value.
        /// </summary>
        protected void ResetFont()
        {
            Font = _font;
        }

        /// <summary>
        /// Gets or sets a value indicating whether the tooltip window should display a shadow.
        /// </summary>
        [C1Category("Appearance")]
        [C1Description("ToolTipSettings.Shadow", "Indicates whether the tooltip window should display a shadow.")]
        public bool Shadow
        {
            get
            {
                return _toolTip.Shadow;
            }
            set
            {
                this._toolTip.Shadow = value;
                _shadowSet = true;
            }
        }

        /// <summary>
        /// Indicates whether the <see cref="Shadow"/> property should be persisted.
        /// </summary>
        protected bool ShouldSerializeShadow()
        {
            return _shadowSet;
        }

        /// <summary>
        /// Resets the <see cref="Shadow"/> property to its default value.
        /// </summary>
        protected void ResetShadow()
        {
            // Reset restores the owner's baseline, which may differ from the constructor default
            // once ShadowSetting has been used.
            _toolTip.Shadow = _shadow;
            _shadowSet = false;
        }

        /// <summary>
        /// Gets or sets a value indicating whether the tooltip window should display a solid border.
        /// Set this property to true to cause the tooltip window to display a border.
        /// To configure the color of the border, set the <see cref="BorderColor"/> property.
        /// </summary>
        [C1Category("Appearance")]
        [C1Description("ToolTipSettings.Border", "Indicates whether the tooltip window should display a solid border.")]
        public bool Border
        {
            get
            {
                return _toolTip.Border;
            }
            set
            {
                this._toolTip.Border = value;
                _borderSet = true;
            }
        }

        /// <summary>
        /// Indicates whether the <see cref="Border"/> property should be persisted.
        /// </summary>
        protected bool ShouldSerializeBorder()
        {
            return _borderSet;
        }

        /// <summary>
        /// Resets the <see cref="Border"/> property to its default value.
        /// </summary>
        protected void ResetBorder()
        {
            _toolTip.Border = _border;
            _borderSet = false;
        }

        /// <summary>
        /// Gets or sets the color of the border drawn around the tooltip when the <see cref="Border"/> property is set to true.
        /// </summary>
        [C1Category("Appearance")]
        [C1Description("ToolTipSettings.BorderColor", "The color of the border drawn around the tooltip when the Border property is set to true.")]
        public Color BorderColor
        {
            get
            {
                return _toolTip.BorderColor;
            }
            set
            {
                _toolTip.BorderColor = value;
            }
        }

        /// <summary>
        /// Indicates whether the <see cref="BorderColor"/> property should be persisted.
        /// </summary>
        protected bool ShouldSerializeBorderColor()
        {
            return BorderColor != _borderColor;
        }

        /// <summary>
        /// Resets the <see cref="BorderColor"/> property to its default value.
        /// </summary>
        protected void ResetBorderColor()
        {
            BorderColor = _borderColor;
        }

        /// <summary>
        /// Gets or sets the background image displayed in the tooltip.
        /// </summary>
        [C1Category("Appearance")]
        [C1Description("ToolTipSettings.BackgroundImage", "The background image displayed in tooltip window.")]
        [DefaultValue(null)]
        public Image BackgroundImage
        {
            get
            {
                return _toolTip.BackgroundImage;
            }
            set
            {
                _toolTip.BackgroundImage = value;
            }
        }

        /// <summary>
        /// Gets or sets the background image layout as defined in the <see cref="BackgroundImageLayout"/> enumeration.
        /// </summary>
        [C1Category("Appearance")]
        [C1Description("ToolTipSettings.BackgroundImageLayout", "The background image layout as defined in the C1.Win.Ribbon.BackgroundImageLayout enumeration.")]
        [DefaultValue(BackgroundImageLayout.TileStretch)]
        public BackgroundImageLayout BackgroundImageLayout
        {
            get
            {
                return (BackgroundImageLayout)_toolTip.BackgroundImageLayout;
            }
            set
            {
                _toolTip.BackgroundImageLayout = (SuperTooltip.BackgroundImageLayout)value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the tooltip is shown in a balloon shape.
        /// </summary>
        [C1Category("Appearance")]
        [C1Description("ToolTipSettings.IsBalloon", "Indicates whether the tooltip is shown in a balloon shape.")]
        [DefaultValue(false)]
        public bool IsBalloon
        {
            get
            {
                return _toolTip.IsBalloon;
            }
            set
            {
                _toolTip.IsBalloon = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the tooltip window has rounded corners.
        /// </summary>
        [C1Category("Appearance")]
        [C1Description("ToolTipSettings.RoundedCorners", "Indicates whether the tooltip window has rounded corners.")]
        public bool RoundedCorners
        {
            get
            {
                return _toolTip.RoundedCorners;
            }
            set
            {
                this._toolTip.RoundedCorners = value;
                _roundedCornersSet = true;
            }
        }

        /// <summary>
        /// Indicates whether the <see cref="RoundedCorners"/> property should be persisted.
        /// </summary>
        protected bool ShouldSerializeRoundedCorners()
        {
            return _roundedCornersSet;
        }

        /// <summary>
        /// Resets the <see cref="RoundedCorners"/> property to its default value.
        /// </summary>
        protected void ResetRoundedCorners()
        {
            _toolTip.RoundedCorners = _roundedCorners;
            _roundedCornersSet = false;
        }

        /// <summary>
        /// Gets or sets a value indicating whether ampersands in the
        /// text should be hidden.
        /// </summary>
        [C1Category("Appearance")]
        [C1Description("ToolTipSettings.StripAmpersands", "Indicates whether ampersands in the text should be hidden.")]
        [DefaultValue(false)]
        public bool StripAmpersands
        {
            get
            {
                return _toolTip.StripAmpersands;
            }
            set
            {
                _toolTip.StripAmpersands = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether a fade effect should
        /// be used when displaying the tooltip.
        /// </summary>
        [C1Category("Appearance")]
        [C1Description("ToolTipSettings.UseFading", "Indicates whether a fade effect should be used when displaying the tooltip.")]
        public bool UseFading
        {
            get
            {
                return _toolTip.UseFading;
            }
            set
            {
                this._toolTip.UseFading = value;
                _useFadingSet = true;
            }
        }

        /// <summary>
        /// Indicates whether the <see cref="UseFading"/> property should be persisted.
        /// </summary>
        protected bool ShouldSerializeUseFading()
        {
            return _useFadingSet;
        }

        /// <summary>
        /// Resets the <see cref="UseFading"/> property to its default value.
        /// </summary>
        protected void ResetUseFading()
        {
            _toolTip.UseFading = _useFading;
            _useFadingSet = false;
        }

        /// <summary>
        /// Gets or sets the opacity of the tooltips.
        /// The opacity level of the tooltips, ranging from 0 to 1, where 0 specifies a completely
        /// transparent tooltips window and 1 specifies a completely opaque one. The default is 1.
        /// </summary>
        [C1Category("Behavior")]
        [C1Description("ToolTipSettings.Opacity", "Gets or sets the opacity of the tooltips.")]
        [TypeConverter(typeof(OpacityConverter))]
        [DefaultValue(1d)]
        public double Opacity
        {
            get
            {
                return _toolTip.Opacity;
            }
            set
            {
                _toolTip.Opacity = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the tooltip is visible to the mouse.
        /// </summary>
        [C1Category("Behavior")]
        [C1Description("ToolTipSettings.HitTestVisible", "Specifies whether the tooltip is visible to the mouse.")]
        [DefaultValue(false)]
        public bool HitTestVisible
        {
            get
            {
                return _toolTip.HitTestVisible;
            }
            set
            {
                _toolTip.HitTestVisible = value;
            }
        }

        /// <summary>
        /// Gets or sets the maximum width of the tooltips.
        /// </summary>
        [C1Category("Behavior")]
        [C1Description("ToolTipSettings.MaximumWidth", "The maximum width of the tooltips.")]
        [DefaultValue(0)]
        public int MaximumWidth
        {
            get
            {
                return _toolTip.MaximumWidth;
            }
            set
            {
                _toolTip.MaximumWidth = value;
            }
        }

        /// <summary>
        /// Gets the collection of images that may be shown in the tooltips.
        /// </summary>
        [C1Category("Appearance")]
        [C1Description("ToolTipSettings.Images", "Collection of images that may be shown in the tooltips.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ImageCollection Images
        {
            get
            {
                // The collection is owned by the tooltip and cannot be replaced; Load mutates it
                // in place.
                return _toolTip.Images;
            }
        }

        /// <summary>
        /// Indicates whether the <see cref="Images"/> property should be persisted.
        /// </summary>
        protected bool ShouldSerializeImages()
        {
            return Images.Count > 0;
        }

        /// <summary>
        /// Gets or sets the placement of where a tooltip appears on the screen.
        /// </summary>
        [C1Category("Behavior")]
        [C1Description("ToolTipSettings.PlacementMode", "The placement of where a tooltip appears on the screen.")]
        [DefaultValue(PlacementMode.Default)]
        public PlacementMode PlacementMode { get; set; }
    }
}

/// <summary>
/// Event data pairing a ribbon component with the kind of event raised for it; both values are
/// fixed at construction.
/// </summary>
public class RibbonItemEventArgs : EventArgs
{
    public RibbonItemEventArgs(Component item, C1.Win.Ribbon.RibbonEventType eventType)
    {
        EventType = eventType;
        Item = item;
    }

    public C1.Win.Ribbon.RibbonEventType EventType { get; }

    public Component Item { get; }
}

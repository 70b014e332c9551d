/*
 * Draws a label whose text acts as a single hyperlink and raises LinkClicked when it is activated
 * by a single mouse click or the Return key. Mouse handlers keep a LinkState flag set in
 * _linkState: moving over the measured text bounds sets Hover, pressing there sets Active and
 * captures the mouse, and releasing clears Active and fires the event. Painting reads the same
 * flags to pick a colour and an underlined or plain font. Colours and underline behaviour not set
 * on the control fall back to Internet Explorer settings read from the current user's registry by
 * the nested LinkUtilities class, which caches the colours in static fields for the whole process.
 */
using System;
using System.Windows.Forms;
using System.Security;
using System.Security.Permissions;
using System.Globalization;
using System.Drawing;
using System.ComponentModel;
using Microsoft.Win32;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls
{
    /// <summary>
    /// Summary description for LinkLabel.
    /// </summary>
    internal class LinkLabel : Caption
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LinkLabel"/> class.
        /// </summary>
        public LinkLabel()
        {
            // Double buffering keeps the frequent repaints that every mouse move triggers from
            // flickering, and ResizeRedraw is needed because the text is aligned inside the client
            // rectangle, so a size change moves it.
            this.SetStyle(ControlStyles.DoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.StandardClick, true);
        }

        /// <summary>
        /// The stored object is passed unchanged into every LinkLabelLinkClickedEventArgs this
        /// control creates, whether the click came from the mouse or the Return key.
        /// </summary>
        [ DefaultValue(null), EditorBrowsable(EditorBrowsableState.Advanced) ]
        public object LinkData
        {
            get
            {
                return _linkData;
            }
            set
            {
                _linkData = value;
            }
        }

        /// <summary>
        /// Gets or sets the link behavior.
        /// </summary>
        /// <value>The link behavior.</value>
        [ DefaultValue(LinkBehavior.SystemDefault) ]
        public LinkBehavior LinkBehavior
        {
            get {return _linkBehavior;}
            set 
            {
                // Validation runs before the equality check, so a value outside the range bounded
                // by SystemDefault and NeverUnderline throws even if it equals the stored one.
                if(!EnumHelper.IsValid((int)value, (int)LinkBehavior.SystemDefault, (int)LinkBehavior.NeverUnderline))
                {
                    throw new InvalidEnumArgumentException("LinkBehavior", (int)value, typeof(LinkBehavior));
                }
                
                // Refreshing only on a real change avoids a repaint when the same behaviour is
                // assigned again.
                if (value != _linkBehavior) 
                {
                    _linkBehavior = value; 
                    Refresh();
                }
            }
        }

        /// <summary>
        /// Gets or sets the color of the active link.
        /// </summary>
        /// <value>The color of the active link.</value>
        public Color ActiveLinkColor 
        {
            get 
            {
                // Color.Empty marks "not set": the getter then falls back to the registry-based
                // colour, so assigning Color.Empty restores the default.
                if (_activeLinkColor.IsEmpty) 
                {
                    return this.IEActiveLinkColor;
                }
                return _activeLinkColor;
            }
            set 
            {
                if (_activeLinkColor != value) 
                {
                    _activeLinkColor = value; 
                    Refresh();
                }
            }
        }

        /// <summary>
        /// Gets or sets the color of the disabled link.
        /// </summary>
        /// <value>The color of the disabled link.</value>
        public Color DisabledLinkColor 
        {
            get 
            {
                // Like the other colour properties, an unset value falls back to a default, here
                // one derived from BackColor rather than read from the registry.
                return _disabledLinkColor.IsEmpty ? this.IEDisabledLinkColor : _disabledLinkColor;
            }
            set 
            {
                if (_disabledLinkColor != value) 
                {
                    _disabledLinkColor = value; 
                    this.Refresh();
                }
            }
        }

        /// <summary>
        /// Gets or sets the color of the link.
        /// </summary>
        /// <value>The color of the link.</value>
        public Color LinkColor 
        {
            get 
            {
                if (_linkColor.IsEmpty) 
                {
                    return this.IELinkColor;
                }
                return _linkColor;
            }
            set 
            {
                if (_linkColor != value) 
                {
                    _linkColor = value; 
                    Refresh();
                }
            }
        }

        /// <summary>
        /// Gets or sets the color of the visited link.
        /// </summary>
        /// <value>The color of the visited link.</value>
        public Color VisitedLinkColor 
        {
            get 
            {
                if (_visitedLinkColor.IsEmpty) 
                {
                    return this.IEVisitedLinkColor;
                }
                return _visitedLinkColor;
            }
            set 
            {
                if (_visitedLinkColor != value) 
                {
                    _visitedLinkColor = value; 
                    Refresh();
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [link visited].
        /// </summary>
        /// <value><c>true</c> if [link visited]; otherwise, <c>false</c>.</value>
        [ DefaultValue(false) ]
        public bool LinkVisited 
        {
            // Visited is one bit of the flag set; Hover and Active are kept in the same field.
            get {return ((_linkState & LinkState.Visited) == LinkState.Visited);}
            set 
            {
                // The value is compared before and after the bit change so that a repaint happens
                // only when the visited bit actually flips, and the other state bits are left
                // untouched.
                bool beforeValue = this.LinkVisited;

                if (value) 
                {
                    _linkState |= LinkState.Visited;
                }
                else 
                {
                    _linkState &= ~LinkState.Visited;
                }

                if (beforeValue != this.LinkVisited) 
                {
                    Refresh();
                }
            }
        }

        /// <summary>
        /// Exposes the raw flags to subclasses; unlike LinkVisited, assigning here does not
        /// repaint, so a caller must refresh itself.
        /// </summary>
        protected LinkState LinkState
        {
            get {return _linkState;}
            set {_linkState = value;}
        }

        /// <summary>
        /// Gives the area that counts as the link for hover hit-testing, using the same wrap,
        /// ellipsis and mnemonic settings that painting uses so that the clickable area matches the
        /// drawn text.
        /// </summary>
        protected virtual Rectangle LinkBounds
        {
            get
            {
                TextFormat tf = TextFormat.Default;
                tf.AutoEllipsis         = AutoEllipsis;
                tf.HotkeyPrefix         = UseMnemonic ? System.Drawing.Text.HotkeyPrefix.Show : System.Drawing.Text.HotkeyPrefix.None;
                tf.Multiline            = true;
                tf.WordWrap             = true;

                // For example, text measuring 60 by 15 with padding left 3 and top 2 yields (3, 2,
                // 60, 15) before alignment within the client rectangle moves it.
                Rectangle measureRectange = new Rectangle(Point.Empty, TextRender.Measure(this.Text, this.Font, this.Size, tf));
                measureRectange.Offset(this.Padding.Left, this.Padding.Top);
                return Alignmentor.Align(this.ClientRectangle, measureRectange, this.TextAlignment);
            }
        }

        protected override void OnPaintControl(GrapeCity.Framework.Spread.InputMan.CellType.Drawing.PaintEventArgs e)
        {
            base.OnPaintControl(e);
            // Text is drawn inside the client area minus padding; if ComponentRender.IsValidBounds
            // rejects that area, only the base painting happens.
            Rectangle paintRect = Alignmentor.DeflateRectangle(this.ClientRectangle, Padding);
            if (ComponentRender.IsValidBounds(paintRect))
            {
                Color linkColor = Color.Empty;
                // Colour precedence is disabled, then active (pressed), then visited, then normal,
                // so a pressed visited link shows the active colour.
                if (!Enabled) 
                {
                    linkColor = DisabledLinkColor;
                } 
                else if ((_linkState & LinkState.Active) == LinkState.Active) 
                {
                    linkColor = ActiveLinkColor;
                } 
                else if ((_linkState & LinkState.Visited) == LinkState.Visited) 
                {
                    linkColor = VisitedLinkColor;
                } 
                else 
                {
                    linkColor = LinkColor;
                }

                // A new font is built on every paint from the current behaviour and state, for
                // example with underline only while hovered, and the using block disposes it after
                // drawing.
                using (Font normalState = LinkUtilities.CreateLinkFonts(this.Font, this.LinkBehavior, _linkState))
                {
                    TextFormat tf = TextFormat.Default;
                    tf.AutoEllipsis = AutoEllipsis;
                    tf.HotkeyPrefix = UseMnemonic ? System.Drawing.Text.HotkeyPrefix.Show : System.Drawing.Text.HotkeyPrefix.None;
                    tf.Multiline = true;
                    tf.WordWrap = true;
                    tf.Effect = TextEffect;
                    tf.TextArt = TextArt;
                    TextRender.Draw(e.Context.GdiplusGraphics, this.Text, normalState, paintRect, TextAlignment, tf, linkColor);
                }
            }
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            // The Return key raises the event with MouseButtons.None because the one-argument
            // constructor supplies that button.
            if (e.KeyCode == Keys.Return && this.Enabled)
            {
                this.OnLinkClicked(new LinkLabelLinkClickedEventArgs(LinkData));
            }
        }

        /// <summary>
        /// Handles MouseDown event.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);

            // If enabled and have valid link - select/capture mouse
            if (this.Enabled && e.Clicks == 1 && ((_linkState & LinkState.Hover) == LinkState.Hover))
            {                
                // Active marks a press that began over the link; OnMouseUp fires the event only
                // when this bit is set.
                _linkState |= LinkState.Active;
                if (!Focused) 
                {
                    this.Focus();
                }
                Refresh(true);
                // Capturing the mouse keeps the MouseUp coming to this control even if the pointer
                // is released elsewhere.
                Capture = true;
            }
        }

        /// <summary>
        /// Handles MouseLeave event.
        /// </summary>
        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);

            // When neither Hover nor Active is set there is nothing to clear, so the repaint and
            // cursor reset are skipped.
            if (((_linkState & LinkState.Hover) != LinkState.Hover) && ((_linkState & LinkState.Active) != LinkState.Active)) 
            {
                return;
            }

            // Leaving cancels a pending press as well as the hover, so a later MouseUp will not
            // raise LinkClicked.
            _linkState &= ~(LinkState.Hover | LinkState.Active);

            Refresh();

            SetCursor(null);
        }

        /// <summary>
        /// Handles MouseUp event.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);

            // If enabled and active - fire event if over link
            if (this.Enabled && e.Clicks == 1 && ((_linkState & LinkState.Active) == LinkState.Active))
            {
                // Active is cleared and capture released before handlers run, so the control is
                // back in its idle state if a handler inspects or changes it.
                _linkState &= ~LinkState.Active;
                Refresh(true);
                Capture = false;
                // The event reports the button that was released along with LinkData.
                this.OnLinkClicked(new LinkLabelLinkClickedEventArgs(LinkData, e.Button));
            }
        }

        /// <summary>
        /// Handles MouseMove event.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            if (!Enabled) 
            {
                return;
            }

            // Hover follows the measured text bounds, not the whole control, so the hand cursor
            // and hover underline appear only over the text; a repaint follows every move while
            // enabled.
            if (LinkBounds.Contains(e.Location))
            {
                _linkState |= LinkState.Hover;
                SetCursor(Cursors.Hand);
            }
            else
            {
                _linkState &= ~LinkState.Hover;
                SetCursor(null);
            }

            Refresh();
        }

        /// <summary>
        /// Handles LinkClicked event.
        /// </summary>
        protected virtual void OnLinkClicked(LinkLabelLinkClickedEventArgs e)
        {
            // Handlers are stored in the component's Events list under the static EventLinkClicked
            // key rather than in a delegate field.
            LinkLabelLinkClickedEventHandler handler = Events[EventLinkClicked] as LinkLabelLinkClickedEventHandler;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        #region Private Methods

        private System.Drawing.Color IEActiveLinkColor
        {
            get { return LinkLabel.LinkUtilities.IEActiveLinkColor; }
        }

        
        /// <summary>
        /// The disabled colour is a darkened BackColor, computed once and stored in a static field,
        /// so every instance later reuses the value derived from the BackColor of whichever
        /// instance asked first.
        /// </summary>
        private System.Drawing.Color IEDisabledLinkColor
        {
            get
            {
                if (_iedisabledLinkColor.IsEmpty)
                {
                    _iedisabledLinkColor = System.Windows.Forms.ControlPaint.Dark(this.BackColor);
                }
                return _iedisabledLinkColor;
            }

        }

        private System.Drawing.Color IELinkColor
        {
            get { return LinkLabel.LinkUtilities.IELinkColor; }
        }

        private System.Drawing.Color IEVisitedLinkColor
        {
            get { return LinkLabel.LinkUtilities.IEVisitedLinkColor; }
        }
        /// <summary>
        /// Sets current mouse cursor.
        /// </summary>
        /// <param name="cursor"></param>
        private void SetCursor(Cursor cursor)
        {
            // A null argument restores the control's own Cursor property on the container's mouse
            // instead of leaving the hand cursor.
            if (cursor != null)
            {
                Container.Mouse.Cursor = cursor;
            }
            else
            {
                Container.Mouse.Cursor = Cursor;
            }
        }        

        #endregion

        /// <summary>
        /// Static, so this cache is shared by all LinkLabel instances.
        /// </summary>
        private static Color _iedisabledLinkColor = Color.Empty;

        /// <summary>
        /// Used only as the key into Events for LinkClicked handlers.
        /// </summary>
        private static readonly object EventLinkClicked = new object();

        /// <summary>
        /// The active link color.
        /// </summary>
        private Color _activeLinkColor = Color.Empty;

        /// <summary>
        /// The link color.
        /// </summary>
        private Color _linkColor = Color.Empty;

        /// <summary>
        /// The disabled link color.
        /// </summary>
        private Color _disabledLinkColor = Color.Empty;

        /// <summary>
        /// The visited link color.
        /// </summary>
        private Color _visitedLinkColor = Color.Empty;

        /// <summary>
        /// The link behavior.
        /// </summary>
        private LinkBehavior _linkBehavior;

        /// <summary>
        /// The link state.
        /// </summary>
        private LinkState _linkState;

        /// <summary>
        /// Link data.
        /// </summary>
        private object _linkData;

        /// <summary>
        /// Occurs when the control's link is clicked.
        /// </summary>
        public event LinkLabelLinkClickedEventHandler LinkClicked
        {
            // The add and remove accessors route through the Events list so that OnLinkClicked can
            // look the delegate up by key.
            add {Events.AddHandler(EventLinkClicked, value);}
            remove {Events.RemoveHandler(EventLinkClicked, value);}
        }

        #region LinkUtilities

        /// <summary>
        /// System util methods.
        /// </summary>
        internal static class LinkUtilities
        {            
            /// <summary>
            /// Returns a new font that the caller must dispose. SystemDefault is resolved through
            /// the registry on each call. A hovered state uses the hover rule, and any other state
            /// uses the normal rule; for example, HoverUnderline with no Hover bit removes
            /// underline even if baseFont was underlined.
            /// </summary>
            public static System.Drawing.Font CreateLinkFonts(System.Drawing.Font baseFont, System.Windows.Forms.LinkBehavior behavior, System.Windows.Forms.LinkState state)
            {
                bool normalShowUnderline = true;
                bool hoverShowUnderline = true;
                if (behavior == System.Windows.Forms.LinkBehavior.SystemDefault)
                {
                    behavior = GetIELinkBehavior();
                }

                switch (behavior)
                {
                    case LinkBehavior.AlwaysUnderline:
                        normalShowUnderline = true;
                        hoverShowUnderline = true;
                        break;

                    case LinkBehavior.HoverUnderline:
                        normalShowUnderline = false;
                        hoverShowUnderline = true;
                        break;

                    case LinkBehavior.NeverUnderline:
                        normalShowUnderline = false;
                        hoverShowUnderline = false;
                        break;
                }

                // Only the Underline bit is changed; bold, italic and other bits of the base style
                // are kept.
                System.Drawing.FontStyle style = baseFont.Style;
                if ((state & LinkState.Hover) == LinkState.Hover)
                {
                    if (hoverShowUnderline)
                    {
                        style |= System.Drawing.FontStyle.Underline;
                    }
                    else
                    {
                        style &= ~System.Drawing.FontStyle.Underline;
                    }
                }
                else if (normalShowUnderline)
                {
                    style |= System.Drawing.FontStyle.Underline;
                }
                else
                {
                    style &= ~System.Drawing.FontStyle.Underline;
                }

                return new Font(baseFont, style);
            }

            /// <summary>
            /// Reads a comma-separated "r,g,b" value from the Internet Explorer Settings key; when
            /// the key or value is absent it returns Blue, Purple or Red according to the value
            /// name, and Red for any other name.
            /// </summary>
            private static System.Drawing.Color GetIEColor(string name)
            {
                // The registry permission is asserted for the duration of the read, and the
                // finally block always reverts it, including on early returns.
                new RegistryPermission(PermissionState.Unrestricted).Assert();

                try
                {
                    RegistryKey iesettings = Registry.CurrentUser.OpenSubKey(IESettingsRegPath);
                    if (iesettings != null)
                    {
                        string rgbString = (string)iesettings.GetValue(name);
                        if (rgbString != null)
                        {
                            // For example, "0,0,255" gives blue. Missing parts or parts that fail
                            // to parse stay 0, so "10,20" gives (10, 20, 0), extra parts are
                            // ignored, and Color.FromArgb throws ArgumentException for a component
                            // outside 0 to 255.
                            string[] rgb = rgbString.Split(',');
                            int[] anchorRgb = new int[3];
                            for (int i = 0; i < Math.Min(anchorRgb.Length, rgb.Length); i++)
                            {
                                Int32.TryParse(rgb[i], out anchorRgb[i]);
                            }
                            return Color.FromArgb(anchorRgb[0], anchorRgb[1], anchorRgb[2]);
                        }
                    }

                    if (string.Equals(name, IEAnchorColor, StringComparison.OrdinalIgnoreCase))
                    {
                        return Color.Blue;
                    }

                    if (string.Equals(name, IEAnchorColorVisited, StringComparison.OrdinalIgnoreCase))
                    {
                        return Color.Purple;
                    }

                    if (string.Equals(name, IEAnchorColorHover, StringComparison.OrdinalIgnoreCase))
                    {
                        return Color.Red;
                    }
                }
                finally
                {
                    CodeAccessPermission.RevertAssert();
                }
                return Color.Red;
            }

            /// <summary>
            /// Maps the Internet Explorer Main key's "Anchor Underline" value, compared
            /// case-insensitively: "no" gives NeverUnderline, "hover" gives HoverUnderline, and any
            /// other value, a missing value, or a missing key gives AlwaysUnderline.
            /// </summary>
            public static LinkBehavior GetIELinkBehavior()
            {
                new RegistryPermission(PermissionState.Unrestricted).Assert();
                try
                {
                    RegistryKey iesettings = Registry.CurrentUser.OpenSubKey(IEMainRegPath);
                    if (iesettings != null)
                    {
                        string rgbString = (string)iesettings.GetValue("Anchor Underline");
                        iesettings.Close();

                        if (rgbString != null &&
                            string.Compare(rgbString, "no", true, CultureInfo.InvariantCulture) == 0)
                        {
                            return LinkBehavior.NeverUnderline;
                        }
                        else if (rgbString != null &&
                            string.Compare(rgbString, "hover", true, CultureInfo.InvariantCulture) == 0)
                        {
                            return LinkBehavior.HoverUnderline;
                        }
                        else
                        {
                            return LinkBehavior.AlwaysUnderline;
                        }
                    }
                }
                finally
                {
                    CodeAccessPermission.RevertAssert();
                }
                return LinkBehavior.AlwaysUnderline;
            }

            /// <summary>
            /// Each of these colours is read from the registry on first use and kept for the
            /// process; GetIEColor never returns Color.Empty, so the read happens once and later
            /// registry changes are not seen.
            /// </summary>
            public static System.Drawing.Color IEActiveLinkColor
            {
                get
                {
                    if (ieactiveLinkColor.IsEmpty)
                    {
                        ieactiveLinkColor = GetIEColor(IEAnchorColorHover);
                    }
                    return ieactiveLinkColor;
                }
            }

            public static System.Drawing.Color IELinkColor
            {
                get
                {
                    if (ielinkColor.IsEmpty)
                    {
                        ielinkColor = GetIEColor(IEAnchorColor);
                    }
                    return ielinkColor;
                }
            }

            public static System.Drawing.Color IEVisitedLinkColor
            {
                get
                {
                    if (ievisitedLinkColor.IsEmpty)
                    {
                        ievisitedLinkColor = GetIEColor(IEAnchorColorVisited);
                    }
                    return ievisitedLinkColor;
                }
            }

            /// <summary>
            /// Color.Empty in these fields means "not yet read".
            /// </summary>
            private static System.Drawing.Color ieactiveLinkColor = System.Drawing.Color.Empty;
            private static System.Drawing.Color ielinkColor = System.Drawing.Color.Empty;
            private static System.Drawing.Color ievisitedLinkColor = System.Drawing.Color.Empty;
            /// <summary>
            /// The registry value names are also what GetIEColor compares against to choose its
            /// fallback colour.
            /// </summary>
            private const string IEAnchorColor = "Anchor Color";
            private const string IEAnchorColorHover = "Anchor Color Hover";
            private const string IEAnchorColorVisited = "Anchor Color Visited";
            private const string IEMainRegPath = @"Software\Microsoft\Internet Explorer\Main";
            private const string IESettingsRegPath = @"Software\Microsoft\Internet Explorer\Settings";
        }
        #endregion

    }
}

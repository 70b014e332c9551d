/*
 * A ribbon button item. The constructor chain and the `ah`/`ak` overrides create a visual
 * `XRibbonButton` element and a shared `dt` item, and almost every setting (text, key tip, repeat
 * timings, shortcut, event handlers) is read and written through that shared item. Clicks flow
 * through `PerformClick` or `PerformDoubleClick`: mouse capture is released, the public handlers
 * run, and then `g` is called with the matching `RibbonEventType`. Shortcut keys are registered
 * with the owning ribbon control when they are set on an attached button, or later when `x`
 * attaches it, and are removed on disposal. The class also answers UI Automation requests and
 * round-trips its settings through XML in `Load` and `Save`.
 */
using C1.Win.Ribbon.Localization;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Automation.Provider;
using System.Windows.Forms;
using System.Xml;
using C1.Framework;
using C1.Util.Win;
using C1.Win.Accessibility.Items;
using C1.Win.Ribbon.Base;

namespace C1.Win.Ribbon
{
    [DefaultEvent("Click")]
    public class RibbonButton : RibbonIconItem, IUiaButton, IInvokeProvider, ISelectionItemProvider, IScrollItemProvider
    {
        /// <summary>
        /// Each convenience constructor chains to the three-argument one, passing empty text and
        /// null images for whatever it omits.
        /// </summary>
        public RibbonButton() : this(string.Empty, null, null) { }
        public RibbonButton(string text) : this(text, null, null) { }
        public RibbonButton(string text, Image smallImage) : this(text, smallImage, null) { }
        public RibbonButton(Image smallImage) : this(string.Empty, smallImage, null) { }

        public RibbonButton(string text, Image smallImage, Image largeImage)
            : base(smallImage, largeImage)
        {
            // `Text` is written through `dy_`, the cast shared item, so that item must already
            // exist when this line runs.
            this.Text = text;
        }

        [C1Category("Behavior"), C1Description("RibbonItem.ShowInMore", "Gets or sets a value indicating if this RibbonItem can be shown in drop down part of the More button when ribbon is simplified.")]
        [DefaultValue(true)]
        public bool ShowInMore { get { return this.dy_.e; } set { this.dy_.e = value; } }

        [C1Category("Behavior"), C1Description("RibbonButton.SelectableInListItem", "Gets or sets a value indicating whether this button can be selected in a RibbonListItem.")]
        [DefaultValue(false)]
        public bool SelectableInListItem
        {
            // Unlike most settings here, this flag lives on the visual element, not on the shared
            // item, which is why `al` copies it across by hand.
            get { return XRibbonElement.GetFlags(C1.Framework.Element.ElementFlags.Isolated); }
            set { XRibbonElement.SetFlags(C1.Framework.Element.ElementFlags.Isolated, value); }
        }

        #region Repeat Press

        /// <summary>
        /// Gets or sets the interval before button starts repeating Click event when it is pressed.
        /// </summary>
        /// <seealso cref="RepeatPressInterval" />
        [C1Description("RibbonButton.RepeatPressDelay", "The interval before the button starts firing click events, in milliseconds.")]
        [C1Category("Behavior")]
        [DefaultValue(0)]
        public virtual int RepeatPressDelay
        {
            get { return this.dy_.l; }
            // Negative values are clamped, so -50 is stored as 0. A delay of 0 also makes
            // `PerformClick` release mouse capture.
            set { this.dy_.l = value < 0 ? 0 : value; }
        }

        /// <summary>
        /// Gets or sets the interval between Click events when button is pressed.
        /// </summary>
        [C1Description("RibbonButton.RepeatPressInterval", "The interval between clicks when the button is kept pressed, in milliseconds.")]
        [C1Category("Behavior")]
        [DefaultValue(150)]
        public virtual int RepeatPressInterval
        {
            get { return this.dy_.m; }
            // Clamped like the delay: -10 is stored as 0.
            set { this.dy_.m = value < 0 ? 0 : value; }
        }
        #endregion

        [C1Description("RibbonButton.ShortcutKeys", "The shortcut keys associated with the button.")]
        [C1Category("Behavior")]
        [DefaultValue(Keys.None)]
        [Localizable(true)]
        public Keys ShortcutKeys
        {
            get { return this.dy_.o; }
            set
            {
                // Assigning the current value does nothing, so the same shortcut is not validated
                // or registered twice.
                if (ShortcutKeys != value)
                {
                    // The text form is built before validation so that the error message can show
                    // the rejected keys.
                    string values = dr.f(value);
                    // `Keys.None` is always accepted and clears the shortcut. Any other value must
                    // pass `ToolStripManager.IsValidShortcut`, which rejects, for example, a plain
                    // letter key with no modifier.
                    if (value != Keys.None && !ToolStripManager.IsValidShortcut(value))
                    {
                        throw new InvalidEnumArgumentException(string.Format(C1.Win.Ribbon.Localization.Strings.MiscStrings.KeysNotShortcut, values));
                    }
                    this.dy_.o = value;
                    // Registration happens here only when the button already belongs to a ribbon
                    // control; a detached button is registered later by `x` when it is attached.
                    if (ItemOwner != null && ItemOwner.RibbonControl != null)
                    {
                        ItemOwner.RibbonControl.AddShortcut(this.SharedItem, value);
                    }
                }
            }
        }

        [C1Description("RibbonButton.ShortcutKeyDisplayString", "The shortcut key text associated with the menu item.")]
        [C1Category("Behavior")]
        [DefaultValue("")]
        [Localizable(true)]
        public virtual string ShortcutKeyDisplayString
        {
            get { return this.dy_.n; }
            set { this.dy_.n = value; }
        }

        /// <summary>
        /// Gets or sets the text associated with the button.
        /// </summary>
        [C1Category("Appearance")]
        [C1Description("RibbonButton.Text", "Gets or sets the text associated with the button.")]
        [Localizable(true)]
        public string Text { get { return this.dy_.Text; } set { this.dy_.Text = value; } }

        /// <summary>
        /// Designer pattern: `Text` is serialized only when non-empty, and `ResetText` restores it
        /// to empty.
        /// </summary>
        protected virtual bool ShouldSerializeText()
        {
            return !string.IsNullOrEmpty(Text);
        }

        protected virtual void ResetText()
        {
            Text = string.Empty;
        }

        /// <summary>
        /// Gets or sets the KeyTip of the button.
        /// </summary>
        [DefaultValue("")]
        [C1Description("RibbonButton.KeyTip", "Gets or sets the KeyTip providing keyboard access to the button.")]
        [Localizable(true)]
        [C1Category("Behavior")]
        public string KeyTip { get { return this.dy_.f; } set { this.dy_.f = value; } }

        /// <summary>
        /// Handlers are kept on the shared item; the call returns the current delegate, or null
        /// when none is subscribed.
        /// </summary>
        protected virtual void OnClick(EventArgs e)
        {
            EventHandler eh = this.dy_.a();
            if (eh != null)
            {
                eh(this, e);
            }
        }

        /// <summary>
        /// `ah` creates the visual element and `ak` wraps it in the shared item. `ak` reads
        /// `XRibbonButton`, so `ah` must run first.
        /// </summary>
        internal override void ah() { this.XRibbonElement = new XRibbonButton(this); }
        internal override void ak() { this.SharedItem = new dt(this.XRibbonButton); }

        internal dt dy_ => (dt)this.SharedItem;

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public XRibbonButton XRibbonButton => (XRibbonButton)this.XRibbonElement;

        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void InitializeNew(RibbonItemCollection collection)
        {
            // `e(collection)` runs first; the localized default caption is applied afterwards.
            this.e(collection);
            Text = C1.Win.Ribbon.Localization.Strings.MiscStrings.Button;
        }

        internal override RibbonItem al()
        {
            // The flag is read before `base.al` runs and then reapplied to the returned button, so
            // the new item keeps the same `SelectableInListItem` value.
            bool selectable = SelectableInListItem;
            RibbonItem item = base.al();
            RibbonButton button = item as RibbonButton;
            if (button != null)
            {
                button.SelectableInListItem = selectable;
            }

            return item;
        }

        /// <summary>
        /// Gets or sets whether this <see cref="RibbonItem"/> can be added to quick access toolbar on the caption bar. 
        /// </summary>
        /// <seealso cref="RibbonItem.AllowCustomization"/>
        /// <seealso cref="RibbonQat"/>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public override bool CanBeAddedToQat
        {
            get { return base.CanBeAddedToQat; }
            set { base.CanBeAddedToQat = value; }
        }

        protected override void Dispose(bool disposing)
        {
            // The shortcut is removed only if this button is not yet disposed, is the sole sync
            // element on its shared item, has a shortcut and is attached to a control. While other
            // elements still share the item, the registration stays.
            if (!IsDisposed && this.SharedItem.SyncElements.Count == 1 && ShortcutKeys != Keys.None && RibbonControl != null)
            {
                RibbonControl.RemoveShortcut(this.SharedItem);
            }

            base.Dispose(disposing);
        }

        #region Events
        [C1Description("RibbonButton.Click", "Occurs when the button is clicked.")]
        [C1Category("Action")]
        public new event EventHandler Click { add { dy_.a += value; } remove { if (dy_ != null) { dy_.a -= value; } } }

        /// <summary>
        /// A disposed button ignores the call. Capture is released only when `RepeatPressDelay` is
        /// 0; with a nonzero delay it is left in place. Handlers attached to `Click` run before `g`
        /// is notified.
        /// </summary>
        public void PerformClick()
        {
            if (IsDisposed)
            {
                return;
            }

            if (RepeatPressDelay == 0)
            {
                Win32.ReleaseCapture();
            }

            OnClick(EventArgs.Empty);
            this.g(RibbonEventType.Click);
        }

        [C1Description("RibbonButton.DoubleClick", "Occurs when the button is double-clicked.")]
        [C1Category("Action")]
        public new event EventHandler DoubleClick { add { dy_.b += value; } remove { if (dy_ != null) { dy_.b -= value; } } }

        protected virtual void OnDoubleClick(EventArgs e)
        {
            EventHandler eh = dy_.b();
            if (eh != null)
            {
                eh(this, e);
            }
        }

        /// <summary>
        /// Unlike `PerformClick`, this always releases capture. It then raises `DoubleClick` and
        /// calls `g` in the same order as a click.
        /// </summary>
        public void PerformDoubleClick()
        {
            if (!IsDisposed)
            {
                Win32.ReleaseCapture();
                OnDoubleClick(EventArgs.Empty);
                this.g(RibbonEventType.DoubleClick);
            }
        }

        [C1Description("RibbonButton.MeasureItem", "Occurs when the button is measured.")]
        [C1Category("Behavior")]
        public new event EventHandler<MeasureItemEventArgs> MeasureItem { add { dy_.d += value; } remove { if (dy_ != null) { dy_.d -= value; } } }

        protected virtual void OnMeasureItem(MeasureItemEventArgs e)
        {
            EventHandler<MeasureItemEventArgs> eh = this.dy_.c();
            if (eh != null)
            {
                eh(this, e);
            }
        }

        /// <summary>
        /// Internal entry point for measuring; a disposed button raises nothing.
        /// </summary>
        internal void c(MeasureItemEventArgs a)
        {
            if (!IsDisposed)
            {
                OnMeasureItem(a);
            }
        }

        [C1Description("RibbonButton.DrawItem", "Occurs when the button is owner-drawn.")]
        [C1Category("Behavior")]
        public new event EventHandler<DrawItemEventArgs> DrawItem { add { dy_.c += value; } remove { if (dy_ != null) { dy_.c -= value; } } }

        protected virtual void OnDrawItem(DrawItemEventArgs e)
        {
            EventHandler<DrawItemEventArgs> eh = this.dy_.d();
            if (eh != null)
            {
                eh(this, e);
            }
        }

        /// <summary>
        /// Internal entry point for owner drawing; a disposed button raises nothing.
        /// </summary>
        internal void d(DrawItemEventArgs a)
        {
            if (!IsDisposed)
            {
                OnDrawItem(a);
            }
        }

        /// <summary>
        /// Gets or sets whether a button is owner-drawn.
        /// </summary>
        [C1Category("Behavior")]
        [DefaultValue(false)]
        [C1Description("RibbonButton.OwnerDraw", "Gets or sets a value indicating whether the button is owner-drawn.")]
        public virtual bool OwnerDraw
        {
            // Stored on the visual element; the setter goes through the element's `c` method.
            get { return this.XRibbonButton.fq_; }
            set { this.XRibbonButton.c(value); }
        }
        #endregion

        internal override RibbonItemTypeCode ai() { return RibbonItemTypeCode.Button; }

        /// <summary>
        /// When the base attach succeeds, an existing shortcut is registered with the new control.
        /// The base result is returned either way, so false means nothing was registered.
        /// </summary>
        internal override bool x(IRibbonControl a)
        {
            if (base.x(a))
            {
                if (ShortcutKeys != Keys.None)
                {
                    a.AddShortcut(this.SharedItem, ShortcutKeys);
                }

                return true;
            }

            return false;
        }

        internal override string aj() 
        { 
            return Text; 
        }

        /// <summary>
        /// UI Automation reports the key tip as the accelerator key.
        /// </summary>
        string IUiaButton.AcceleratorKey
        {
            get { return KeyTip; }
        }

        void IInvokeProvider.Invoke()
        {
            PerformClick();
        }

        /// <summary>
        /// Selection only has meaning inside a `RibbonComboBox` parent. Anywhere else `IsSelected`
        /// is false, `SelectionContainer` is null and the selection methods do nothing.
        /// </summary>
        bool ISelectionItemProvider.IsSelected
        {
            get
            {
                RibbonComboBox comboBox = Parent as RibbonComboBox;
                return comboBox != null && comboBox.SelectedItem == this;
            }
        }

        IRawElementProviderSimple ISelectionItemProvider.SelectionContainer
        {
            get 
            {
                RibbonComboBox comboBox = Parent as RibbonComboBox;
                if (comboBox == null)
                {
                    return null;
                }

                return ((RibbonItem)comboBox).ev_;
            }
        }

        void ISelectionItemProvider.AddToSelection()
        {
            RibbonComboBox comboBox = Parent as RibbonComboBox;
            if (comboBox != null)
            {
                comboBox.SelectedItem = this;
            }
        }

        void ISelectionItemProvider.RemoveFromSelection()
        {
            RibbonComboBox comboBox = Parent as RibbonComboBox;
            if (comboBox != null)
            {
                // The combo box selection is cleared through index -1, whichever item was
                // selected.
                comboBox.SelectedIndex = -1;
            }
        }

        void ISelectionItemProvider.Select()
        {
            RibbonComboBox comboBox = Parent as RibbonComboBox;
            if (comboBox != null)
            {
                comboBox.SelectedItem = this;
            }
        }

        void IScrollItemProvider.ScrollIntoView()
        {
            // Scrolls the nearest `ScrollablePanel` ancestor of the visual element so that the
            // element is in view.
            this.XRibbonButton.GetParent<ScrollablePanel>().ScrollIntoView(XRibbonButton);
        }

        #region Serialization

        /// <summary>
        /// Reads the common item values, then this button's values, then the icon-item values, in
        /// the same order `Save` writes them.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void Load(XmlNode node, ISupportDeserialization rc)
        {
            ((RibbonItem)this).a(node);
            a(node);
            base.a(node);
        }

        /// <summary>
        /// The defaults here match those passed to the writes in `b`. Assigning through the
        /// property setters applies the same clamping and shortcut validation as code would.
        /// </summary>
        internal void a(XmlNode a)
        {
            Text = XmlUtil.Read(a, "text", string.Empty);
            KeyTip = XmlUtil.Read(a, "keyTip", string.Empty);
            SelectableInListItem = XmlUtil.Read(a, "selectable", false);
            RepeatPressDelay = XmlUtil.Read(a, "repeatPressDelay", 0);
            RepeatPressInterval = XmlUtil.Read(a, "repeatPressInterval", 150);
            ShortcutKeyDisplayString = XmlUtil.Read(a, "shortcutDisplayString", string.Empty);
            string shortcutKeys = XmlUtil.Read(a, "shortcutKey", string.Empty);
            // An empty string means no shortcut. Anything else is parsed by `dr.g` and then
            // validated by the `ShortcutKeys` setter, which throws if it is not a valid shortcut.
            if (shortcutKeys.Length != 0)
            {
                ShortcutKeys = dr.g(shortcutKeys);
            } 
            else
            {
                ShortcutKeys = Keys.None;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void Save(XmlWriter writer)
        {
            // Everything goes inside a `button` element, with the three groups of values written
            // in the order `Load` reads them.
            writer.WriteStartElement("button");
            ((RibbonItem)this).b(writer);
            b(writer);
            base.b(writer);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Each value is written together with the same default `Load` uses for it.
        /// </summary>
        internal void b(XmlWriter a)
        {
            XmlUtil.Write(a, "text", this.Text, string.Empty);
            XmlUtil.Write(a, "keyTip", KeyTip, string.Empty);
            XmlUtil.Write(a, "selectable", SelectableInListItem, false);
            XmlUtil.Write(a, "repeatPressDelay", RepeatPressDelay, 0);
            XmlUtil.Write(a, "repeatPressInterval", RepeatPressInterval, 150);
            XmlUtil.Write(a, "shortcutDisplayString", ShortcutKeyDisplayString, string.Empty);

            // `Keys.None` is written as an empty string, which `Load` maps back to `Keys.None`.
            string shortcutKeys = string.Empty;
            if (this.ShortcutKeys != Keys.None)
            {
                shortcutKeys = dr.f(this.ShortcutKeys);
            }

            XmlUtil.Write(a, "shortcutKey", shortcutKeys, string.Empty);
        }
        #endregion
    }
}

/*
 * A ribbon item that shows a track bar with a value inside a range, plus and minus buttons, tick
 * marks and a set width. Every property and event handler is kept in a RibbonTrackBarSharedItem
 * reached through Shared, so the item itself holds no state; the visual part is a
 * RibbonTrackBarElement reached through Element. Load and Save move the settings to and from XML
 * attributes, using the same default for each one. The Minimum and Maximum setters pull the other
 * bound and Value along so the range stays ordered, while the Value setter rejects out-of-range
 * input. Each event has a Raise method that does nothing once the item is disposed and otherwise
 * goes through a virtual On method.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using C1.Framework;
using C1.Win.Ribbon.Localization;

namespace C1.Win.Ribbon
{
    internal class RibbonTrackBar : RibbonItem
    {
        public RibbonTrackBar() { }

        /// <summary>
        /// Stores the element in XRibbonElement, which the Element property casts back to
        /// RibbonTrackBarElement.
        /// </summary>
        internal override void CreateRibbonElement()
        {
            this.XRibbonElement = new RibbonTrackBarElement(this);
        }

        /// <summary>
        /// The shared item gets whatever Element returns, that is, the element CreateRibbonElement
        /// stored in XRibbonElement.
        /// </summary>
        internal override void CreateSharedItem()
        {
            this.SharedItem = new RibbonTrackBarSharedItem(Element);
        }

        internal override RibbonItemTypeCode GetItemTypeCode()
        {
            return RibbonItemTypeCode.TrackBar;
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void Load(XmlNode node, ISupportDeserialization rc)
        {
            // Minimum, then Maximum, are set before Value, so the Value setter checks the stored
            // value against the range just loaded.
            this.LoadCommon(node);
            Minimum = XmlUtil.Read(node, "minimum", 0);
            Maximum = XmlUtil.Read(node, "maximum", 100);
            Value = XmlUtil.Read(node, "value", 0);
            ButtonPressDelay = XmlUtil.Read(node, "buttonPressDelay", 500);
            ButtonPressInterval = XmlUtil.Read(node, "buttonPressInterval", 150);
            StepFrequency = XmlUtil.Read(node, "stepFrequency", 5);
            TickFrequency = XmlUtil.Read(node, "tickFrequency", 25);
            Width = XmlUtil.Read(node, "width", 120);
            // A non-empty smallChange attribute replaces the stepFrequency read above; int.Parse
            // throws a FormatException on non-numeric text, and the StepFrequency setter rejects
            // zero or negative results.
            string smallChange = XmlUtil.Read(node, "smallChange", string.Empty);
            if (smallChange.Length > 0)
            {
                StepFrequency = int.Parse(smallChange);
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void Save(XmlWriter writer)
        {
            // Writes the same attribute names and defaults that Load reads. Load's smallChange
            // fallback has no counterpart here, because the step is written only as stepFrequency.
            writer.WriteStartElement("trackBar");
            this.SaveCommon(writer);
            XmlUtil.Write(writer, "minimum", Minimum, 0);
            XmlUtil.Write(writer, "maximum", Maximum, 100);
            XmlUtil.Write(writer, "value", Value, 0);
            XmlUtil.Write(writer, "buttonPressDelay", ButtonPressDelay, 500);
            XmlUtil.Write(writer, "buttonPressInterval", ButtonPressInterval, 150);
            XmlUtil.Write(writer, "stepFrequency", StepFrequency, 5);
            XmlUtil.Write(writer, "tickFrequency", TickFrequency, 25);
            XmlUtil.Write(writer, "width", Width, 120);
            writer.WriteEndElement();
        }

        [C1Category("Behavior")]
        [C1Description("RibbonItem.ShowInMore", "Gets or sets a value indicating if this RibbonItem can be shown in drop down part of the More button when ribbon is simplified.")]
        [DefaultValue(true)]
        public bool ShowInMore
        {
            get { return Shared.ShowInMore; }
            set { Shared.ShowInMore = value; }
        }

        [C1Category("Behavior")]
        [C1Description("RibbonTrackBar.Minimum", "The minimum value of the track bar range.")]
        [DefaultValue(0)]
        [RefreshProperties(RefreshProperties.Repaint)]
        public int Minimum
        {
            get { return Shared.Minimum; }
            set
            {
                // Shared.Minimum is stored first, so the Maximum and Value setters called below
                // already see the new minimum. Example: range 0..100 with Value 50, set Minimum to
                // 150, so Maximum becomes 150 and then Value becomes 150, which passes both bound
                // checks and raises ValueChanged.
                if (Minimum != value)
                {
                    Shared.Minimum = value;
                    // Maximum is raised before Value is clamped, so the Value setter's upper-bound
                    // check does not reject the new minimum.
                    if (Maximum < value)
                    {
                        Maximum = value;
                    }
                    if (Value < value)
                    {
                        Value = value;
                    }
                }
            }
        }

        [C1Category("Behavior")]
        [C1Description("RibbonTrackBar.Maximum", "The maximum value of the track bar range.")]
        [DefaultValue(100)]
        [RefreshProperties(RefreshProperties.Repaint)]
        public int Maximum
        {
            get { return Shared.Maximum; }
            set
            {
                // Mirrors the Minimum setter. Example: range 0..100 with Value 50, set Maximum to
                // -10, so Minimum drops to -10 and then Value drops to -10.
                if (Maximum != value)
                {
                    Shared.Maximum = value;
                    if (Minimum > value)
                    {
                        Minimum = value;
                    }
                    if (Value > value)
                    {
                        Value = value;
                    }
                }
            }
        }

        [C1Category("Behavior")]
        [C1Description("RibbonTrackBar.Value", "Gets or sets the current value of the RibbonTrackBar.")]
        [DefaultValue(0)]
        public int Value
        {
            get { return Shared.Value; }
            set
            {
                // Assigning the current value returns at once, with no range check and no
                // ValueChanged.
                if (Value != value)
                {
                    // Values outside Minimum..Maximum go to ErrorHelper, and only a value that
                    // passes both checks is stored and announced.
                    if (value < Minimum)
                    {
                        ErrorHelper.ThrowValueTooSmall("RibbonTrackBar.Value", value, Minimum);
                    }
                    if (value > Maximum)
                    {
                        ErrorHelper.ThrowValueTooLarge("RibbonTrackBar.Value", value, Maximum);
                    }
                    Shared.Value = value;
                    // ValueChanged is raised only after the shared value is updated, so handlers
                    // read the new Value.
                    RaiseValueChanged();
                }
            }
        }

        [C1Category("Behavior")]
        [C1Description("RibbonTrackBar.StepFrequency", "Specifies the delta between thumb positions on the RibbonTrackBar.")]
        [DefaultValue(5)]
        public int StepFrequency
        {
            get { return Shared.StepFrequency; }
            set
            {
                // Only positive steps are accepted; zero or less is passed to
                // ErrorHelper.ThrowNotPositive.
                if (StepFrequency != value)
                {
                    if (value <= 0)
                    {
                        ErrorHelper.ThrowNotPositive("RibbonTrackBar.StepFrequency");
                    }
                    Shared.StepFrequency = value;
                }
            }
        }

        [C1Category("Appearance")]
        [C1Description("RibbonTrackBar.TickFrequency", "Specifies the delta between ticks drawn on the RibbonTrackBar.")]
        [DefaultValue(25)]
        public int TickFrequency
        {
            get { return Shared.TickFrequency; }
            set
            {
                // Unlike StepFrequency and Width, zero is allowed here; only negative values are
                // rejected.
                if (TickFrequency != value)
                {
                    if (value < 0)
                    {
                        ErrorHelper.ThrowValueTooSmall("RibbonTrackBar.TickFrequency", value, 0);
                    }
                    Shared.TickFrequency = value;
                }
            }
        }

        [C1Category("Behavior")]
        [C1Description("RibbonTrackBar.ButtonPressDelay", "The interval before the '+' and '-' buttons start firing click events, in milliseconds.")]
        [DefaultValue(500)]
        public int ButtonPressDelay
        {
            // No range check is made on either button timing; any int is stored as given.
            get { return Shared.ButtonPressDelay; }
            set { Shared.ButtonPressDelay = value; }
        }

        [C1Category("Behavior")]
        [C1Description("RibbonTrackBar.ButtonPressInterval", "The interval between clicks when the '+' or '-' buttons are kept pressed, in milliseconds.")]
        [DefaultValue(150)]
        public int ButtonPressInterval
        {
            get { return Shared.ButtonPressInterval; }
            set { Shared.ButtonPressInterval = value; }
        }

        [C1Category("Layout")]
        [C1Description("RibbonTrackBar.Width", "The width of the RibbonTrackBar.")]
        [RefreshProperties(RefreshProperties.Repaint)]
        [DefaultValue(120)]
        [Localizable(true)]
        public int Width
        {
            get { return Shared.Width; }
            set
            {
                // Width must be positive; zero or less is passed to ErrorHelper.ThrowNotPositive.
                if (Width != value)
                {
                    if (value <= 0)
                    {
                        ErrorHelper.ThrowNotPositive("RibbonTrackBar.Width");
                    }
                    Shared.Width = value;
                }
            }
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override SupportedGroupSizing SupportedGroupSizing
        {
            // Always reports Any; the setter discards whatever is assigned, and the property is
            // hidden from the designer and from serialization.
            get { return C1.Win.Ribbon.SupportedGroupSizing.Any; }
            set { }
        }

        [C1Category("Action")]
        [C1Description("RibbonTrackBar.MinusClick", "Fires when the user clicks the Minus button.")]
        public event CancelEventHandler MinusClick
        {
            // Handlers live in the shared item. Removal skips the unsubscribe when Shared is null.
            add { Shared.MinusClickHandler += value; }
            remove
            {
                if (Shared != null)
                {
                    Shared.MinusClickHandler -= value;
                }
            }
        }

        protected virtual void OnMinusClick(CancelEventArgs e)
        {
            // The delegate is copied to a local first, so one read of the field is both tested for
            // null and invoked.
            CancelEventHandler handler = Shared.MinusClickHandler;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Returns true when any handler set Cancel on the shared arguments, and false when there
        /// are no handlers, when none cancels, or when the item is disposed.
        /// </summary>
        internal bool RaiseMinusClick()
        {
            if (!IsDisposed)
            {
                // The arguments start uncancelled, and all subscribers see the same instance, so a
                // later handler can see or undo an earlier handler's Cancel.
                CancelEventArgs args = new CancelEventArgs(false);
                OnMinusClick(args);
                return args.Cancel;
            }
            return false;
        }

        [C1Category("Action")]
        [C1Description("RibbonTrackBar.PlusClick", "Fires when the user clicks the Plus button.")]
        public event CancelEventHandler PlusClick
        {
            add { Shared.PlusClickHandler += value; }
            remove
            {
                if (Shared != null)
                {
                    Shared.PlusClickHandler -= value;
                }
            }
        }

        protected virtual void OnPlusClick(CancelEventArgs e)
        {
            CancelEventHandler handler = Shared.PlusClickHandler;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Works like RaiseMinusClick, returning whether a PlusClick handler set Cancel, or false
        /// if the item is disposed.
        /// </summary>
        internal bool RaisePlusClick()
        {
            if (!IsDisposed)
            {
                CancelEventArgs args = new CancelEventArgs(false);
                OnPlusClick(args);
                return args.Cancel;
            }
            return false;
        }

        [C1Category("Action")]
        [C1Description("RibbonTrackBar.ValueChanged", "Fires when the Value property changes.")]
        public event EventHandler ValueChanged
        {
            add { Shared.ValueChangedHandler += value; }
            remove
            {
                if (Shared != null)
                {
                    Shared.ValueChangedHandler -= value;
                }
            }
        }

        protected virtual void OnValueChanged(EventArgs e)
        {
            EventHandler handler = Shared.ValueChangedHandler;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Raised by the Value setter after a real change. The item's own ValueChanged handlers run
        /// first, then the ribbon-level ValueChanged notification; neither runs after disposal.
        /// </summary>
        internal void RaiseValueChanged()
        {
            if (!IsDisposed)
            {
                OnValueChanged(EventArgs.Empty);
                this.RaiseRibbonEvent(RibbonEventType.ValueChanged);
            }
        }

        [C1Category("Mouse")]
        [C1Description("RibbonTrackBar.MouseUp", "Fires when the mouse pointer is over the RibbonTrackBar and the left mouse button is released.")]
        public event MouseEventHandler MouseUp
        {
            add { Shared.MouseUpHandler += value; }
            remove
            {
                if (Shared != null)
                {
                    Shared.MouseUpHandler -= value;
                }
            }
        }

        protected virtual void OnMouseUp(MouseEventArgs e)
        {
            MouseEventHandler handler = Shared.MouseUpHandler;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Passes the caller's MouseEventArgs straight to the handlers, unchanged, and does nothing
        /// once the item is disposed.
        /// </summary>
        internal void RaiseMouseUp(MouseEventArgs e)
        {
            if (!IsDisposed)
            {
                OnMouseUp(e);
            }
        }

        [C1Category("Behavior")]
        [C1Description("RibbonTrackBar.Scroll", "Fires when either a mouse or keyboard action moves the thumb.")]
        public event EventHandler Scroll
        {
            add { Shared.ScrollHandler += value; }
            remove
            {
                if (Shared != null)
                {
                    Shared.ScrollHandler -= value;
                }
            }
        }

        protected virtual void OnScroll(EventArgs e)
        {
            EventHandler handler = Shared.ScrollHandler;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Unlike RaiseValueChanged, this raises only the item's Scroll event and sends no
        /// ribbon-level notification.
        /// </summary>
        internal void RaiseScroll()
        {
            if (!IsDisposed)
            {
                OnScroll(EventArgs.Empty);
            }
        }

        /// <summary>
        /// The cast throws InvalidCastException if XRibbonElement holds any other element type, and
        /// it yields null if no element has been created yet.
        /// </summary>
        internal RibbonTrackBarElement Element
        {
            get { return (RibbonTrackBarElement)this.XRibbonElement; }
        }

        /// <summary>
        /// Every property and event on this class reads or writes through this cast, so it depends
        /// on CreateSharedItem having stored a RibbonTrackBarSharedItem.
        /// </summary>
        private RibbonTrackBarSharedItem Shared
        {
            get { return (RibbonTrackBarSharedItem)this.SharedItem; }
        }
    }
}

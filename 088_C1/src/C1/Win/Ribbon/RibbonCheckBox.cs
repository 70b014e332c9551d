/*
 * A check-box variant of the ribbon button. It replaces the visual element with `XRibbonCheckBox`
 * and the shared item with `du`, which holds the checked state and the `CheckedChanged` handlers.
 * Changing `Checked` raises the event through `a()`. Several inherited properties are overridden
 * to return fixed values and ignore assignments, and the double-click, measure and draw events are
 * hidden with empty accessors. It serializes as a `checkBox` element and exposes its state to UI
 * Automation as a toggle.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Automation;
using System.Windows.Automation.Provider;
using System.Windows.Forms;
using System.Xml;
using C1.Framework;
using C1.Util.Win;
using C1.Win.Ribbon.Base;
using C1.Win.Ribbon.Localization;
using DrawItemEventHandler = System.Windows.Forms.DrawItemEventHandler;
using MeasureItemEventHandler = System.Windows.Forms.MeasureItemEventHandler;

namespace C1.Win.Ribbon
{
    [DefaultEvent("CheckedChanged")]
    internal class RibbonCheckBox : RibbonButton, IToggleProvider
    {
        public RibbonCheckBox()
        {
        }

        /// <summary>
        /// `ak` reads `CheckBoxElement`, so the element created in `ah` must exist first.
        /// </summary>
        internal override void ah() { this.XRibbonElement = new XRibbonCheckBox(this); }
        internal override void ak() { this.SharedItem = new du(CheckBoxElement); }

        /// <summary>
        /// Only the localized default caption is set here.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void InitializeNew(RibbonItemCollection collection)
        {
            Text = C1.Win.Ribbon.Localization.Strings.MiscStrings.CheckBox;
        }

        /// <summary>
        /// Gets or sets whether this check button is checked.
        /// </summary>
        [C1Category("Appearance")]
        [C1Description("RibbonCheckBox.Checked", "Gets or sets this check button's checked state.")]
        [DefaultValue(false)]
        public bool Checked
        {
            get
            {
                return CheckBoxItem.b;
            }
            set
            {
                // Only a real change raises the event: setting true twice raises `CheckedChanged`
                // once.
                if(CheckBoxItem.b!=value)
                {
                    CheckBoxItem.b = value;
                    a();
                }
            }
        }

        #region Invisible inherited properties hack
        /// <summary>
        /// These overrides return fixed values (null, Automatic, 0, 150, empty, false) and discard
        /// assignments, including those made by the inherited `Load`. Because the delay always
        /// reads 0, `PerformClick` always releases capture for a check box.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Image LargeImage { get { return null; } set { } }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override TextImageRelation TextImageRelation { get { return C1.Win.Ribbon.TextImageRelation.Automatic; } set { } }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override int RepeatPressDelay { get { return 0; } set { } }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override int RepeatPressInterval { get { return 150; } set { } }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Localizable(false)]
        public override string ShortcutKeyDisplayString { get { return string.Empty; } set { } }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override bool OwnerDraw { get { return false; } set { } }

        /// <summary>
        /// Occurs when the checked state of the check button changes.
        /// </summary>
        [C1Description("RibbonCheckBox.CheckedChanged", "Occurs whenever the Checked property is changed.")]
        [C1Category("Behavior")]
        public new event EventHandler CheckedChanged { add { CheckBoxItem.a += value; } remove { if (CheckBoxItem != null) { CheckBoxItem.a -= value; } } }

        /// <summary>
        /// Subscriptions to this hidden event, and to the two hidden events below it, are
        /// discarded.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event EventHandler DoubleClick { add { } remove { } }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event MeasureItemEventHandler MeasureItem { add { } remove { } }


        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event DrawItemEventHandler DrawItem { add { } remove { } }
        #endregion

        #region Serialization
        /// <summary>
        /// Same order as the button, with `checked` read between the button values and the
        /// icon-item values; `Save` writes them in that order.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void Load(XmlNode node, ISupportDeserialization rc)
        {
            ((RibbonItem)this).a(node);
            a(node);
            // Goes through the `Checked` setter, so loading `true` onto an unchecked box raises
            // `CheckedChanged`.
            Checked = XmlUtil.Read(node, "checked", false);
            ((RibbonIconItem)this).a(node);
        }

        /// <summary>
        /// Writes a `checkBox` element in the same order `Load` reads it.
        /// </summary>
        public override void Save(XmlWriter writer)
        {
            writer.WriteStartElement("checkBox");
            ((RibbonItem)this).b(writer);
            b(writer);
            XmlUtil.Write(writer, "checked", Checked, false);
            ((RibbonIconItem)this).b(writer);
            writer.WriteEndElement();
        }
        #endregion

        protected virtual void OnCheckedChanged(EventArgs e)
        {
            EventHandler eh = this.CheckBoxItem.a();
            if(eh!=null)
            {
                eh(this, e);
            }
        }

        /// <summary>
        /// A disposed check box raises nothing. Otherwise the public handlers run before `g` is
        /// notified.
        /// </summary>
        internal void a()
        {
            if(!IsDisposed)
            {
                OnCheckedChanged(EventArgs.Empty);
                this.g(RibbonEventType.CheckedChanged);
            }
        }

        internal override RibbonItemTypeCode ai() { return RibbonItemTypeCode.CheckBox; }

        private XRibbonCheckBox CheckBoxElement => (XRibbonCheckBox)this.XRibbonElement;
        private du CheckBoxItem => (du)this.SharedItem;

        /// <summary>
        /// Only On and Off are reported; there is no indeterminate state.
        /// </summary>
        ToggleState IToggleProvider.ToggleState
        {
            get { return Checked ? ToggleState.On : ToggleState.Off; }
        }

        void IToggleProvider.Toggle()
        {
            // Goes through the `Checked` setter, so each toggle raises `CheckedChanged`.
            Checked = !Checked;
        }
    }
}

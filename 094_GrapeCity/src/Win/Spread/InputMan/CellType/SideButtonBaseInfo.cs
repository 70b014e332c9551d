/*
 * Holds the serializable settings of one side button and copies them onto a live SideButtonBase
 * that a concrete subclass creates through CreateEditingControlObject. Colors use Color.Empty to
 * mean "unset", and getters return a system default in that case. Each ShouldSerialize/Reset pair
 * decides whether InitializeEditingControl copies the stored value or calls the target's own
 * reset. Clone makes a shallow copy and gives the copy its own FlatButtonAppearance.
 */
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using GrapeCity.Win.Spread.InputMan.CellType;
using GrapeCity.Win.Spread.InputMan;
using System;
using System.Drawing;
using System.Security.Permissions;
using System.Windows.Forms;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
    /// <summary>
    /// Represents the base class for SideButtonCollectionInfo.
    /// </summary>
    [DesignerSerializer("GrapeCity.Win.Spread.InputMan.CellType.Design.ListItemCodeDomSerializer, GrapeCity.Win.PluginInputMan.Design, Version=19.1.20264.0, Culture=neutral, PublicKeyToken=327c3516b1b18457", "System.ComponentModel.Design.Serialization.CodeDomSerializer, System.Design, version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
    [Serializable]
    public abstract class SideButtonBaseInfo : INamedObject
    {
        internal abstract SideButtonBase CreateEditingControlObject();

        private Color _backColor;
        /// <summary>
        /// The default is the system scroll bar width scaled back to 96 DPI, with the fraction cut
        /// off: a width of 34 at a DPI width of 192 gives 34 * 96 / 192 = 17. At 96 DPI it equals
        /// the system width, so ShouldSerializeButtonWidth reports it as unchanged.
        /// </summary>
        private int _buttonWidth = (int)(SystemInformation.VerticalScrollBarWidth * 96f / FarPoint.Win.DPISupporting.DPIUtils.CurrentDPI.Width);
        private bool _enabled = true;
        private FlatButtonAppearance _flatAppearance;
        private Color _foreColor;
        private string _name = "";
        private LeftRightAlignment _position = LeftRightAlignment.Right;
        private bool _useVisualStyleBackColor = true;
        private ButtonVisibility _visible = ButtonVisibility.ShowAlways;
        private object _tag;

        /// <summary>
        /// Initializes a new instance of the <see cref="SideButtonBaseInfo"/> class.
        /// </summary>
        public SideButtonBaseInfo()
        {
        }

        /// <summary>
        /// Gets or sets the object that contains data about the button.
        /// </summary>
        [DefaultValue(null)]
        [TypeConverter(typeof(StringConverter))]
        [SRDescription("SideButtonBase.Tag")]
        public object Tag
        {
            get { return _tag; }
            set { _tag = value; }
        }

        /// <summary>
        /// Gets or sets the background color of the SpreadButton.
        /// </summary>
        [SRDescription("SideButton.BackColor")]
        public virtual Color BackColor
        {
            get
            {
                // An unset color reports Control.DefaultBackColor, while the field keeps
                // Color.Empty.
                if (_backColor == Color.Empty)
                    return Control.DefaultBackColor;
                return _backColor;
            }
            set
            {
                // The comparison uses the getter, so assigning the color already reported leaves
                // the field alone. For example, assigning Control.DefaultBackColor while unset
                // keeps it Empty, and it stays non-serialized.
                if (value == this.BackColor)
                    return;
                _backColor = value;
            }
        }

        /// <summary>
        /// Gets or sets the width of the SpreadButton.
        /// </summary>
        [SRDescription("SideButtonBase.ButtonWidth")]
        public int ButtonWidth
        {
            get { return _buttonWidth; }
            set
            {
                // Out-of-range widths are clamped rather than rejected: -5 becomes 0 and 40000
                // becomes 32767 (short.MaxValue).
                if (value < 0) value = 0;
                if (value > short.MaxValue) value = short.MaxValue;
                _buttonWidth = value;
            }
        }

        /// <summary>
        /// Gets or sets whether the SpreadButton is enabled.
        /// </summary>
        [DefaultValue(true)]
        [SRDescription("SideButtonBase.Enabled")]
        public bool Enabled
        {
            get { return _enabled; }
            set { _enabled = value; }
        }

        /// <summary>
        /// Gets the flat style appearance of the SpreadButton.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [SRDescription("SideButtonBase.FlatAppearance")]
        public FlatButtonAppearance FlatAppearance
        {
            get
            {
                // The appearance is created on first read and then reused, so designers editing
                // its content change this same instance. Clone reads the field directly, so it
                // does not force creation.
                if (_flatAppearance == null)
                {
                    _flatAppearance = new FlatButtonAppearance();
                }

                return _flatAppearance;
            }
        }

        /// <summary>
        /// Gets or sets the foreground color of the SpreadButton.
        /// </summary>
        [SRDescription("SideButton.ForeColor")]
        public Color ForeColor
        {
            get
            {
                // An unset fore color reports SystemColors.ControlText. Unlike BackColor, the
                // setter stores any value without comparing first.
                if (_foreColor == Color.Empty)
                    return SystemColors.ControlText;

                return _foreColor;
            }
            set
            {
                _foreColor = value;
            }
        }

        /// <summary>
        /// Gets or sets the name of the SpreadButton.
        /// </summary>
        [SRDescription("SideButtonBase.Name")]
        [DefaultValue("")]
        [Browsable(false)]
        public virtual string Name
        {
            get { return _name; }
            set
            {
                // Null is turned into an empty string, so Name is never null.
                // InitializeEditingControl skips empty names.
                if (value == null)
                    value = "";

                _name = value;
            }
        }

        /// <summary>
        /// Gets or sets the alignment of the SpreadButton.
        /// </summary>
        [SRDescription("SideButtonBase.Position")]
        [DefaultValue(LeftRightAlignment.Right)]
        public LeftRightAlignment Position
        {
            get { return _position; }
            set { _position = value; }
        }

        /// <summary>
        /// Gets or sets whether to use custom button colors.
        /// </summary>
        [SRDescription("SideButtonBase.UseVisualStyleBackColor")]
        [DefaultValue(true)]
        public virtual bool UseVisualStyleBackColor
        {
            get { return _useVisualStyleBackColor; }
            set { _useVisualStyleBackColor = value; }
        }

        /// <summary>
        /// Gets or sets the ability to display the SpreadButton.
        /// </summary>
        [DefaultValue(ButtonVisibility.ShowAlways)]
        [SRDescription("SideButtonBase.Visible")]
        public ButtonVisibility Visible
        {
            get { return _visible; }
            set { _visible = value; }
        }

        internal bool ShouldSerializeButtonWidth()
        {
            // The width counts as changed whenever it differs from the unscaled system scroll bar
            // width.
            return !(this.ButtonWidth == SystemInformation.VerticalScrollBarWidth);
        }

        internal void ResetButtonWidth()
        {
            // The reset goes through the setter, so the clamping still applies.
            this.ButtonWidth = SystemInformation.VerticalScrollBarWidth;
        }

        internal bool ShouldSerializeBackColor()
        {
            // The check reads the field, not the getter, so both an unset color and an explicit
            // SystemColors.Control count as default and are not serialized.
            Color c = _backColor;
            return (c != Color.Empty) && (c != SystemColors.Control);
        }

        internal void ResetBackColor()
        {
            _backColor = Color.Empty;
        }

        internal bool ShouldSerializeForeColor()
        {
            // The check reads the getter, so an unset (Empty) color maps to ControlText and
            // returns false.
            return this.ForeColor != SystemColors.ControlText;
        }

        internal void ResetForeColor()
        {
            // The reset stores ControlText explicitly instead of Empty; the getter reports the
            // same color either way.
            this.ForeColor = SystemColors.ControlText;
        }

        internal virtual void InitializeEditingControl(object sideButtonBaseValue)
        {
            // The `as` cast yields null for any other type, and the first member access below then
            // throws NullReferenceException.
            SideButtonBase sideButtonBase = sideButtonBaseValue as SideButtonBase;

            // For default values the target's own reset is called, so the live button falls back
            // to its own defaults instead of getting a copied value.
            if (ShouldSerializeBackColor())
                sideButtonBase.BackColor = _backColor;
            else
                sideButtonBase.ResetBackColor();

            if (this.ShouldSerializeButtonWidth())
                sideButtonBase.ButtonWidth = _buttonWidth;
            else
                sideButtonBase.ResetButtonWidth();

            sideButtonBase.Enabled = _enabled;

            // FlatButtonAppearance
            sideButtonBase.FlatAppearance.BorderColor = FlatAppearance.BorderColor;
            // The FlatAppearance getter creates the object if needed, so all five flat-style
            // values are copied on every call, defaults included.
            sideButtonBase.FlatAppearance.BorderSize = FlatAppearance.BorderSize;
            sideButtonBase.FlatAppearance.CheckedBackColor = FlatAppearance.CheckedBackColor;
            sideButtonBase.FlatAppearance.MouseDownBackColor = FlatAppearance.MouseDownBackColor;
            sideButtonBase.FlatAppearance.MouseOverBackColor = FlatAppearance.MouseOverBackColor;

            if (this.ShouldSerializeForeColor())
                sideButtonBase.ForeColor = _foreColor;
            else
                sideButtonBase.ResetForeColor();
            // With an empty name, the target keeps whatever name it already had.
            if (!string.IsNullOrEmpty(this.Name))
                sideButtonBase.Name = _name;

            // Any alignment other than Right maps to ButtonPosition.Left.
            sideButtonBase.Position = _position == LeftRightAlignment.Right
                ? ButtonPosition.Right
                : ButtonPosition.Left;
            sideButtonBase.UseVisualStyleBackColor = _useVisualStyleBackColor;
            sideButtonBase.Visible = _visible;
            // The Tag object is passed by reference, so the info and the live button share it.
            sideButtonBase.Tag = _tag;
        }

        internal object Clone()
        {
            // MemberwiseClone copies every field shallowly, so Tag and other references stay
            // shared with the original. The appearance is replaced below so that edits to the
            // clone's flat style do not reach the original. A null appearance stays null and is
            // created later on its own.
            SideButtonBaseInfo retval = this.MemberwiseClone() as SideButtonBaseInfo;

            if (_flatAppearance != null)
            {
                var appearance = new FlatButtonAppearance();
                appearance.BorderColor = _flatAppearance.BorderColor;
                appearance.BorderSize = _flatAppearance.BorderSize;
                appearance.CheckedBackColor = _flatAppearance.CheckedBackColor;
                appearance.MouseDownBackColor = _flatAppearance.MouseDownBackColor;
                appearance.MouseOverBackColor = _flatAppearance.MouseOverBackColor;

                retval._flatAppearance = appearance;
            }

            return retval;
        }
    }
}

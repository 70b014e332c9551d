using System.ComponentModel;
using C1.Framework;

namespace C1.Win.Input
{
    /// <summary>
    /// The buttons of an input control's edit part: up/down, drop-down, modal and custom. A change of a button's setting
    /// raises PropertyChanged named "&lt;Button&gt;_&lt;Property&gt;" (for example "Modal_Visible"), which the view
    /// (InputEditorViewBase) applies to that button.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    internal class ButtonsSettings : INotifyPropertyChanged
    {
        /// <summary>
        /// The four flags are the buttons' default visibility, in the order up/down, drop-down, modal, custom.
        /// </summary>
        public ButtonsSettings(bool upDownVisible, bool dropDownVisible, bool modalVisible, bool customVisible)
        {
            UpDownButton = new UpDownButtonSettings(this, "UpDown", upDownVisible);
            DropDownButton = new ButtonSettings(this, "DropDown", dropDownVisible);
            ModalButton = new ButtonSettings(this, "Modal", modalVisible);
            CustomButton = new ButtonSettings(this, "Custom", customVisible);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public UpDownButtonSettings UpDownButton { get; }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ButtonSettings DropDownButton { get; }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ButtonSettings ModalButton { get; }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ButtonSettings CustomButton { get; }

        internal void OnButtonChanged(string button, string property)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(button + "_" + property));
        }

        internal bool ShouldSerialize()
        {
            return UpDownButton.ShouldSerialize() || DropDownButton.ShouldSerialize() || ModalButton.ShouldSerialize() ||
                CustomButton.ShouldSerialize();
        }

        internal void Reset()
        {
            UpDownButton.Reset();
            DropDownButton.Reset();
            ModalButton.Reset();
            CustomButton.Reset();
        }

        public override string ToString() => string.Empty;
    }

    /// <summary>
    /// The settings of one button: whether it shows and is enabled, its width (logical pixels; the view scales it to the
    /// DPI) and its icon (null keeps the button's own icon).
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    internal class ButtonSettings
    {
        internal const int DefaultWidth = 16;

        private readonly ButtonsSettings _owner;
        private readonly string _name;
        private readonly bool _defaultVisible;
        private bool _visible;
        private bool _enabled = true;
        private int _width = DefaultWidth;
        private C1Icon _icon;

        internal ButtonSettings(ButtonsSettings owner, string name, bool visible)
        {
            _owner = owner;
            _name = name;
            _defaultVisible = visible;
            _visible = visible;
        }

        public bool Visible
        {
            get { return _visible; }
            set { if (_visible != value) { _visible = value; Changed(nameof(Visible)); } }
        }

        [DefaultValue(true)]
        public bool Enabled
        {
            get { return _enabled; }
            set { if (_enabled != value) { _enabled = value; Changed(nameof(Enabled)); } }
        }

        [DefaultValue(DefaultWidth)]
        public int Width
        {
            get { return _width; }
            set { if (_width != value) { _width = value; Changed(nameof(Width)); } }
        }

        [DefaultValue(null)]
        public C1Icon Icon
        {
            get { return _icon; }
            set { if (_icon != value) { _icon = value; Changed(nameof(Icon)); } }
        }

        protected void Changed(string property) => _owner.OnButtonChanged(_name, property);

        internal virtual bool ShouldSerialize()
        {
            return _visible != _defaultVisible || !_enabled || _width != DefaultWidth || _icon != null;
        }

        internal virtual void Reset()
        {
            Visible = _defaultVisible;
            Enabled = true;
            Width = DefaultWidth;
            Icon = null;
        }

        public override string ToString() => string.Empty;
    }

    /// <summary>
    /// The up/down button pair: where the two buttons sit, whether the Up and Down keys press them, and their icons.
    /// </summary>
    internal class UpDownButtonSettings : ButtonSettings
    {
        private UpDownButtonAlignment _alignment = UpDownButtonAlignment.Default;
        private bool _interceptKeys = true;
        private C1Icon _upIcon;
        private C1Icon _downIcon;

        internal UpDownButtonSettings(ButtonsSettings owner, string name, bool visible) : base(owner, name, visible)
        {
        }

        [DefaultValue(UpDownButtonAlignment.Default)]
        public UpDownButtonAlignment Alignment
        {
            get { return _alignment; }
            set { if (_alignment != value) { _alignment = value; Changed(nameof(Alignment)); } }
        }

        /// <summary>
        /// Whether the Up and Down keys act as the up and down buttons (otherwise they are left to the text box).
        /// </summary>
        [DefaultValue(true)]
        public bool InterceptKeys
        {
            get { return _interceptKeys; }
            set { _interceptKeys = value; }
        }

        [DefaultValue(null)]
        public C1Icon UpIcon
        {
            get { return _upIcon; }
            set { if (_upIcon != value) { _upIcon = value; Changed(nameof(UpIcon)); } }
        }

        [DefaultValue(null)]
        public C1Icon DownIcon
        {
            get { return _downIcon; }
            set { if (_downIcon != value) { _downIcon = value; Changed(nameof(DownIcon)); } }
        }

        internal override bool ShouldSerialize()
        {
            return base.ShouldSerialize() || _alignment != UpDownButtonAlignment.Default || !_interceptKeys ||
                _upIcon != null || _downIcon != null;
        }

        internal override void Reset()
        {
            base.Reset();
            Alignment = UpDownButtonAlignment.Default;
            InterceptKeys = true;
            UpIcon = null;
            DownIcon = null;
        }
    }
}

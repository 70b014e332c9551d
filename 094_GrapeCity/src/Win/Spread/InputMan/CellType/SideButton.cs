namespace GrapeCity.Win.Spread.InputMan.CellType
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using GrapeCity.Framework.Spread.InputMan.CellType.Drawing;
    using Views = GrapeCity.Win.Views;

    /// <summary>
    /// A captioned side button (text and image) of an input control; it can stay pressed
    /// (Checked, CheckOnClick) and take a built-in behaviour. It draws through a NormalButtonView.
    /// </summary>
    public sealed class SideButton : SideButtonBase
    {
        private LeftRightAlignment _textAlignment = LeftRightAlignment.Right;

        /// <summary>Raised when Checked changes.</summary>
        [SRDescription("SideButton.CheckedChanged")]
        public event EventHandler CheckedChanged;

        public SideButton()
        {
        }

        internal new Views.NormalButtonView InnerButton => base.InnerButton as Views.NormalButtonView;

        internal override Views.ISideButton CreateInnerButton()
        {
            var view = new Views.NormalButtonView(this.ShouldSideButtonViewUseVisualStyleBackColorDelegate);
            view.Classic = true;
            view.ContentAlignment = ContentAlignment.MiddleCenter;
            view.TextAttachAlignment = (GrapeCity.Framework.Spread.InputMan.CellType.Drawing.AttachAlignment)AttachAlignment.Far;
            view.CheckedChanged += (sender, e) => this.OnCheckedChanged(e);
            return view;
        }

        /// <summary>The caption drawn on the button.</summary>
        [DefaultValue("")]
        [SRDescription("SideButton.Text")]
        public string Text
        {
            get { return this.InnerButton != null ? (this.InnerButton.Text ?? string.Empty) : string.Empty; }
            set
            {
                if (value == null)
                {
                    value = string.Empty;
                }
                if (this.InnerButton != null && this.Text != value)
                {
                    this.InnerButton.Text = value;
                    this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(Text)));
                }
            }
        }

        /// <summary>The image drawn next to the caption.</summary>
        [DefaultValue(null)]
        [SRDescription("SideButton.Image")]
        public Image Image
        {
            get { return this.InnerButton?.Image; }
            set
            {
                if (this.InnerButton != null && this.Image != value)
                {
                    this.InnerButton.Image = value;
                    this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(Image)));
                }
            }
        }

        /// <summary>Where the image and caption sit inside the button.</summary>
        [DefaultValue(ContentAlignment.MiddleCenter)]
        [SRDescription("SideButton.ContentAlignment")]
        public ContentAlignment ContentAlignment
        {
            get { return this.InnerButton != null ? this.InnerButton.ContentAlignment : ContentAlignment.MiddleCenter; }
            set
            {
                if (!Enum.IsDefined(typeof(ContentAlignment), value))
                {
                    throw new InvalidEnumArgumentException("value", (int)value, typeof(ContentAlignment));
                }
                if (this.InnerButton != null && this.ContentAlignment != value)
                {
                    this.InnerButton.ContentAlignment = value;
                    this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(ContentAlignment)));
                }
            }
        }

        /// <summary>Which side of the image the caption goes: Left puts it before the image, Right after.</summary>
        [DefaultValue(LeftRightAlignment.Right)]
        [SRDescription("SideButton.TextAlignment")]
        public LeftRightAlignment TextAlignment
        {
            get { return this._textAlignment; }
            set
            {
                if (!Enum.IsDefined(typeof(LeftRightAlignment), value))
                {
                    throw new InvalidEnumArgumentException("value", (int)value, typeof(LeftRightAlignment));
                }
                if (this._textAlignment != value)
                {
                    this._textAlignment = value;
                    if (this.InnerButton != null)
                    {
                        this.InnerButton.TextAttachAlignment = (GrapeCity.Framework.Spread.InputMan.CellType.Drawing.AttachAlignment)(value == LeftRightAlignment.Left ? AttachAlignment.Near : AttachAlignment.Far);
                    }
                    this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(TextAlignment)));
                }
            }
        }

        /// <summary>Whether the button is drawn pressed.</summary>
        [DefaultValue(false)]
        [SRDescription("SideButton.Checked")]
        public bool Checked
        {
            get { return this.InnerButton != null && this.InnerButton.Checked; }
            set
            {
                if (this.InnerButton != null && this.Checked != value)
                {
                    this.InnerButton.Checked = value;
                    this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(Checked)));
                }
            }
        }

        /// <summary>Whether a click toggles Checked.</summary>
        [DefaultValue(false)]
        [SRDescription("SideButton.CheckOnClick")]
        public bool CheckOnClick
        {
            get { return this.InnerButton != null && this.InnerButton.CheckOnClick; }
            set
            {
                if (this.InnerButton != null && this.CheckOnClick != value)
                {
                    this.InnerButton.CheckOnClick = value;
                    this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(CheckOnClick)));
                }
            }
        }

        /// <summary>The built-in action the button performs on the owning control.</summary>
        [DefaultValue(SideButtonBehavior.None)]
        [SRDescription("SideButton.Behavior")]
        public SideButtonBehavior Behavior
        {
            get { return this.InnerButton != null ? this.InnerButton.Behavior : SideButtonBehavior.None; }
            set
            {
                if (!Enum.IsDefined(typeof(SideButtonBehavior), value))
                {
                    throw new InvalidEnumArgumentException("value", (int)value, typeof(SideButtonBehavior));
                }
                if (this.InnerButton != null && this.Behavior != value)
                {
                    this.InnerButton.Behavior = value;
                    this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(Behavior)));
                }
            }
        }

        private void OnCheckedChanged(EventArgs e)
        {
            this.CheckedChanged?.Invoke(this, e);
        }
    }

    /// <summary>
    /// The settings of a captioned side button kept by a cell type; the editing control's
    /// SideButton gets them in InitializeEditingControl, and painting a cell not in edit draws
    /// from them directly.
    /// </summary>
    [Serializable]
    public class SideButtonInfo : SideButtonBaseInfo
    {
        private string _text = string.Empty;
        private Image _image;
        private ContentAlignment _contentAlignment = ContentAlignment.MiddleCenter;
        private LeftRightAlignment _textAlignment = LeftRightAlignment.Right;
        private bool _checked;
        private bool _checkOnClick;
        private SideButtonBehavior _behavior = SideButtonBehavior.None;

        public SideButtonInfo()
        {
        }

        [DefaultValue("")]
        [SRDescription("SideButton.Text")]
        public string Text
        {
            get { return this._text; }
            set { this._text = value ?? string.Empty; }
        }

        [DefaultValue(null)]
        [SRDescription("SideButton.Image")]
        public Image Image
        {
            get { return this._image; }
            set { this._image = value; }
        }

        [DefaultValue(ContentAlignment.MiddleCenter)]
        [SRDescription("SideButton.ContentAlignment")]
        public ContentAlignment ContentAlignment
        {
            get { return this._contentAlignment; }
            set
            {
                if (!Enum.IsDefined(typeof(ContentAlignment), value))
                {
                    throw new InvalidEnumArgumentException("value", (int)value, typeof(ContentAlignment));
                }
                this._contentAlignment = value;
            }
        }

        [DefaultValue(LeftRightAlignment.Right)]
        [SRDescription("SideButton.TextAlignment")]
        public LeftRightAlignment TextAlignment
        {
            get { return this._textAlignment; }
            set
            {
                if (!Enum.IsDefined(typeof(LeftRightAlignment), value))
                {
                    throw new InvalidEnumArgumentException("value", (int)value, typeof(LeftRightAlignment));
                }
                this._textAlignment = value;
            }
        }

        [DefaultValue(false)]
        [SRDescription("SideButton.Checked")]
        public bool Checked
        {
            get { return this._checked; }
            set { this._checked = value; }
        }

        [DefaultValue(false)]
        [SRDescription("SideButton.CheckOnClick")]
        public bool CheckOnClick
        {
            get { return this._checkOnClick; }
            set { this._checkOnClick = value; }
        }

        [DefaultValue(SideButtonBehavior.None)]
        [SRDescription("SideButton.Behavior")]
        public SideButtonBehavior Behavior
        {
            get { return this._behavior; }
            set
            {
                if (!Enum.IsDefined(typeof(SideButtonBehavior), value))
                {
                    throw new InvalidEnumArgumentException("value", (int)value, typeof(SideButtonBehavior));
                }
                this._behavior = value;
            }
        }

        internal override void InitializeEditingControl(object sideButtonValue)
        {
            base.InitializeEditingControl(sideButtonValue);
            SideButton sideButton = (SideButton)sideButtonValue;
            // Behavior first, like the symbol button: the explicit settings copied after it win.
            sideButton.Behavior = this._behavior;
            sideButton.Text = this._text;
            sideButton.Image = this._image;
            sideButton.ContentAlignment = this._contentAlignment;
            sideButton.TextAlignment = this._textAlignment;
            sideButton.CheckOnClick = this._checkOnClick;
            sideButton.Checked = this._checked;
        }

        internal override SideButtonBase CreateEditingControlObject()
        {
            return new SideButton();
        }
    }

    /// <summary>
    /// The settings of the drop-down button kept by a cell type; the editing control gets a
    /// DropDownButton, and painting a cell not in edit draws a combo-box drop-down arrow.
    /// </summary>
    [Serializable]
    public class DropDownButtonInfo : SideButtonBaseInfo
    {
        private bool _isDefaultBehavior = true;

        public DropDownButtonInfo()
        {
        }

        /// <summary>Whether a click opens the owning control's drop-down.</summary>
        [DefaultValue(true)]
        [SRDescription("DropDownButton.IsDefaultBehavior")]
        public bool IsDefaultBehavior
        {
            get { return this._isDefaultBehavior; }
            set { this._isDefaultBehavior = value; }
        }

        /// <summary>Always true, like the drop-down button itself.</summary>
        [DefaultValue(true)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override bool UseVisualStyleBackColor
        {
            get { return true; }
            set { }
        }

        internal override void InitializeEditingControl(object dropDownButtonValue)
        {
            base.InitializeEditingControl(dropDownButtonValue);
            DropDownButton dropDownButton = (DropDownButton)dropDownButtonValue;
            dropDownButton.IsDefaultBehavior = this._isDefaultBehavior;
        }

        internal override SideButtonBase CreateEditingControlObject()
        {
            return new DropDownButton();
        }
    }
}

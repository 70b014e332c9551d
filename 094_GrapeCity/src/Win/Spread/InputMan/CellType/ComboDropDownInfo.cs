/*
 * Holds the size and behaviour settings for a combo cell's drop-down, keeps them in step with the
 * base drop-down size, and copies them onto a ComboDropDown control when editing starts. Width and
 * Height go through setters that check and clamp the value, and these setters record that the user
 * chose it; the Reset methods clear that record. The flags decide whether InitializeEditingControl
 * pushes the stored size to the control or reads the control's size back, and whether the size is
 * persisted. Settings round-trip through binary serialization under matching keys and are written
 * to XML with only the non-default size and resize entries.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Runtime.Serialization;
using DropDownDialog = GrapeCity.Win.Views.InputComboContainer.DropDownDialog;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
    /// <summary>
    /// Initializes a new instance of the ComboDropDownInfo object.
    /// </summary>
    [Serializable(), TypeConverter(typeof(CellTypeExpandableObjectConverter))]
    public class ComboDropDownInfo : DropDownInfo, ISerializable, FarPoint.Win.ISerializeSupport
    {
        /// <summary>
        /// Default height and width; the constructor, the Reset methods and ResetSelf all use this
        /// 120 by 38 size.
        /// </summary>
        private const int DEFAULT_HEIGHT = 38;
        private const int DEFAULT_WIDTH = 120;
        private bool _autoWidth;
        private int _width = DEFAULT_WIDTH;
        private int _height = DEFAULT_HEIGHT;
        /// <summary>
        /// Set by the Width setter and cleared by ResetWidth; it decides whether Width is
        /// serialized and whether the control's width overrides the stored one.
        /// </summary>
        private bool _widthChangedByUser;
        private bool _heightChangedByUser;
        /// <summary>
        /// Kept apart from base.AllowResize, which the constructor sets but this class's property
        /// never reads.
        /// </summary>
        private bool _allowResize = true;

        #region Constructor

        internal ComboDropDownInfo()
        {
            base.AllowResize = true;
            // Sets the base size now so it matches the 120 by 38 that _width and _height start
            // with.
            base.Size = new Size(DEFAULT_WIDTH, DEFAULT_HEIGHT);
        }

        #endregion //Constructor

        #region Property

        /// <summary>
        /// Gets or set the width value of the DropDown.
        /// </summary>
        [SRDescription("ComboDropDown.Width")]
        public int Width
        {
            get
            {
                return _width;
            }
            set
            {
                // Only a changed value is checked and clamped; assigning the current value skips
                // the range test but still sets the flag below.
                if (value != _width)
                {
                    if (value < 0)
                    {
                        throw new ArgumentOutOfRangeException("Width", SR.GetString("ArgumentOutOfRangeException.InvalidLowBoundArgument", value, "Width", 0));
                    }
                    if (value > 32767)
                    {
                        // Values above 32767 are clamped rather than rejected, so 40000 becomes
                        // 32767.
                        value = 32767;
                    }
                    _width = value;
                    var minSize = DropDownDialog.GetMinSize();
                    // Raises the width to the drop-down dialog's minimum, so a width of 1 becomes
                    // the minimum width.
                    if (_width < minSize.Width)
                    {
                        _width = minSize.Width;
                    }
                }
                // Any assignment through this setter, even of the same value, marks the width as
                // user-chosen and so makes it serializable.
                _widthChangedByUser = true;
                base.Size = new Size(_width, _height);
            }
        }

        /// <summary>
        /// Gets or set the size of the DropDown.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override Size Size
        {
            get
            {
                // Built from the backing fields, not from base.Size, so Width and Height are the
                // source of truth.
                Size size = new Size(_width, _height);
                return size;
            }
            set
            {
                // Goes through both public setters, so setting Size marks width and height as
                // user-chosen and applies their limits.
                Width = value.Width;
                Height = value.Height;
                base.Size = new Size(_width, _height);
            }
        }
        /// <summary>
        /// Set the Size.Width of the DropDown.
        /// The width is not set smaller than the minimum size of the DropDown.
        /// </summary>
        /// <param name="width">Size.Width to be set</param>
        internal void SetInternalWidth(int width)
        {
            // Unlike the Width setter, this does not set _widthChangedByUser or update base.Size,
            // and it has no negative check or 32767 limit; only the minimum width is applied.
            _width = width;
            var minSize = DropDownDialog.GetMinSize();
            if (_width < minSize.Width)
            {
                _width = minSize.Width;
            }
        }

        /// <summary>
        /// Set the Size.Height of the DropDown.
        /// The height is not set smaller than the minimum size of the DropDown.
        /// </summary>
        /// <param name="height">Size.Height to be set</param>
        internal void SetInternalHeight(int height)
        {
            // As with SetInternalWidth, only the minimum height is applied; the user flag and
            // base.Size stay unchanged.
            _height = height;
            var minSize = DropDownDialog.GetMinSize();
            if (_height < minSize.Height)
            {
                _height = minSize.Height;
            }
        }
        /// <summary>
        /// Gets or set the height value of the DropDown.
        /// </summary>
        [SRDescription("ComboDropDown.Height")]
        public int Height
        {
            get
            {
                return _height;
            }
            set
            {
                // Same rules as Width: negative values throw, values above 32767 are clamped, and
                // anything below the dialog minimum is raised to it.
                if (value != _height)
                {
                    if (value < 0)
                    {
                        throw new ArgumentOutOfRangeException("Height", SR.GetString("ArgumentOutOfRangeException.InvalidLowBoundArgument", value, "Height", 0));
                    }
                    if (value > 32767)
                    {
                        value = 32767;
                    }
                    _height = value;
                    var minSize = DropDownDialog.GetMinSize();
                    if (_height < minSize.Height)
                    {
                        _height = minSize.Height;
                    }
                }
                // Marks the height as user-chosen on every assignment, even when the value is
                // unchanged.
                _heightChangedByUser = true;
                base.Size = new Size(_width, _height);
            }
        }

        /// <summary>
        /// Gets or set the value whether to auto calculate the width of the DropDown.
        /// </summary>
        [DefaultValue(false)]
        [SRDescription("ComboDropDown.AutoWidth")]
        public bool AutoWidth
        {
            get
            {
                return _autoWidth;
            }
            set
            {
                if (_autoWidth != value)
                {
                    _autoWidth = value;
                    Size size = new Size(DEFAULT_WIDTH, DEFAULT_HEIGHT);
                    // The stored size is reset to the defaults only when the base size still
                    // equals 120 by 38, so a size the user chose survives a change to AutoWidth.
                    if (base.Size.Equals(size))
                    {
                        // Clears both user flags, so InitializeEditingControl will then take its
                        // size from the control.
                        ResetHeight();
                        ResetWidth();
                    }
                }
            }
        }

        /// <summary>
        /// Get or set the value whether to allow to resize the DropDown.
        /// </summary>
        [Browsable(true)]
        [SRDescription("DropDown.AllowResize")]
        [EditorBrowsable(EditorBrowsableState.Always)]
        public bool AllowResize
        {
            get { return _allowResize; }
            set { _allowResize = value; }
        }
        #endregion //Property

        #region method
        internal override bool ShouldSerializeSelf()
        {
            // True when any setting differs from its default, so the object is persisted only when
            // it carries at least one non-default value.
            return ShouldSerializeAllowResize() ||
                AutoDropDown ||
                ClosingAnimation != DropDownAnimation.None ||
                Direction != DropDownDirection.Default ||
                !AllowDrop ||
                OpeningAnimation != DropDownAnimation.None ||
                ShowShadow ||
                ShouldSerializeSize() ||
                AutoHideTouchKeyboard != AutoHideTouchKeyboard.AutoHide ||
                ShouldSerializeWidth() ||
                ShouldSerializeHeight() ||
                AutoWidth;
        }

        internal override void ResetSelf()
        {
            // The base reset runs first; the size is reset last so that base.Size ends at the 120
            // by 38 default even if the base reset changed it.
            base.ResetSelf();
            _autoWidth = false;
            _allowResize = true;
            ResetWidth();
            ResetHeight();
            base.Size = new Size(DEFAULT_WIDTH, DEFAULT_HEIGHT);
        }

        internal bool ShouldSerializeWidth()
        {
            return _widthChangedByUser;
        }

        internal virtual void ResetWidth()
        {
            _width = DEFAULT_WIDTH;
            _widthChangedByUser = false;
        }

        /// <summary>
        /// Always false, because the size is persisted through the separate Width and Height
        /// entries.
        /// </summary>
        internal override bool ShouldSerializeSize()
        {
            return false;
        }

        internal bool ShouldSerializeHeight()
        {
            return _heightChangedByUser;
        }

        internal override bool ShouldSerializeAllowResize()
        {
            // AllowResize defaults to true, so only false needs to be written.
            return !_allowResize;
        }

        internal virtual void ResetHeight()
        {
            _height = DEFAULT_HEIGHT;
            _heightChangedByUser = false;
        }

        /// <summary>
        /// Applies these settings to the drop-down control.
        /// <param name="dropDownValue">drop-down control</param>
        /// </summary>
        internal override void InitializeEditingControl(object dropDownValue)
        {
            // dropDownValue must be a ComboDropDown; with any other object the as cast yields null
            // and the next line throws.
            ComboDropDown document = dropDownValue as ComboDropDown;
            // AutoWidth is set before the base settings are applied.
            document.AutoWidth = _autoWidth;
            base.InitializeEditingControl(document);
            document.AllowResize = _allowResize;
            if (_widthChangedByUser)
            {
                document.Width = _width;
            }
            else
            {
                // If the user never set a width, the control's own width is copied back, so later
                // reads of Width report what the control actually used.
                _width = document.Width;
            }
            if (_heightChangedByUser)
            {
                document.Height = _height;
            }
            else
            {
                _height = document.Height;
            }
            // The control may size itself only in a dimension the user has not fixed; if the user
            // set Width to 200, automatic width is turned off.
            document.CanSupportAutoWidth = !_widthChangedByUser;
            document.CanSupportAutoHeight = !_heightChangedByUser;
        }

        #endregion //method

        #region Serialize
        private const int _saveVersion = 1;

        #region BINARY

        /// <summary>
        /// Initializes a new instance of the ComboDropDownInfo object
        /// from the SerializationInfo and StreamingContext objects.
        /// </summary>
        protected ComboDropDownInfo(SerializationInfo info, StreamingContext context)
        {
            // The version entry must be present, or the read throws; its value is not used after
            // this.
            int version = info.GetInt32(nameof(ComboDropDownInfo) + nameof(_saveVersion));

            // Each key matches the name GetObjectData writes, so a missing or renamed entry makes
            // this constructor throw.
            _autoWidth = (bool)info.GetValue(nameof(_autoWidth), typeof(bool));
            AllowDrop = (bool)info.GetValue(nameof(AllowDrop), typeof(bool));
            AllowResize = (bool)info.GetValue(nameof(AllowResize), typeof(bool));
            AutoDropDown = (bool)info.GetValue(nameof(AutoDropDown), typeof(bool));
            AutoHideTouchKeyboard = (AutoHideTouchKeyboard)info.GetValue(nameof(AutoHideTouchKeyboard), typeof(AutoHideTouchKeyboard));
            ClosingAnimation = (DropDownAnimation)info.GetValue(nameof(ClosingAnimation), typeof(DropDownAnimation));
            Direction = (DropDownDirection)info.GetValue(nameof(Direction), typeof(DropDownDirection));
            OpeningAnimation = (DropDownAnimation)info.GetValue(nameof(OpeningAnimation), typeof(DropDownAnimation));
            ShowShadow = (bool)info.GetValue(nameof(ShowShadow), typeof(bool));
            // Stored values go straight into the fields without the Width and Height setters, so
            // no clamping is applied and the user flags come from the stream, not from these
            // assignments.
            _width = (int)info.GetValue(nameof(_width), typeof(int));
            _height = (int)info.GetValue(nameof(_height), typeof(int));
            _widthChangedByUser = (bool)info.GetValue(nameof(_widthChangedByUser), typeof(bool));
            _heightChangedByUser = (bool)info.GetValue(nameof(_heightChangedByUser), typeof(bool));
            // The base size is restored on its own, since it is written as a separate entry rather
            // than derived from _width and _height.
            base.Size = (Size)info.GetValue("baseSize", typeof(Size));
        }

        /// <summary>
        /// Sets the SerializationInfo object with the file path and the ComboDropDownInfo object.
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // The version is stored under the key ComboDropDownInfo_saveVersion, built from the
            // two nameof results.
            info.AddValue(nameof(ComboDropDownInfo) + nameof(_saveVersion), _saveVersion);

            info.AddValue(nameof(_autoWidth), _autoWidth);
            info.AddValue(nameof(AllowDrop), AllowDrop);
            info.AddValue(nameof(AllowResize), AllowResize);
            info.AddValue(nameof(AutoDropDown), AutoDropDown);
            info.AddValue(nameof(AutoHideTouchKeyboard), AutoHideTouchKeyboard);
            info.AddValue(nameof(ClosingAnimation), ClosingAnimation);
            info.AddValue(nameof(Direction), Direction);
            // The constructor does not read this Height entry; the height is restored from the
            // _height entry.
            info.AddValue(nameof(Height), Height);
            info.AddValue(nameof(OpeningAnimation), OpeningAnimation);
            info.AddValue(nameof(ShowShadow), ShowShadow);
            info.AddValue(nameof(_width), _width);
            info.AddValue(nameof(_height), _height);
            info.AddValue(nameof(_widthChangedByUser), _widthChangedByUser);
            info.AddValue(nameof(_heightChangedByUser), _heightChangedByUser);
            info.AddValue("baseSize", base.Size);
        }

        #endregion //BINARY

        #region XML

        /// <summary>
        /// Converts the value of this ComboDropDownInfo object to XML.
        /// </summary>
        /// <param name="w">The XmlTextWriter object to write to.</param>
        public bool Serialize(System.Xml.XmlTextWriter w)
        {
            // AllowDrop, AutoDropDown and the other behaviour settings are always written, while
            // AllowResize, Height and Width are written only when they differ from their defaults.
            SerializeHelper.Serialize(w, AllowDrop, nameof(AllowDrop));
            if (ShouldSerializeAllowResize())
            {
                SerializeHelper.Serialize(w, AllowResize, nameof(AllowResize));
            }
            SerializeHelper.Serialize(w, AutoDropDown, nameof(AutoDropDown));
            SerializeHelper.Serialize(w, AutoHideTouchKeyboard, nameof(AutoHideTouchKeyboard));
            SerializeHelper.Serialize(w, AutoWidth, nameof(AutoWidth));
            SerializeHelper.Serialize(w, ClosingAnimation, nameof(ClosingAnimation));
            SerializeHelper.Serialize(w, Direction, nameof(Direction));
            // The height is written only when the user set it, so a height taken over from the
            // control is not persisted.
            if (_heightChangedByUser)
            {
                SerializeHelper.Serialize(w, Height, nameof(Height));
            }
            SerializeHelper.Serialize(w, OpeningAnimation, nameof(OpeningAnimation));
            SerializeHelper.Serialize(w, ShowShadow, nameof(ShowShadow));
            if (_widthChangedByUser)
            {
                SerializeHelper.Serialize(w, Width, nameof(Width));
            }

            // The result is true whatever was written.
            return true;
        }

        /// <summary>
        /// Create a ComboDropDownInfo object from XML.
        /// </summary>
        /// <param name="r">The XmlNodeReader object to read from.</param>
        public bool Deserialize(System.Xml.XmlNodeReader r)
        {
            return true;
        }

        #endregion //XML

        #endregion
    }
}

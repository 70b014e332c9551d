using System;
using System.ComponentModel;
using System.Drawing;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
    /// <summary>Whether the touch keyboard is hidden while a drop-down is open.</summary>
    [Serializable]
    public enum AutoHideTouchKeyboard
    {
        AutoHide,
        None,
    }

    /// <summary>
    /// The drop-down settings of an input control: whether it drops down, its size and resizing,
    /// direction, animations and shadow. A change raises PropertyChanged, which the control's view
    /// applies to its drop-down holder.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class DropDown : INotifyPropertyChanged
    {
        /// <summary>AllowResize's default (ShouldSerialize/Reset compare with it); a combo sets it to true.</summary>
        internal bool DEFAULT_ALLOW_RESIZE = false;

        private bool _allowDrop = true;
        private bool _allowResize = false;
        private bool _autoDropDown;
        private DropDownAnimation _closingAnimation = DropDownAnimation.None;
        private DropDownDirection _direction = DropDownDirection.Default;
        private DropDownAnimation _openingAnimation = DropDownAnimation.None;
        private bool _showShadow;
        private Size _size = Size.Empty;
        private AutoHideTouchKeyboard _autoHideTouchKeyboard = AutoHideTouchKeyboard.AutoHide;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>Whether the control drops down at all.</summary>
        [DefaultValue(true)]
        public bool AllowDrop
        {
            get { return _allowDrop; }
            set { Set(ref _allowDrop, value, "AllowDrop"); }
        }

        /// <summary>The same as AllowDrop, under the name the views use.</summary>
        [Browsable(false)]
        public bool Enabled
        {
            get { return AllowDrop; }
            set { AllowDrop = value; }
        }

        public bool AllowResize
        {
            get { return _allowResize; }
            set { Set(ref _allowResize, value, "AllowResize"); }
        }

        [DefaultValue(false)]
        public bool AutoDropDown
        {
            get { return _autoDropDown; }
            set { Set(ref _autoDropDown, value, "AutoDropDown"); }
        }

        [DefaultValue(DropDownAnimation.None)]
        public DropDownAnimation ClosingAnimation
        {
            get { return _closingAnimation; }
            set { Set(ref _closingAnimation, value, "ClosingAnimation"); }
        }

        [DefaultValue(DropDownDirection.Default)]
        public DropDownDirection Direction
        {
            get { return _direction; }
            set { Set(ref _direction, value, "Direction"); }
        }

        [DefaultValue(DropDownAnimation.None)]
        public DropDownAnimation OpeningAnimation
        {
            get { return _openingAnimation; }
            set { Set(ref _openingAnimation, value, "OpeningAnimation"); }
        }

        [DefaultValue(false)]
        public bool ShowShadow
        {
            get { return _showShadow; }
            set { Set(ref _showShadow, value, "ShowShadow"); }
        }

        /// <summary>The drop-down's size; empty uses the content's preferred size.</summary>
        public virtual Size Size
        {
            get { return _size; }
            set { Set(ref _size, value, "Size"); }
        }

        [DefaultValue(AutoHideTouchKeyboard.AutoHide)]
        public AutoHideTouchKeyboard AutoHideTouchKeyboard
        {
            get { return _autoHideTouchKeyboard; }
            set { Set(ref _autoHideTouchKeyboard, value, "AutoHideTouchKeyboard"); }
        }

        internal virtual bool ShouldSerializeSize()
        {
            return !_size.IsEmpty;
        }

        internal void ResetSize()
        {
            Size = Size.Empty;
        }

        internal virtual bool ShouldSerializeAllowResize()
        {
            return _allowResize != DEFAULT_ALLOW_RESIZE;
        }

        internal void ResetAllowResize()
        {
            AllowResize = DEFAULT_ALLOW_RESIZE;
        }

        internal virtual bool ShouldSerializeSelf()
        {
            return ShouldSerializeAllowResize() || _autoDropDown || _closingAnimation != DropDownAnimation.None
                || _direction != DropDownDirection.Default || !_allowDrop || _openingAnimation != DropDownAnimation.None
                || _showShadow || ShouldSerializeSize() || _autoHideTouchKeyboard != AutoHideTouchKeyboard.AutoHide;
        }

        internal virtual void ResetSelf()
        {
            ResetAllowResize();
            AutoDropDown = false;
            ClosingAnimation = DropDownAnimation.None;
            Direction = DropDownDirection.Default;
            AllowDrop = true;
            OpeningAnimation = DropDownAnimation.None;
            ShowShadow = false;
            ResetSize();
            AutoHideTouchKeyboard = AutoHideTouchKeyboard.AutoHide;
        }

        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        private void Set<T>(ref T field, T value, string name)
        {
            if (!Equals(field, value))
            {
                field = value;
                OnPropertyChanged(name);
            }
        }
    }
}

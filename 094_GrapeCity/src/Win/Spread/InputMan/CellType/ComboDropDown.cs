using System.ComponentModel;
using System.Drawing;
using GrapeCity.Win.Views;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
    /// <summary>
    /// The drop-down settings of a combo: the list's width and height (0: the combo's own, see
    /// ComboBaseElement.GetDropDownPreferredSize) and whether the width follows the columns.
    /// </summary>
    public class ComboDropDown : DropDown
    {
        private readonly ComboBaseElement _owner;
        private bool _autoWidth;

        internal ComboDropDown(ComboBaseElement owner)
        {
            _owner = owner;
            CanSupportAutoWidth = true;
            CanSupportAutoHeight = true;
        }

        /// <summary>Whether the list is widened to show its columns whole.</summary>
        [DefaultValue(false)]
        public bool AutoWidth
        {
            get { return _autoWidth; }
            set
            {
                if (_autoWidth != value)
                {
                    _autoWidth = value;
                    OnPropertyChanged("AutoWidth");
                }
            }
        }

        public int Width
        {
            get { return Size.Width; }
            set { Size = new Size(value, Size.Height); }
        }

        public int Height
        {
            get { return Size.Height; }
            set { Size = new Size(Size.Width, value); }
        }

        /// <summary>False while a cell type fixes the width (AutoWidth is then not applied).</summary>
        internal bool CanSupportAutoWidth { get; set; }

        /// <summary>False while a cell type fixes the height.</summary>
        internal bool CanSupportAutoHeight { get; set; }

        /// <summary>The device (mouse, pen, touch) that last opened the drop-down, as the cell type records it.</summary>
        internal GrapeCity.Win.MultiTouch.User32.MessageDeviceType DeviceType { get; set; }

        internal int GetAutoHeight()
        {
            return _owner.GetAutoDropDownHeight();
        }

        internal int GetAutoWidth()
        {
            return _owner.GetAutoDropDownWidth();
        }
    }
}

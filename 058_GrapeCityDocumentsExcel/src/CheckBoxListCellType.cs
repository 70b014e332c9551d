using GrapeCity.Documents.Excel.AutoIo;
using GrapeCity.Documents.Excel.AutoIo.Styles;
using System;
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// Represents a check box list cell type.
    /// </summary>
    public class CheckBoxListCellType : BaseCellType
    {
        /// <summary>
        /// Backing spec for every property below; stays null until first read through Style, so a
        /// default-constructed instance allocates nothing.
        /// </summary>
        private ColumnSpec _style;

        internal CheckBoxListCellType(ColumnSpec style)
        {
            _style = style;
        }

        internal ColumnSpec Style
        {
            get
            {
                // Lazily creates a spec tagged with identifier "12", which marks it as a check-box
                // list; the value is used as is.
                if (_style == null)
                    _style = new ColumnSpec { Identifier = "12" };
                return _style;
            }
        }

        /// <summary>
        /// Creates a new instance of the CheckBoxListCellType Class.
        /// </summary>
        public CheckBoxListCellType()
        {
        }

        /// <summary>
        /// Gets all items in this CheckBoxListCellType object.
        /// </summary>
        public IList<SelectFieldItem> Items
        {
            // Items are rebuilt from the spec on every read, so the list returned is not a live
            // view to be kept.
            get { return Style.BuildSelectItems(); }
        }

        /// <summary>
        /// Gets or sets the direction of a CheckBoxListCellType object.
        /// </summary>
        /// <returns>
        /// The direction of a <see cref="CheckBoxListCellType"/> type. The default value is CellTypeDirection.Horizontal.
        /// </returns>
        public CellTypeDirection Direction
        {
            get
            {
                // No stored ordinal means horizontal; the enum value is stored directly as its
                // int.
                if (!Style.Ordinal.HasValue)
                    return CellTypeDirection.Horizontal;
                return (CellTypeDirection)Style.Ordinal.Value;
            }
            set
            {
                Style.Ordinal = (int)value;
            }
        }

        /// <summary>
        /// Gets or sets whether a CheckBoxListCellType is in FlowLayout mode.
        /// </summary>
        /// <returns>
        /// True to indicate that a <see cref="CheckBoxListCellType"/> is in FlowLayout mode; otherwise, false.
        /// </returns>
        public bool IsFlowLayout
        {
            get
            {
                // An unset flag reads as true, so flow layout is on by default even though a new
                // instance stores nothing.
                if (!Style.Selected.HasValue)
                    return true;
                return Style.Selected.Value;
            }
            set
            {
                Style.Selected = value;
            }
        }

        /// <summary>
        /// Gets or sets the text alignment of a CheckBoxListCellType object.
        /// </summary>
        /// <returns>
        /// The text alignment of a <see cref="CheckBoxListCellType"/> type. The default value is CellTypeTextAlign.Right.
        /// </returns>
        public CellTypeTextAlign TextAlign
        {
            get
            {
                // Unset index reads as Right; the enum is stored as its int value.
                if (!Style.Index.HasValue)
                    return CellTypeTextAlign.Right;
                return (CellTypeTextAlign)Style.Index.Value;
            }
            set
            {
                Style.Index = (int)value;
            }
        }

        /// <summary>
        /// Gets or sets the maximum number of rows in a CheckBoxListCellType object.
        /// </summary>
        /// <remarks>
        /// This property is effective only when the <see cref="Direction"/> property is set to  <see cref="CellTypeDirection.Horizontal"/>.
        /// </remarks>
        public int MaxRowCount
        {
            // Row and column limits are stored as doubles and rounded back through
            // Convert.ToInt32; unset reads as 1.
            get { return Style.Y.HasValue ? Convert.ToInt32(Style.Y.Value) : 1; }
            set { Style.Y = (double)value; }
        }

        /// <summary>
        /// Gets or sets the maximum number of columns for a CheckBoxListCellType object.
        /// </summary>
        /// <remarks>
        /// This property is effective when <see cref="Direction"/> property is set to <see cref="CellTypeDirection.Vertical"/>.
        /// </remarks>
        public int MaxColumnCount
        {
            get { return Style.X.HasValue ? Convert.ToInt32(Style.X.Value) : 1; }
            set { Style.X = (double)value; }
        }

        /// <summary>
        /// Gets or sets the horizontal spacing in pixels for a CheckBoxListCellType object.
        /// </summary>
        /// <returns>
        /// The horizontal spacing in pixels, for a <see cref="CheckBoxListCellType"/> object. The default value is 20.
        /// </returns>
        public int HorizontalSpacing
        {
            // Spacing lives in Background width and height; a missing Background or missing value
            // reads as 20.
            get { return Style.Background == null || !Style.Background.Width.HasValue ? 20 : Convert.ToInt32(Style.Background.Width.Value); }
            set
            {
                // Background is created only on write, so reading spacing never adds it.
                if (Style.Background == null)
                    Style.Background = new MarginSize();
                Style.Background.Width = (double)value;
            }
        }

        /// <summary>
        /// Gets or sets the vertical spacing in pixels for a CheckBoxListCellType object.
        /// </summary>
        /// <returns>
        /// The vertical spacing in pixels, for a <see cref="CheckBoxListCellType"/> object. The default value is 20.
        /// </returns>
        public int VerticalSpacing
        {
            get { return Style.Background == null || !Style.Background.Height.HasValue ? 20 : Convert.ToInt32(Style.Background.Height.Value); }
            set
            {
                if (Style.Background == null)
                    Style.Background = new MarginSize();
                Style.Background.Height = (double)value;
            }
        }

        /// <summary>
        /// Gets or sets the box size in pixels of a CheckBoxListCellType object.
        /// </summary>
        /// <returns>
        /// The box size in pixels, for a <see cref="CheckBoxListCellType"/> object. The default value is 12.
        /// </returns>
        public int BoxSize
        {
            // Auto mode and an unset value both read as 12, hiding any stored number while auto is
            // on.
            get { return (Style.Value == null || AutoBoxSize) ? 12 : Convert.ToInt32(DoubleOrTextValue.ToDouble(Style.Value)); }
            set
            {
                // Zero or negative sizes are silently ignored, leaving the previous size in place.
                if (value > 0)
                {
                    Style.Value = new DoubleOrTextValue() { DoubleValue = (double)value };
                    // Must follow the assignment above: the new value already has no "auto" text,
                    // so this only clears the text on the fresh value.
                    AutoBoxSize = false;
                }
            }
        }

        /// <summary>
        /// Gets or sets whether to automatically resize the box size in pixels of a CheckBoxListCellType object.
        /// </summary>
        /// <returns>
        /// True to automatically resize the box size in pixels; otherwise, false. The default value is false.
        /// </returns>
        public bool AutoBoxSize
        {
            get
            {
                // Auto mode is recorded by the text "auto" in the same value that holds the
                // numeric box size, so the two are mutually exclusive.
                return Style.Value != null && Style.Value.TextValue == "auto";
            }
            set
            {
                if (value)
                {
                    // Replaces the whole value, dropping any numeric size set before.
                    Style.Value = new DoubleOrTextValue() { TextValue = "auto" };
                }
                else
                {
                    if (Style.Value != null)
                    {
                        // Clearing only the text keeps an earlier numeric size, if one was stored,
                        // instead of resetting to the default.
                        Style.Value.TextValue = null;
                    }
                }
            }
        }

    }
}

namespace GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi
{
    using System;
    using DGdi = System.Drawing.Drawing2D;

    /// <summary>
    /// Encapsulates text layout information (such as alignment, orientation and tab stops)
    /// display manipulations (such as ellipsis insertion and national digit substitution)
    /// and OpenType features. This class cannot be inherited.
    /// </summary>
    /// <remarks>
    /// This class changed the implementation of <see cref="System.Drawing.StringFormat"/>.
    /// </remarks>
    internal sealed class StringFormat : ICloneable
    {
        private StringAlignment _alignment;
        private StringAlignment _lineAlignment;
        private StringFormatFlags _formatFlags;
        private HotkeyPrefix _hotkeyPrefix;
        private StringTrimming _trimming;
        private int _firstTabOffset;
        /// <summary>
        /// Never null: the constructors and SetTabStops keep at least an empty array, so Clone and
        /// GetTabStops can copy it without a check.
        /// </summary>
        private int[] _tabStops = new int[0];
        private TabUnit _tabUnit;

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="StringFormat"/> class.
        /// 初始化 <see cref="StringFormat"/> 类的新实例。
        /// </summary>
        public StringFormat()
            : this(StringAlignment.Near, StringAlignment.Near, StringFormatFlags.Nothing)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="StringFormat"/> class
        /// with the specified <see cref="StringFormatFlags"/>.
        /// 初始化带有指定 <see cref="StringFormatFlags"/> 的 <see cref="StringFormat"/> 类的新实例。
        /// </summary>
        /// <param name="formatFlags"><see cref="StringFormatFlags"/>.</param>
        public StringFormat(StringFormatFlags formatFlags)
            : this(StringAlignment.Near, StringAlignment.Near, formatFlags)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="StringFormat"/> class
        /// with the specified <see cref="StringAlignment"/> and <see cref="StringFormatFlags"/>.
        /// 初始化带有指定 <see cref="StringAlignment"/> 和 <see cref="StringFormatFlags"/>。
        /// </summary>
        /// <param name="alignment">
        /// <see cref="StringAlignment"/>.
        /// </param>
        /// <param name="lineAlignment">
        /// <see cref="StringAlignment"/>.
        /// </param>
        /// <param name="formatFlags">
        /// <see cref="StringFormatFlags"/>.
        /// </param>
        public StringFormat(
            StringAlignment alignment, StringAlignment lineAlignment, StringFormatFlags formatFlags)
        {
            this._alignment = alignment;
            this._lineAlignment = lineAlignment;
            this._formatFlags = formatFlags;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="StringFormat"/> class
        /// from the specified existing <see cref="StringFormat"/>.
        /// 初始化指定的 <see cref="StringFormat"/> 类的新实例。
        /// </summary>
        /// <param name="stringFormat">
        /// The <see cref="StringFormat"/> from which to initialize the new
        /// <see cref="StringFormat"/>.
        /// </param>
        public StringFormat(StringFormat stringFormat)
        {
            this._alignment = stringFormat._alignment;
            this._lineAlignment = stringFormat._lineAlignment;
            this._formatFlags = stringFormat._formatFlags;
            this._hotkeyPrefix = stringFormat._hotkeyPrefix;
            this._trimming = stringFormat._trimming;
            this._firstTabOffset = stringFormat._firstTabOffset;
            this._tabUnit = stringFormat._tabUnit;
            // The tab stops are copied so the two formats do not share one array.
            this._tabStops = (int[])stringFormat._tabStops.Clone();
        }
        #endregion Constructors

        #region Properties

        /// <summary>
        /// Gets or sets horizontal alignment of the string with respect to the
        /// bounding rectangle.
        /// 获取或设置字符串相对于边界矩形的水平对齐方式。
        /// </summary>
        public StringAlignment Alignment
        {
            get
            {
                return this._alignment;
            }

            set
            {
                this._alignment = value;
            }
        }

        /// <summary>
        /// Gets or sets vertical alignment of the string with respect to the
        /// the bounding rectangle.
        /// 获取或设置字符串相对于边界矩形的垂直对齐方式。
        /// </summary>
        public StringAlignment LineAlignment
        {
            get { return this._lineAlignment; }
            set { this._lineAlignment = value; }
        }

        /// <summary>
        /// Gets or sets the <see cref="StringFormatFlags"/> that contains formatting information.
        /// 获取或设置包含格式设置信息的 <see cref="StringFormatFlags"/>。
        /// </summary>
        public StringFormatFlags FormatFlags
        {
            get { return this._formatFlags; }
            set { this._formatFlags = value; }
        }

        /// <summary>
        /// Gets or sets a <see cref="HotkeyPrefix"/> object that represents the hot-key prefix.
        /// 获取或设置一个表示热键前缀的 <see cref="HotkeyPrefix"/> 对象。
        /// </summary>
        public HotkeyPrefix HotkeyPrefix
        {
            get
            {
                return this._hotkeyPrefix;
            }

            set
            {
                this._hotkeyPrefix = value;
            }
        }

        /// <summary>
        /// Gets or sets a <see cref="StringTrimming"/> enumeration that indicates how to trim
        /// characters from a string that does not completely fit into a layout rectangle.
        /// 获取或设置一个 <see cref="StringTrimming"/> 枚举指示如何从不完全适合布局矩形的字符串中去掉字符。
        /// </summary>
        public StringTrimming Trimming
        {
            get { return this._trimming; }
            set { this._trimming = value; }
        }
        #endregion Properties

        #region Methods

        /// <summary>
        /// Gets an array of tab stops for this <see cref="StringFormat"/> object.
        /// </summary>
        /// <param name="firstTabOffset">
        /// The number of spaces between the beginning of a text line and the first tab stop.
        /// </param>
        /// <param name="tabUnit">The <see cref="TabUnit"/>.</param>
        /// <returns>An array of tab-stop values, in number of characters.</returns>
        public int[] GetTabStops(out int firstTabOffset, out TabUnit tabUnit)
        {
            firstTabOffset = this._firstTabOffset;
            tabUnit = this._tabUnit;

            // A copy is returned so callers cannot change the stored stops.
            return (int[])this._tabStops.Clone();
        }

        /// <summary>
        /// Sets tab stops for this <see cref="StringFormat"/> object.
        /// </summary>
        /// <param name="firstTabOffset">
        /// A distance measured in spaces, between the beginning of a text line and the first tab stop.
        /// </param>
        /// <param name="tabStops">
        /// An array of distances, measured in spaces, between tab stops.
        /// </param>
        /// <param name="tabUnit">Value of the <see cref="TabUnit"/>.</param>
        public void SetTabStops(int firstTabOffset, int[] tabStops, TabUnit tabUnit)
        {
            this._firstTabOffset = firstTabOffset;
            this._tabUnit = tabUnit;

            // A null argument is stored as an empty array.
            this._tabStops = tabStops == null ? new int[0] : (int[])tabStops.Clone();
        }

        /// <summary>
        /// Creates an exact copy of this <see cref="StringFormat"/> object.
        /// </summary>
        /// <returns>The <see cref="StringFormat"/> this method creates, cast as an
        /// object.</returns>
        public object Clone()
        {
            return new StringFormat(this);
        }
        #endregion Methods
    }
}

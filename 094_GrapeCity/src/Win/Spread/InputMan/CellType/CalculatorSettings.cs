namespace GrapeCity.Win.Spread.InputMan.CellType
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using GrapeCity.Win.Views;

    /// <summary>
    /// The colours and text effect of one group of calculator keys (numbers, memory, math, reset,
    /// edit), of the output or of the memory indicator. Every change raises PropertyChanged, so the
    /// calculator that shows the style repaints.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class CalculatorButtonStyle : INotifyPropertyChanged
    {
        private Color _backColor = SystemColors.Control;
        private Color _foreColor = SystemColors.WindowText;
        private TextEffect _textEffect;

        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        public CalculatorButtonStyle()
        {
        }

        public CalculatorButtonStyle(Color foreColor, Color backColor, TextEffect textEffect)
        {
            this._foreColor = foreColor;
            this._backColor = backColor;
            this._textEffect = textEffect;
        }

        /// <summary>A new style of the plain keys.</summary>
        public static CalculatorButtonStyle Normal
        {
            get { return new CalculatorButtonStyle(); }
        }

        /// <summary>A new style of the memory keys: blue text.</summary>
        public static CalculatorButtonStyle Memory
        {
            get { return new CalculatorButtonStyle(Color.Blue, SystemColors.Control, TextEffect.Flat); }
        }

        /// <summary>A new style of the operator keys: maroon text.</summary>
        public static CalculatorButtonStyle Math
        {
            get { return new CalculatorButtonStyle(Color.Maroon, SystemColors.Control, TextEffect.Flat); }
        }

        /// <summary>A new style of the output: window colours.</summary>
        public static CalculatorButtonStyle Output
        {
            get { return new CalculatorButtonStyle(SystemColors.WindowText, SystemColors.Window, TextEffect.Flat); }
        }

        [SRDescription("CalculatorButtonStyle.BackColor")]
        public Color BackColor
        {
            get { return this._backColor; }
            set
            {
                if (this._backColor != value)
                {
                    this._backColor = value;
                    this.OnPropertyChanged(nameof(BackColor));
                }
            }
        }

        [SRDescription("CalculatorButtonStyle.ForeColor")]
        public Color ForeColor
        {
            get { return this._foreColor; }
            set
            {
                if (this._foreColor != value)
                {
                    this._foreColor = value;
                    this.OnPropertyChanged(nameof(ForeColor));
                }
            }
        }

        [SRDescription("CalculatorButtonStyle.TextEffect")]
        public TextEffect TextEffect
        {
            get { return this._textEffect; }
            set
            {
                if (!Enum.IsDefined(typeof(TextEffect), value))
                {
                    throw new InvalidEnumArgumentException("value", (int)value, typeof(TextEffect));
                }
                if (this._textEffect != value)
                {
                    this._textEffect = value;
                    this.OnPropertyChanged(nameof(TextEffect));
                }
            }
        }

        protected virtual void OnPropertyChanged(string propertyName)
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        internal CalculatorButtonStyle Clone()
        {
            return new CalculatorButtonStyle(this._foreColor, this._backColor, this._textEffect);
        }

        public override bool Equals(object obj)
        {
            CalculatorButtonStyle other = obj as CalculatorButtonStyle;
            return other != null
                && other._backColor.Equals(this._backColor)
                && other._foreColor.Equals(this._foreColor)
                && other._textEffect == this._textEffect;
        }

        public override int GetHashCode()
        {
            return this._backColor.ToArgb() ^ this._foreColor.ToArgb() | ((int)this._textEffect << 28);
        }
    }

    /// <summary>
    /// The captions of calculator keys that differ from their names, keyed by the key name
    /// (CalculatorKeyNames: "MC", "7", "SQRT" ...); a key without an entry shows its name.
    /// </summary>
    [Serializable]
    [MergableProperty(false)]
    public class ButtonTextCollection : BaseKeyCollection, ICloneable
    {
        public ButtonTextCollection()
        {
        }

        public ButtonTextCollection(string[] keys, string[] values)
        {
            this.AddRange(keys, values);
        }

        public new string this[string key]
        {
            get { return (string)base[key]; }
            set
            {
                CheckKey(key);
                base[key] = value;
            }
        }

        public new string this[int index]
        {
            get { return (string)base[index]; }
        }

        public int Add(string key, string value)
        {
            CheckKey(key);
            base.Add(key, value);
            return this.Count - 1;
        }

        public void AddRange(string[] keys, string[] values)
        {
            if (keys == null)
            {
                throw new ArgumentNullException(nameof(keys));
            }
            if (values == null)
            {
                throw new ArgumentNullException(nameof(values));
            }
            if (keys.Length != values.Length)
            {
                throw new ArgumentException(SR.GetString("ButtonTextCollection.AddRange"));
            }
            for (int i = 0; i < keys.Length; i++)
            {
                this.Add(keys[i], values[i]);
            }
        }

        /// <summary>The caption of the key: its text here, or the key name.</summary>
        internal string GetText(string keyName)
        {
            string text = this.ContainsKey(keyName) ? this[keyName] : null;
            return text ?? keyName;
        }

        public object Clone()
        {
            ButtonTextCollection clone = new ButtonTextCollection();
            for (int i = 0; i < this.Count; i++)
            {
                clone.Add(this.Keys[i], this[i]);
            }
            return clone;
        }

        /// <summary>Only calculator key names are keys.</summary>
        private static void CheckKey(string key)
        {
            if (string.IsNullOrEmpty(key))
            {
                throw new ArgumentNullException(nameof(key));
            }
            if (CalculatorBase.ButtonNames.Names.IndexOf(key) == -1)
            {
                throw new ArgumentException(SR.GetString("ButtonTextCollection.IsKeyValid"));
            }
        }
    }

    /// <summary>
    /// Extra keyboard keys of a calculator: the key code (as decimal text) to the name of the
    /// calculator key it presses. They are looked up before the built-in keys.
    /// </summary>
    [Serializable]
    [MergableProperty(false)]
    public class CalculatorButtonMappingCollection : BaseKeyCollection, ICloneable
    {
        public CalculatorButtonMappingCollection()
        {
        }

        public new string this[int index]
        {
            get { return (string)base[index]; }
        }

        public new string this[string key]
        {
            get { return (string)base[key]; }
        }

        /// <summary>Maps the key to the calculator key name.</summary>
        public void Add(Keys key, string buttonName)
        {
            this.Add(((int)key).ToString(System.Globalization.CultureInfo.CurrentCulture), buttonName);
        }

        public int Add(string key, string buttonName)
        {
            if (string.IsNullOrEmpty(key))
            {
                throw new ArgumentNullException(nameof(key));
            }
            if (CalculatorBase.ButtonNames.Names.IndexOf(buttonName) == -1)
            {
                throw new ArgumentException(SR.GetString("ButtonTextCollection.IsKeyValid"), nameof(buttonName));
            }
            base.Add(key, buttonName);
            return this.Count - 1;
        }

        public object Clone()
        {
            CalculatorButtonMappingCollection clone = new CalculatorButtonMappingCollection();
            for (int i = 0; i < this.Count; i++)
            {
                clone.Add(this.Keys[i], this[i]);
            }
            return clone;
        }
    }

    /// <summary>
    /// The settings of a number editor's drop-down calculator: its font, cursor, whether it shows
    /// its own output, its flat style and the key styles. They are applied to the calculator each
    /// time it is built for the drop-down.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class DropDownCalculator
    {
        private readonly NumberView _owner;
        private Font _font;
        private Cursor _cursor;
        private bool _showOutput = true;
        private FlatStyle _flatStyle = FlatStyle.System;
        private CalculatorButtonStyle _numericButtons = CalculatorButtonStyle.Normal;
        private CalculatorButtonStyle _memoryButtons = CalculatorButtonStyle.Memory;
        private CalculatorButtonStyle _mathButtons = CalculatorButtonStyle.Math;
        private CalculatorButtonStyle _resetButtons = CalculatorButtonStyle.Normal;
        private CalculatorButtonStyle _editButtons = CalculatorButtonStyle.Normal;
        private CalculatorButtonStyle _output = CalculatorButtonStyle.Output;
        private CalculatorButtonStyle _memoryStatus = CalculatorButtonStyle.Normal;
        private BorderedDropDownCalculatorView _view;

        internal DropDownCalculator(NumberView owner)
        {
            this._owner = owner;
        }

        /// <summary>The calculator's font; by default the number editor's.</summary>
        [SRDescription("DropDownCalculator.Font")]
        public Font Font
        {
            get { return this._font ?? (this._owner != null ? this._owner.Font : Control.DefaultFont); }
            set { this._font = value; }
        }

        internal bool ShouldSerializeFont()
        {
            return this._font != null;
        }

        internal void ResetFont()
        {
            this._font = null;
        }

        [SRDescription("DropDownCalculator.Cursor")]
        public Cursor Cursor
        {
            get { return this._cursor ?? Cursors.Default; }
            set { this._cursor = value; }
        }

        /// <summary>Whether the calculator shows the running value above its keys; otherwise the editor shows it.</summary>
        [DefaultValue(true)]
        [SRDescription("DropDownCalculator.ShowOutput")]
        public bool ShowOutput
        {
            get { return this._showOutput; }
            set { this._showOutput = value; }
        }

        [DefaultValue(FlatStyle.System)]
        [SRDescription("DropDownCalculator.FlatStyle")]
        public FlatStyle FlatStyle
        {
            get { return this._flatStyle; }
            set
            {
                if (!Enum.IsDefined(typeof(FlatStyle), value))
                {
                    throw new InvalidEnumArgumentException("value", (int)value, typeof(FlatStyle));
                }
                this._flatStyle = value;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public CalculatorButtonStyle NumericButtons
        {
            get { return this._numericButtons; }
            set { this._numericButtons = value ?? CalculatorButtonStyle.Normal; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public CalculatorButtonStyle MemoryButtons
        {
            get { return this._memoryButtons; }
            set { this._memoryButtons = value ?? CalculatorButtonStyle.Memory; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public CalculatorButtonStyle MathButtons
        {
            get { return this._mathButtons; }
            set { this._mathButtons = value ?? CalculatorButtonStyle.Math; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public CalculatorButtonStyle ResetButtons
        {
            get { return this._resetButtons; }
            set { this._resetButtons = value ?? CalculatorButtonStyle.Normal; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public CalculatorButtonStyle EditButtons
        {
            get { return this._editButtons; }
            set { this._editButtons = value ?? CalculatorButtonStyle.Normal; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public CalculatorButtonStyle Output
        {
            get { return this._output; }
            set { this._output = value ?? CalculatorButtonStyle.Output; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public CalculatorButtonStyle MemoryStatus
        {
            get { return this._memoryStatus; }
            set { this._memoryStatus = value ?? CalculatorButtonStyle.Normal; }
        }

        /// <summary>Builds the calculator for the drop-down with these settings and keeps it.</summary>
        internal BorderedDropDownCalculatorView CreateDropDownCalculatorView()
        {
            this._view = new BorderedDropDownCalculatorView();
            this.Apply(this._view);
            return this._view;
        }

        /// <summary>The calculator last built for the drop-down (built now if there is none).</summary>
        internal BorderedDropDownCalculatorView GetBorderedDropDownCalculatorView()
        {
            return this._view ?? this.CreateDropDownCalculatorView();
        }

        /// <summary>Gives a calculator built only for measuring the same settings.</summary>
        internal void SyncDataForCalculatingPreferredSize(BorderedDropDownCalculatorView view)
        {
            this.Apply(view);
        }

        private void Apply(BorderedDropDownCalculatorView view)
        {
            view.FlatStyle = this._flatStyle;
            DropDownCalculatorView calculator = view.DropDownCalculatorView;
            calculator.Font = this.Font;
            calculator.ShowOutput = this._showOutput;
            calculator.SetButtonStyle(KeyGroups.NumKeys, this._numericButtons);
            calculator.SetButtonStyle(KeyGroups.MemoryKeys, this._memoryButtons);
            calculator.SetButtonStyle(KeyGroups.MathKeys, this._mathButtons);
            calculator.SetButtonStyle(KeyGroups.ResetKeys, this._resetButtons);
            calculator.SetButtonStyle(KeyGroups.EditKeys, this._editButtons);
            calculator.SetButtonStyle(KeyGroups.Output, this._output);
            calculator.SetButtonStyle(KeyGroups.Indicator, this._memoryStatus);
        }

        internal bool ShouldSerializeSelf()
        {
            return this.ShouldSerializeFont()
                || this._cursor != null
                || !this._showOutput
                || this._flatStyle != FlatStyle.System
                || !this._numericButtons.Equals(CalculatorButtonStyle.Normal)
                || !this._memoryButtons.Equals(CalculatorButtonStyle.Memory)
                || !this._mathButtons.Equals(CalculatorButtonStyle.Math)
                || !this._resetButtons.Equals(CalculatorButtonStyle.Normal)
                || !this._editButtons.Equals(CalculatorButtonStyle.Normal)
                || !this._output.Equals(CalculatorButtonStyle.Output)
                || !this._memoryStatus.Equals(CalculatorButtonStyle.Normal);
        }

        internal void ResetSelf()
        {
            this._font = null;
            this._cursor = null;
            this._showOutput = true;
            this._flatStyle = FlatStyle.System;
            this._numericButtons = CalculatorButtonStyle.Normal;
            this._memoryButtons = CalculatorButtonStyle.Memory;
            this._mathButtons = CalculatorButtonStyle.Math;
            this._resetButtons = CalculatorButtonStyle.Normal;
            this._editButtons = CalculatorButtonStyle.Normal;
            this._output = CalculatorButtonStyle.Output;
            this._memoryStatus = CalculatorButtonStyle.Normal;
        }
    }

    /// <summary>
    /// The settings of a number editor's pop-up calculator: the tape that opens when an operator
    /// key is typed in the editor. Value is the running result it starts from.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class PopUpCalculator
    {
        private const int DefaultWidth = 150;

        private readonly NumberView _owner;
        private bool _allowPopUp;
        private Font _font;
        private Cursor _cursor;
        private int _width = DefaultWidth;
        private LeftRightAlignment _align = LeftRightAlignment.Right;
        private decimal _value;
        private ArithmeticView _view;

        internal PopUpCalculator(NumberView owner)
        {
            this._owner = owner;
        }

        /// <summary>Whether typing an operator in the editor opens the pop-up calculator.</summary>
        [DefaultValue(false)]
        [SRDescription("PopUpCalculator.AllowPopUp")]
        public bool AllowPopUp
        {
            get { return this._allowPopUp; }
            set { this._allowPopUp = value; }
        }

        [SRDescription("PopUpCalculator.Font")]
        public Font Font
        {
            get { return this._font ?? (this._owner != null ? this._owner.Font : Control.DefaultFont); }
            set { this._font = value; }
        }

        internal bool ShouldSerializeFont()
        {
            return this._font != null;
        }

        internal void ResetFont()
        {
            this._font = null;
        }

        [SRDescription("PopUpCalculator.Cursor")]
        public Cursor Cursor
        {
            get { return this._cursor ?? Cursors.Default; }
            set { this._cursor = value; }
        }

        [DefaultValue(DefaultWidth)]
        [SRDescription("PopUpCalculator.Width")]
        public int Width
        {
            get { return this._width; }
            set
            {
                if (value < 0)
                {
                    throw new ArgumentOutOfRangeException("Width", SR.GetString("ArgumentOutOfRangeException.InvalidLowBoundArgument", "Width", value.ToString(), 0));
                }
                this._width = value;
            }
        }

        /// <summary>Which edge of the editor the pop-up is aligned with.</summary>
        [DefaultValue(LeftRightAlignment.Right)]
        [SRDescription("PopUpCalculator.Align")]
        public LeftRightAlignment Align
        {
            get { return this._align; }
            set
            {
                if (!Enum.IsDefined(typeof(LeftRightAlignment), value))
                {
                    throw new InvalidEnumArgumentException("value", (int)value, typeof(LeftRightAlignment));
                }
                this._align = value;
            }
        }

        /// <summary>The running result the next pop-up starts from.</summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public decimal Value
        {
            get { return this._value; }
            set { this._value = value; }
        }

        internal void ResetValue()
        {
            this._value = 0m;
        }

        internal ArithmeticView CreateArithmeticView()
        {
            this._view = new ArithmeticView();
            return this._view;
        }

        /// <summary>The tape last built, or null.</summary>
        internal ArithmeticView GetArithmeticView()
        {
            return this._view;
        }

        internal bool ShouldSerializeSelf()
        {
            return this._allowPopUp || this.ShouldSerializeFont() || this._cursor != null
                || this._width != DefaultWidth || this._align != LeftRightAlignment.Right;
        }

        internal void ResetSelf()
        {
            this._allowPopUp = false;
            this._font = null;
            this._cursor = null;
            this._width = DefaultWidth;
            this._align = LeftRightAlignment.Right;
        }
    }
}

/*
 * Holds a pattern fill's type and its foreground and background colors as entries in a formatting
 * store under this bag's root key. Each color object is created on first access and then cached.
 * Either getter can return a shared default color instead of its own color, as long as that own
 * color is a plain RGB value with no theme color. ApplyDefaults fills in a black-on-white Percent5
 * pattern when no usable foreground exists. Equality and hashing use whatever colors the getters
 * return.
 */
using System.Drawing;
using GrapeCity.Documents.Core;

namespace GrapeCity.Documents.Word
{
	/// <summary>
    /// Specifies the pattern fill.
    /// </summary>
	public class PatternFill : FormattingBag
    {
        /// <summary>
        /// Passed to each SolidColor that the color getters create; it is not stored as a
        /// formatting entry.
        /// </summary>
        private bool _allowTransparency;
        private SolidColor _foreColor;
        private SolidColor _backColor;
        private SolidColor _defaultColor;

        internal PatternFill(IFormattingSource2 doc, string rootKey, bool allowTransparency, SolidColor defaultColor) 
            : base(doc, rootKey)
        {
            _allowTransparency = allowTransparency;
            _defaultColor = defaultColor;
        }

        internal PatternFill(IFormattingSource2 doc, string rootKey, SolidColor defaultColor, PatternFill fmt) 
            : base(doc, rootKey)
        {
            // The source's formatting entries are copied into the target store first, so the
            // cloned colors below are built over entries already present there. The default color
            // comes from the argument, not from the source.
            fmt.CopyFormattingsTo(doc);
            _allowTransparency = fmt._allowTransparency;
            _defaultColor = defaultColor;
            if (fmt._foreColor != null)
            {
                _foreColor = new SolidColor(doc, ConcateKeys(RootKey, nameof(ForeColor)), fmt._foreColor);
            }
            if (fmt._backColor != null)
            {
                _backColor = new SolidColor(doc, ConcateKeys(RootKey, nameof(BackColor)), fmt._backColor);
            }
        }

        /// <summary>
        /// Gets or sets the pattern fill type.
        /// </summary>
        public PatternFillType Type
        {
            get => GetPropertyFormatting<PatternFillType>(PatternFillType.Percent5, nameof(Type));
            set
            {
                SetPropertyFormatting(value, nameof(Type));
            }
        }

        /// <summary>
        /// Gets the foreground color.
        /// </summary>
        public SolidColor ForeColor
        {
            get
            {
                // Created once and cached, so every later read and write goes to the same object
                // under the key RootKey plus ForeColor.
                if (_foreColor == null)
                {
                    _foreColor = new SolidColor(Store, ConcateKeys(RootKey, nameof(ForeColor)), 
                        _allowTransparency);
                }
                // The default color is used only when it exists, its RGB is not empty, and the own
                // color is an RGB color with no theme color. An own color with a theme color is
                // returned as is.
                if (_defaultColor != null && _defaultColor.RGB != Color.Empty &&
                    _foreColor.ColorType == ColorSource.RGB && _foreColor.ThemeColor == ThemeColorId.None)
                {
                    return _defaultColor;
                }
                return _foreColor;
            }
        }

        /// <summary>
        /// Gets the background color.
        /// </summary>
        public SolidColor BackColor
        {
            get
            {
                if (_backColor == null)
                {
                    _backColor = new SolidColor(Store, ConcateKeys(RootKey, nameof(BackColor)), 
                        _allowTransparency);
                }
                if (_defaultColor != null && _defaultColor.RGB != Color.Empty &&        
                    _backColor.ColorType == ColorSource.RGB && _backColor.ThemeColor == ThemeColorId.None)
                {
                    return _defaultColor;
                }
                return _backColor;
            }
        }

        internal void ApplyDefaults()
        {
            // Nothing changes when the foreground cannot be empty and resolves to a value other
            // than -1. Otherwise the type and both colors are overwritten.
            if (!ForeColor.SupportEmpty && ForeColor.ResolveRgb() != -1)
            {
                return;
            }
            Type = PatternFillType.Percent5;
            ForeColor.RGB = Color.Black;
            BackColor.RGB = Color.White;
        }

        internal void SetColorFlags(bool v)
        {
            BackColor.UseCache = v;
            ForeColor.UseCache = v;
        }

        internal bool HasDirectForeColor => HasDirectFormatting(RootKey, nameof(ForeColor));

        internal bool HasDirectBackColor => HasDirectFormatting(RootKey, nameof(BackColor));

        internal bool HasDirectType => HasDirectFormatting(RootKey, nameof(Type));

        public override bool Equals(object fmt)
        {
            var o = fmt as PatternFill;
            if (o == null)
            {
                return false;
            }
            if (Type != o.Type)
            {
                return false;
            }
            if (!ForeColor.Equals(o.ForeColor))
            {
                return false;
            }
            if (!BackColor.Equals(o.BackColor))
            {
                return false;
            }
            return true;
        }

        public override int GetHashCode()
        {
            return HashHelper.Combine(Type, ForeColor, BackColor);
        }
    }
}

/*
 * Collects text layout and rendering options in a mutable value type whose properties read and
 * write backing fields. The options cover wrapping, multiline, ellipsis, hotkey prefix, padding,
 * line limit, trailing-space measurement, an effect and a text art setting. Because it is a
 * struct, every assignment copies it, so setting a property on a copy leaves the original
 * unchanged.
 */
namespace GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders
{
    using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Art;
    using System.Drawing.Text;

    internal struct TextFormat
    {
        private bool _wordWrap;
        private bool _multiline;
        private TextEffect _effect;
        private bool _autoEllipsis;
        /// <summary>
        /// Stored inverted so that a zero-initialised value, such as new TextFormat() or Default,
        /// reports CompatibleRendering as true while every other bool reads false.
        /// </summary>
        private bool _notCompatibleRendering;
        private HotkeyPrefix _hotkeyPrefix;
        private TextArt _textArt;
        private bool _textPadding;
        private bool _lineLimit;
        private bool _measureTrailingSpace;
        /// <summary>
        /// Returns a fresh zero-initialised value on each access: HotkeyPrefix is
        /// HotkeyPrefix.None, the bools are false apart from CompatibleRendering, and Effect and
        /// TextArt hold their type defaults.
        /// </summary>
        public static GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.TextFormat Default =>
            new GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.TextFormat();

        public bool Multiline
        {
            get
            {
                return this._multiline;
            }
            set
            {
                this._multiline = value;
            }
        }

        public bool WordWrap
        {
            get
            {
                return this._wordWrap;
            }
            set
            {
                this._wordWrap = value;
            }
        }

        /// <summary>
        /// Takes System.Drawing.Text.HotkeyPrefix values (None, Show or Hide); the value is only
        /// stored, with no validation.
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

        public bool AutoEllipsis
        {
            get
            {
                return this._autoEllipsis;
            }
            set
            {
                this._autoEllipsis = value;
            }
        }

        public TextEffect Effect
        {
            get
            {
                return this._effect;
            }
            set
            {
                this._effect = value;
            }
        }

        public bool CompatibleRendering
        {
            get
            {
                return !this._notCompatibleRendering;
            }
            set
            {
                this._notCompatibleRendering = !value;
            }
        }

        public TextArt TextArt
        {
            get
            {
                return this._textArt;
            }
            set
            {
                this._textArt = value;
            }
        }

        public bool TextPadding
        {
            get
            {
                return this._textPadding;
            }
            set
            {
                this._textPadding = value;
            }
        }

        public bool LineLimit
        {
            get
            {
                return this._lineLimit;
            }
            set
            {
                this._lineLimit = value;
            }
        }

        public bool MeasureTrailingSpace
        {
            get
            {
                return this._measureTrailingSpace;
            }
            set
            {
                this._measureTrailingSpace = value;
            }
        }
        
    }
}

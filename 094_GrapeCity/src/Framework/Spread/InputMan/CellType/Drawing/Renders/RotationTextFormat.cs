/*
 * Holds text layout settings: alignment, angle, text and line adjustment, effect, indent,
 * wrapping, vertical layout, hotkey prefix handling and trailing-space measurement. Every property
 * only stores and returns its backing field. No value is validated, clamped or normalised, and no
 * setting depends on another.
 */
namespace GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders
{
    using System;
    using System.Drawing;
    using System.Drawing.Text;
    using System.Runtime.CompilerServices;

    /// <summary>
    /// The binary serializer writes the private fields, so renaming or removing one changes the
    /// serialized shape.
    /// </summary>
    [Serializable]
    internal class RotationTextFormat
    {
        /// <summary>
        /// The initialisers are always overwritten, because every constructor assigns all eleven
        /// properties; the effective defaults live in the parameterless constructor.
        /// </summary>
        private ContentAlignment _textAlign = ContentAlignment.MiddleCenter;
        /// <summary>
        /// Kept as given: 450 stays 450 and a negative angle stays negative.
        /// </summary>
        private float _textAngle;
        private TextAdjustment _textAdjustment;
        private LineAdjustment _lineAdjustment;
        private TextEffect _effect;
        /// <summary>
        /// Not checked, so a negative indent is stored as is.
        /// </summary>
        private int _indent;
        private bool _multiline;
        private bool _wordwrap = true;
        private bool _verticalLayout;
        /// <summary>
        /// System.Drawing.Text.HotkeyPrefix; the default None means no ampersand hotkey processing.
        /// </summary>
        private HotkeyPrefix _hotkeyPrefix;
        private MeasureTrailingSpace _measureTrailingSpace;

        /// <summary>
        /// Assigns through the property setters. Because each setter writes one field, the order of
        /// the assignments has no effect.
        /// </summary>
        public RotationTextFormat(ContentAlignment textAlign, float textAngle, TextAdjustment textAdjustment, LineAdjustment lineAdjustment, TextEffect textEffect, int textIndent, bool multiline, bool wordWrap, bool textVerticalLayout, HotkeyPrefix hotkeyPrefix, MeasureTrailingSpace measureTrailingSpace)
        {
            this.TextAlign = textAlign;
            this.TextAngle = textAngle;
            this.TextAdjustment = textAdjustment;
            this.LineAdjustment = lineAdjustment;
            this.TextEffect = textEffect;
            this.TextIndent = textIndent;
            this.Multiline = multiline;
            this.WordWrap = wordWrap;
            this.TextVerticalLayout = textVerticalLayout;
            this.HotkeyPrefix = hotkeyPrefix;
            this.MeasureTrailingSpace = measureTrailingSpace;
        }

        /// <summary>
        /// Defaults: MiddleCenter, angle 0, Near, LineAdjustment.None, Flat, indent 0, single line,
        /// word wrap on, horizontal layout, no hotkey prefix, MeasureTrailingSpace.None.
        /// </summary>
        public RotationTextFormat() : this(ContentAlignment.MiddleCenter, 0f, TextAdjustment.Near, LineAdjustment.None, TextEffect.Flat, 0, false, true, false, HotkeyPrefix.None, MeasureTrailingSpace.None)
        {
        }

        public ContentAlignment TextAlign
        {
            get
            {
                return this._textAlign;
            }
            set
            {
                this._textAlign = value;
            }
        }

        public float TextAngle
        {
            get
            {
                return this._textAngle;
            }
            set
            {
                this._textAngle = value;
            }
        }

        public TextAdjustment TextAdjustment
        {
            get
            {
                return this._textAdjustment;
            }
            set
            {
                this._textAdjustment = value;
            }
        }

        public LineAdjustment LineAdjustment
        {
            get
            {
                return this._lineAdjustment;
            }
            set
            {
                this._lineAdjustment = value;
            }
        }

        public TextEffect TextEffect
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

        public int TextIndent
        {
            get
            {
                return this._indent;
            }
            set
            {
                this._indent = value;
            }
        }

        /// <summary>
        /// Stored independently of WordWrap; nothing here makes one setting imply the other.
        /// </summary>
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
                return this._wordwrap;
            }
            set
            {
                this._wordwrap = value;
            }
        }

        public bool TextVerticalLayout
        {
            get
            {
                return this._verticalLayout;
            }
            set
            {
                this._verticalLayout = value;
            }
        }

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

        public MeasureTrailingSpace MeasureTrailingSpace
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

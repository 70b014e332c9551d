/*
 * Holds the settings of a text watermark (text, font, size, color, angle and a DrawOver flag) and
 * raises change notifications through SetProperty. The setters validate their input, CreateDefault
 * gives a preset, and Clone copies the fields directly.
 */
using System;
using System.Drawing;
using System.Linq.Expressions;

namespace GrapeCity.Viewer.Common.Model.PageSetup
{
    public class WatermarkSettingsModel : ActiveModel
    {
        private string _text = string.Empty;
        /// <summary>
        /// Starts empty, a value the FontFamily setter itself would reject.
        /// </summary>
        private string _fontFamily = "";
        private float _fontSizePt;
        private Color _textColor = Color.Black;
        private float _angle;
        private bool _drawOver;

        public static WatermarkSettingsModel CreateDefault()
        {
            // Text may be empty here, because its setter rejects only null.
            return new WatermarkSettingsModel { Text = "", FontFamily = "Arial", FontSize = 72, TextColor = Color.Gray, Angle = 45 };
        }

        public string Text
        {
            get { return _text; }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }
                SetProperty(() => Text, ref _text, value);
            }
        }

        public string FontFamily
        {
            get { return _fontFamily; }
            set
            {
                if (String.IsNullOrEmpty(value))
                {
                    throw new ArgumentNullException("value");
                }
                SetProperty(() => FontFamily, ref _fontFamily, value);
            }
        }

        public float FontSize
        {
            get { return _fontSizePt; }
            set
            {
                // Accepts sizes above 0 up to and including 500 points, and throws for 0 and for
                // negative values.
                if (value <= 0 || value > 500)
                {
                    throw new ArgumentOutOfRangeException("value", value, "Expected positive value below or equal to 500");
                }
                SetProperty(() => FontSize, ref _fontSizePt, value);
            }
        }

        public Color TextColor
        {
            get { return _textColor; }
            set { SetProperty(() => TextColor, ref _textColor, value); }
        }

        public float Angle
        {
            get { return _angle; }
            set
            {
                // Normalizes to a single turn: 400 gives 40, and -30 gives 360 - 30 = 330.
                // Positive inputs land in [0, 360) and negative ones in (0, 360].
                var normalized = Math.Abs(value) % 360f;
                if (value < 0)
                    normalized = 360 - normalized;

                SetProperty(() => Angle, ref _angle, normalized);
            }
        }

        public bool DrawOver
        {
            get { return _drawOver; }
            set { SetProperty(() => DrawOver, ref _drawOver, value); }
        }

        public WatermarkSettingsModel Clone()
        {
            // Fields are set directly, so the copy skips setter validation and change
            // notifications. It can therefore copy values such as an empty font family that the
            // setters would refuse.
            return new WatermarkSettingsModel
            {
                _textColor = _textColor,
                _text = _text,
                _fontSizePt = _fontSizePt,
                _fontFamily = _fontFamily,
                _angle = _angle,
                _drawOver = _drawOver,
            };
        }
    }
}

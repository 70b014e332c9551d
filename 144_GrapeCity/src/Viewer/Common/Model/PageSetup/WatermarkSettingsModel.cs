/*
 * Holds watermark text settings as observable properties. Each setter validates its value and then
 * passes it to SetProperty together with an expression naming the property. CreateDefault builds a
 * ready-to-use instance through those setters, while Clone copies the backing fields directly and
 * so skips both validation and SetProperty.
 */
using System;

namespace GrapeCity.Viewer.Common.Model.PageSetup
{
    public class WatermarkSettingsModel : ActiveModel
    {
        string _text = String.Empty;
        string _fontFamily = "";
        float _fontSizePt;
        Color _textColor = Color.Black;
        float _angle;
        bool _drawOver;

        /// <summary>
        /// Create watermark settings
        /// </summary>
        public static WatermarkSettingsModel CreateDefault()
        {
            // DrawOver is not assigned here and stays false.
            return new WatermarkSettingsModel
            {
                Text = "",
                FontFamily = "Arial",
                FontSize = 72,
                TextColor = Color.Gray,
                Angle = 45
            };
        }

        public string Text
        {
            get { return _text; }
            set
            {
                if (value == null)
                    throw new ArgumentNullException("value");
                SetProperty(() => Text, ref _text, value);
            }
        }

        public string FontFamily
        {
            get { return _fontFamily; }
            set
            {
                // An empty string is rejected as well as null, and both throw
                // ArgumentNullException.
                if (String.IsNullOrEmpty(value))
                    throw new ArgumentNullException("value");
                SetProperty(() => FontFamily, ref _fontFamily, value);
            }
        }

        public float FontSize
        {
            get { return _fontSizePt; }
            set
            {
                // Accepts values greater than 0 and up to 500 inclusive; a value of 0 or below
                // throws.
                if (value <= 0 || value > 500)
                    throw new ArgumentOutOfRangeException("value", value, "Expected positive value below or equal to 500");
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
                // Both ends of the range are accepted, so 0 and 360 pass while -1 or 360.5 throw.
                if (value < 0 || value > 360)
                    throw new ArgumentOutOfRangeException("value", value, "Expected non-negative value below 360");
                SetProperty(() => Angle, ref _angle, value);
            }
        }

        public bool DrawOver
        {
            get { return _drawOver; }
            set { SetProperty(() => DrawOver, ref _drawOver, value); }
        }

        public WatermarkSettingsModel Clone()
        {
            // Assigns fields rather than properties, so the copy raises nothing through
            // SetProperty and takes whatever values the source holds.
            return new WatermarkSettingsModel
            {
                _textColor = _textColor,
                _text = _text,
                _fontSizePt = _fontSizePt,
                _fontFamily = _fontFamily,
                _angle = _angle,
                _drawOver = _drawOver
            };
        }
    }
}

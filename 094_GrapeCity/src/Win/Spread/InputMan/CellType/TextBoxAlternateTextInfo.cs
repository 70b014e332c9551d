/*
 * Holds the alternate texts and colors a text box cell shows for a null value: one set for editing
 * (Null) and one for display (DisplayNull). Both AlternateTextInfo objects are created in the
 * constructor, and the read-only properties expose them so callers edit them in place. When an
 * editing control is initialized, only Null is copied, while painting applies both.
 */
using GrapeCity.Framework.Spread.InputMan.CellType.Views;
using System;
using System.ComponentModel;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
    [
    Serializable(),
    TypeConverter(typeof(CellTypeExpandableObjectConverter))
    ]
    public class TextBoxAlternateTextInfo
    {
        private AlternateTextInfo _displayNull;
        private AlternateTextInfo _null;

        internal TextBoxAlternateTextInfo()
        {
            _displayNull = new AlternateTextInfo();
            _null = new AlternateTextInfo();
        }

        [
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
        SRDescription("TextBoxAlternateText.DisplayNull")
        ]
        public AlternateTextInfo DisplayNull
        {
            get
            {
                return _displayNull;
            }
        }

        [
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
        SRDescription("TextBoxAlternateText.Null")
        ]
        public AlternateTextInfo Null
        {
            get
            {
                return _null;
            }
        }

        /// <summary>
        /// True when the text or the fore color of Null has been set; DisplayNull follows the same
        /// rule below.
        /// </summary>
        internal bool ShouldSerializeNull()
        {
            return (Null.ShouldSerializeText() || Null.ShouldSerializeForeColor());
        }

        internal bool ShouldSerializeDisplayNull()
        {
            return (DisplayNull.ShouldSerializeText() || DisplayNull.ShouldSerializeForeColor());
        }

        /// <summary>
        /// The control's DisplayNull is cleared rather than copied, so while editing only the Null
        /// settings from this object take effect. The argument must be a TextBoxAlternateText.
        /// </summary>
        internal virtual void InitializeEditingControl(object textBoxAlternateTextValue)
        {
            TextBoxAlternateText textBoxAlternateText = (textBoxAlternateTextValue as TextBoxAlternateText);

            textBoxAlternateText.DisplayNull.ResetText();
            textBoxAlternateText.DisplayNull.ResetForeColor();
            Null.InitializeEditingControl(textBoxAlternateText.Null);
        }

        internal virtual void InitializePaintHelper(object textBoxAlternateTextValue, bool isGrayScale)
        {
            TextBoxAlternateText textBoxAlternateText = (textBoxAlternateTextValue as TextBoxAlternateText);

            DisplayNull.InitializePaintHelper(textBoxAlternateText.DisplayNull, isGrayScale);
            Null.InitializePaintHelper(textBoxAlternateText.Null, isGrayScale);
        }

        /// <summary>
        /// Deep copy: each part is replaced with its own Clone, so editing the copy does not change
        /// this instance.
        /// </summary>
        internal object Clone()
        {
            TextBoxAlternateTextInfo ret = new TextBoxAlternateTextInfo();
            if (_null != null)
            {
                ret._null = _null.Clone();
            }
            if (_displayNull != null)
            {
                ret._displayNull = _displayNull.Clone();
            }
            return ret;
        }
    }
}

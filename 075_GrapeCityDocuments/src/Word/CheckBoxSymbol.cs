/*
 * Gives the font and character a check box shows, where a null field means not set and the getters
 * fall back to localized defaults. Both setters store the value, then call FindAncestor on the
 * owning content control. Equality and hashing use the effective values, so an explicit value
 * equal to the default compares equal to an unset one.
 */
using System;
using GrapeCity.Documents.Core;

namespace GrapeCity.Documents.Word
{
    public class CheckBoxSymbol
    {
        bool isChecked;
        String fontName = null, character = null;
        ContentControl _contentControl;

        internal CheckBoxSymbol(bool isChecked, ContentControl contentControl)
        {
            this.isChecked = isChecked;
            this._contentControl = contentControl;
        }
        /// <summary>
        /// Copies just the two explicit overrides; isChecked keeps its default of false and no
        /// content control is attached.
        /// </summary>
        internal CheckBoxSymbol(CheckBoxSymbol symb)
        {
            fontName = symb.fontName;
            character = symb.character;
        }
        public String FontName
        {
            get { return fontName ?? LocalizedMessages.Message152; }

            set
            {
                fontName = value;
                _contentControl.FindAncestor();
            }
        }

        public char Character
        {
            get
            {
                // With no explicit character, the checked flag picks one of two localized
                // hexadecimal strings, parsed with invariant culture and cast to char.
                if (character == null)
                {
                    return isChecked ? (char)Int32.Parse(LocalizedMessages.Message150, System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture) : (char)Int32.Parse(LocalizedMessages.Message151, System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture);
                }
                return character.ToCharArray()[0];
            }
            set
            {
                character = value.ToString(System.Globalization.CultureInfo.InvariantCulture);
                _contentControl.FindAncestor();
            }
        }
        public override Boolean Equals(Object obj)
        {
            CheckBoxSymbol cbSymbol = obj as CheckBoxSymbol;
            if (cbSymbol == null)
                return false;
            if (this.FontName != cbSymbol.FontName)
                return false;
            if (this.Character != cbSymbol.Character)
                return false;
            return true;
        }
        public override int GetHashCode()
        {
            return FontName.GetHashCode() + Character.GetHashCode();
        }

        /// <summary>
        /// Report whether a value was set explicitly rather than coming from the getters' defaults.
        /// </summary>
        internal Boolean HasFontName { get { return fontName != null; } }
        internal Boolean HasCharacter { get { return character != null; } }
    }
}

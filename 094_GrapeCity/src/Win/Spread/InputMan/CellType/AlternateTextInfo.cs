using System;
using System.ComponentModel;
using System.Drawing;
using GrapeCity.Win.Views;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
    /// <summary>
    /// A text an editor shows in place of its value under a condition (null, zero, an empty era),
    /// and its colour. Wraps the editor's own alternate text, which decides when it applies.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class AlternateText
    {
        private readonly AbstractAlternateText _alternateTextImp;

        internal AlternateText(AbstractAlternateText alternateTextImp)
        {
            _alternateTextImp = alternateTextImp ?? throw new ArgumentNullException(nameof(alternateTextImp));
        }

        internal AbstractAlternateText AlternateTextImp
        {
            get { return _alternateTextImp; }
        }

        /// <summary>The text shown; never null.</summary>
        public string Text
        {
            get { return _alternateTextImp.Text; }
            set { _alternateTextImp.Text = value; }
        }

        /// <summary>The colour of the text; Color.Empty uses the editor's colour.</summary>
        public Color ForeColor
        {
            get { return _alternateTextImp.ForeColor; }
            set { _alternateTextImp.ForeColor = value; }
        }

        public bool ShouldSerializeText()
        {
            return _alternateTextImp.ShouldSerializeText();
        }

        public void ResetText()
        {
            _alternateTextImp.ResetText();
        }

        public bool ShouldSerializeForeColor()
        {
            return _alternateTextImp.ShouldSerializeForeColor();
        }

        public void ResetForeColor()
        {
            _alternateTextImp.ResetForeColor();
        }
    }

    /// <summary>A cell type's setting for one alternate text: the text and its colour, copied to the editor and the painter.</summary>
    [Serializable]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class AlternateTextInfo
    {
        private string _text = string.Empty;
        private Color _foreColor = Color.Empty;

        public string Text
        {
            get { return _text; }
            set { _text = value ?? string.Empty; }
        }

        public Color ForeColor
        {
            get { return _foreColor; }
            set { _foreColor = value; }
        }

        public bool ShouldSerializeText()
        {
            return _text.Length != 0;
        }

        public void ResetText()
        {
            _text = string.Empty;
        }

        public bool ShouldSerializeForeColor()
        {
            return _foreColor != Color.Empty;
        }

        public void ResetForeColor()
        {
            _foreColor = Color.Empty;
        }

        internal AlternateTextInfo Clone()
        {
            return new AlternateTextInfo { _text = _text, _foreColor = _foreColor };
        }

        /// <summary>Copies the setting to the editing control's alternate text.</summary>
        internal void InitializeEditingControl(AlternateText alternateText)
        {
            alternateText.Text = _text;
            alternateText.ForeColor = _foreColor;
        }

        /// <summary>Copies the setting to the painting control's alternate text, in gray for a gray cell.</summary>
        internal void InitializePaintHelper(AlternateText alternateText, bool isGrayScale)
        {
            alternateText.Text = _text;
            alternateText.ForeColor = isGrayScale && !_foreColor.IsEmpty ? FarPoint.Win.ElementWindowless.ToGrayscale(_foreColor) : _foreColor;
        }
    }
}

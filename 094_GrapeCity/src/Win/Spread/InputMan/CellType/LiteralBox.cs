using System;
using System.Drawing;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
    /// <summary>
    /// A box showing fixed text between the input boxes (LiteralBoxInfo's editing box). It takes
    /// no typing, but the caret and the selection can stand on it and its text is copied with the
    /// literals.
    /// </summary>
    public class LiteralBox : CharBox
    {
        private string _text = string.Empty;

        /// <summary>
        /// Initializes a new instance of the <c>LiteralBox</c> class with LiteralBoxInfo's defaults.
        /// </summary>
        public LiteralBox()
            : base(true, new Size(4, 17))
        {
        }

        /// <summary>
        /// The text shown; tabs and line breaks are dropped, as LiteralBoxInfo.Text drops them.
        /// </summary>
        public string Text
        {
            get { return _text; }
            set
            {
                string text = Win.Views.CharMaskEditor.FilterSpecialChar(value ?? string.Empty, '\t', '\n', '\r');
                if (_text != text)
                {
                    _text = text;
                    OnPropertyChanged("Text");
                }
            }
        }

        internal override string InnerText
        {
            get { return _text; }
        }

        internal override string DisplayText
        {
            get { return _text; }
        }

        internal override bool Selectable
        {
            get { return true; }
        }
    }
}

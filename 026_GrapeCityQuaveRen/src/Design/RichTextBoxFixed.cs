/*
 * Subclasses RichTextBox so that Text, TextLength and SelectionLength are read directly from the
 * native control through window messages, while the setters stay with the base class. Lengths are
 * counted using the Unicode code page and the CRLF flag.
 */
using System.Text; 
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design
{
    internal class RichTextBoxFixed : RichTextBox
    {
        private const int GtlUseCrLf = 1;
        private const int UnicodeCodePage = 1200;

        public override string Text
        {
            get
            {
                // The length is requested with the same CRLF flag that the retrieval below uses,
                // so the buffer is sized for the text it will receive.
                int length = GetTextLength(GtlUseCrLf);
                NativeMethods.GETTEXTEX buf;
                buf = new NativeMethods.GETTEXTEX();
                // cb is a byte count: two bytes for each character, plus room for the terminating
                // null character.
                buf.cb = (length + 2) * sizeof(char);
                buf.flags = 1;
                buf.codepage = UnicodeCodePage;
                // The builder's capacity is in characters. For length 10, cb is 24 bytes and the
                // builder holds 12 characters.
                StringBuilder builder = new StringBuilder(buf.cb / sizeof(char));
                UnsafeNativeMethods.SendMessage(this.Handle, NativeMethods.EM_GETTEXTEX,
                    ref buf, builder);
                return builder.ToString();
            }
            set
            {
                base.Text = value;
            }
        }

        public override int TextLength
        {
            get
            {
                return GetTextLength(GtlUseCrLf);
            }
        }

        public override int SelectionLength
        {
            get
            {
                NativeMethods.CHARRANGE charRange = new NativeMethods.CHARRANGE();
                UnsafeNativeMethods.SendMessage(this.Handle, NativeMethods.EM_EXGETSEL, 0, ref charRange);
                // This is the native selection's end minus its start, so it is 0 when only a caret
                // is placed.
                return charRange.cpMax - charRange.cpMin;
            }
            set
            {
                base.SelectionLength = value;
            }
        }

        /// <summary>
        /// Asks the control for its text length in characters of the Unicode code page; gtl decides
        /// how line breaks are counted.
        /// </summary>
        private int GetTextLength(int gtl)
        {
            NativeMethods.GETTEXTLENGTHEX gtle = new NativeMethods.GETTEXTLENGTHEX();
            gtle.flags = gtl;
            gtle.codepage = UnicodeCodePage;
            return UnsafeNativeMethods.SendMessage(this.Handle, NativeMethods.EM_GETTEXTLENGTHEX, ref gtle, 0);
        }
    }
}

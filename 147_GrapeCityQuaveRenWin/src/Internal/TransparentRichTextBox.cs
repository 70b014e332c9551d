/*
 * A RichTextBox that can mark its native window with WS_EX_TRANSPARENT once the window is created.
 * It reads Text, TextLength and SelectionLength straight from the native control through
 * SendMessage rather than through the base class. Text first asks for the length with
 * EM_GETTEXTLENGTHEX, sizes a buffer from it, then fetches the text with EM_GETTEXTEX as UTF-16
 * with CR LF line breaks, so the length and the text count line breaks the same way. All setters
 * pass through to the base class.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Win.Internal
{
    internal sealed class TransparentRichTextBox : RichTextBox
    {
        public const uint WS_EX_TRANSPARENT = 0x00000020;
        /// <summary>
        /// Fixed at construction; the style is added only if this was true when the window was
        /// created.
        /// </summary>
        private readonly bool _transparent;

        public TransparentRichTextBox(bool transparent)
        {
            _transparent = transparent;
        }

        protected override void OnCreateControl()
        {
            // The base call runs first; reading Handle afterwards also creates the native window
            // if it does not exist yet.
            base.OnCreateControl();
            if (_transparent)
            {
                // Reading the style, OR-ing in one bit and writing it back keeps every other
                // extended style bit the control already has.
                uint extendedStyle = GetWindowLong(Handle, GWL.ExStyle);
                extendedStyle |= WS_EX_TRANSPARENT;
                SetWindowLong(Handle, GWL.ExStyle, extendedStyle);
            }
        }

        #region SDK iMports

        public enum GWL
        {
            /// <summary>
            /// -20 is the Win32 GWL_EXSTYLE index, which makes GetWindowLong and SetWindowLong work
            /// on the extended style.
            /// </summary>
            ExStyle = -20
        }

        [DllImport("user32.dll")]
        public static extern uint GetWindowLong(IntPtr hWnd, GWL nIndex);


        [DllImport("user32.dll")]
        public static extern uint SetWindowLong(IntPtr hWnd, GWL nIndex, uint dwNewLong);

        [DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        static extern IntPtr LoadLibraryW(string s_File);

        #endregion

        #region API stuff

        private const int WM_USER = 0x0400;
        private const int EM_GETTEXTEX = WM_USER + 94;
        /// <summary>
        /// Written as a literal; it equals WM_USER + 52.
        /// </summary>
        private const int EM_EXGETSEL = 1076;
        private const int EM_GETTEXTLENGTHEX = WM_USER + 95;

        [StructLayout(LayoutKind.Sequential)]
        private struct GetTextEx
        {
            public int cb;
            public int flags;
            public int codepage;
            public IntPtr lpDefaultChar;
            public IntPtr lpUsedDefChar;
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct GetTextLengthEx
        {
            public int flags;
            public int codepage;
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct CharRange
        {
            public int cpMin;
            public int cpMax;
        }
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        private static extern int SendMessage(IntPtr hWnd, int msg, int wParam, ref CharRange lParam);
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        private static extern int SendMessage(IntPtr hWnd, int msg, ref GetTextLengthEx wParam, int lParam);
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        private static extern int SendMessage(IntPtr hWnd, int msg, ref GetTextEx wParam, StringBuilder lParam);
        /// <summary>
        /// Both flags are 1 but belong to different requests: the first to the length request, the
        /// second to the text request.
        /// </summary>
        private const int GTL_USECRLF = 1;
        private const int GT_USECRLF = 1;

        #endregion

        #region Overrides
        /// <summary>
        /// Gets and Sets text.
        /// </summary>
        public override string Text
        {
            get
            {
                // Counting each line break as CR LF matches the form that GT_USECRLF returns, so
                // the buffer is large enough for the converted text.
                int length = GetTextLength(GTL_USECRLF);
                GetTextEx parameters = new GetTextEx();
                parameters.cb = (length + 2) * 2; // size needed, plus space for double trailing null because GT_USECRLF is specified
                parameters.flags = GT_USECRLF;
                parameters.codepage = 1200;
                // cb is in bytes and UTF-16 uses two bytes per char; for example, length 10 gives
                // cb 24 and a capacity of 12 chars.
                StringBuilder text = new StringBuilder(parameters.cb / 2);
                // The StringBuilder is marshaled as the output buffer, and the control fills it up
                // to cb bytes.
                SendMessage(Handle, EM_GETTEXTEX, ref parameters, text);
                return text.ToString();
            }
            set { base.Text = value; }
        }
        /// <summary>
        /// Gets text length.
        /// </summary>
        public override int TextLength
        {
            get
            {
                int length = GetTextLength(GTL_USECRLF);
                // The value from GetTextLength is already a character count.
                return length;
            }
        }
        /// <summary>
        /// Gets and sets the length of text selected.
        /// </summary>
        public override int SelectionLength
        {
            get
            {
                CharRange range = new CharRange();
                // EM_EXGETSEL fills cpMin and cpMax with the start and end of the selection; with
                // 3 and 7 the length is 4, and with no selection both are equal and the result is
                // 0.
                SendMessage(Handle, EM_EXGETSEL, 0, ref range);
                return range.cpMax - range.cpMin;
            }
            set { base.SelectionLength = value; }
        }

        private int GetTextLength(int gtl)
        {
            GetTextLengthEx parameters = new GetTextLengthEx();
            parameters.flags = gtl;
            // Code page 1200 asks for the count in UTF-16 units, the same code page the Text
            // getter uses.
            parameters.codepage = 1200;
            return SendMessage(Handle, EM_GETTEXTLENGTHEX, ref parameters, 0);
        }

        #endregion
    }
}

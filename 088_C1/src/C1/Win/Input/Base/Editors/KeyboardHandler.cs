using System.Text;
using System.Windows.Forms;

namespace C1.Win.Input.Base.Editors
{
    /// <summary>
    /// The key assistant of an <see cref="InputTextEditor"/>: applies the editor's
    /// <see cref="InputTextEditor.CharCategories"/> ("the rules to filter keyboard input") to typed and
    /// pasted characters. Each group of categories that has a member set restricts the characters:
    /// kinds (Letter, Number, Symbol, Katakana, Hiragana), width (SingleByte, DoubleByte), case
    /// (UpperCase, LowerCase) and BigKana (no small kana). With AutoConvert a character that fails is
    /// converted (case, width, hiragana/katakana, small to big kana) where that makes it pass.
    /// </summary>
    internal sealed class KeyboardHandler
    {
        private const CharCategories KindMask = CharCategories.Letter | CharCategories.Number | CharCategories.Symbol | CharCategories.Katakana | CharCategories.Hiragana;
        private const CharCategories WidthMask = CharCategories.SingleByte | CharCategories.DoubleByte;
        private const CharCategories CaseMask = CharCategories.UpperCase | CharCategories.LowerCase;
        private const string SmallKana = "ぁぃぅぇぉっゃゅょゎァィゥェォッャュョヮヵヶ";
        private const string BigKana = "あいうえおつやゆよわアイウエオツヤユヨワカケ";

        private readonly InputTextEditor _editor;

        public KeyboardHandler(InputTextEditor editor)
        {
            _editor = editor;
        }

        /// <summary>
        /// Key selectors on key down: the filter works on characters, so keys pass unchanged.
        /// </summary>
        public void ProcessKeyDown(KeyEventArgs e)
        {
        }

        /// <summary>
        /// Key selectors on key up: the filter works on characters, so keys pass unchanged.
        /// </summary>
        public void ProcessKeyUp(KeyEventArgs e)
        {
        }

        /// <summary>
        /// Converts or refuses the typed character by the editor's categories; control characters
        /// (Ctrl+A, Backspace, Enter ...) pass.
        /// </summary>
        public void ProcessOnKeyPressS(KeyPressEventArgs e)
        {
            if (e.Handled || char.IsControl(e.KeyChar))
            {
                return;
            }
            char c;
            if (TryFilter(e.KeyChar, out c))
            {
                e.KeyChar = c;
            }
            else
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// The pasted text with each character converted or dropped as when typed; line breaks and
        /// other control characters stay.
        /// </summary>
        public string ProcessClipboardString(string text)
        {
            if (string.IsNullOrEmpty(text) || _editor.CharCategories == CharCategories.None)
            {
                return text;
            }
            StringBuilder result = new StringBuilder(text.Length);
            foreach (char ch in text)
            {
                char c;
                if (char.IsControl(ch))
                {
                    result.Append(ch);
                }
                else if (TryFilter(ch, out c))
                {
                    result.Append(c);
                }
            }
            return result.ToString();
        }

        private bool TryFilter(char ch, out char result)
        {
            CharCategories categories = _editor.CharCategories;
            result = ch;
            if (categories == CharCategories.None || Accepts(ch, categories))
            {
                return true;
            }
            if ((categories & CharCategories.AutoConvert) == 0)
            {
                return false;
            }
            char c = ch;
            if ((categories & CharCategories.BigKana) != 0)
            {
                int small = SmallKana.IndexOf(c);
                if (small >= 0)
                {
                    c = BigKana[small];
                }
            }
            if ((categories & CaseMask) == CharCategories.UpperCase)
            {
                c = char.ToUpperInvariant(c);
            }
            else if ((categories & CaseMask) == CharCategories.LowerCase)
            {
                c = char.ToLowerInvariant(c);
            }
            if ((categories & KindMask & (CharCategories.Katakana | CharCategories.Hiragana)) == CharCategories.Katakana && c >= 'ぁ' && c <= 'ゖ')
            {
                c = (char)(c + 0x60);
            }
            else if ((categories & KindMask & (CharCategories.Katakana | CharCategories.Hiragana)) == CharCategories.Hiragana && c >= 'ァ' && c <= 'ヶ')
            {
                c = (char)(c - 0x60);
            }
            if ((categories & WidthMask) == CharCategories.SingleByte)
            {
                c = ToNarrow(c);
            }
            else if ((categories & WidthMask) == CharCategories.DoubleByte)
            {
                c = ToWide(c);
            }
            if (Accepts(c, categories))
            {
                result = c;
                return true;
            }
            return false;
        }

        private static bool Accepts(char c, CharCategories categories)
        {
            CharCategories kinds = categories & KindMask;
            if (kinds != CharCategories.None && (kinds & KindOf(c)) == 0)
            {
                return false;
            }
            CharCategories widths = categories & WidthMask;
            if (widths != CharCategories.None && (widths & (IsDoubleByte(c) ? CharCategories.DoubleByte : CharCategories.SingleByte)) == 0)
            {
                return false;
            }
            CharCategories cases = categories & CaseMask;
            if (cases == CharCategories.UpperCase && char.IsLower(c) || cases == CharCategories.LowerCase && char.IsUpper(c))
            {
                return false;
            }
            return (categories & CharCategories.BigKana) == 0 || SmallKana.IndexOf(c) < 0;
        }

        private static CharCategories KindOf(char c)
        {
            if (c >= 'ぁ' && c <= 'ゟ')
            {
                return CharCategories.Hiragana;
            }
            if (c >= 'ァ' && c <= 'ヿ' || c >= '\uFF66' && c <= '\uFF9F')
            {
                return CharCategories.Katakana;
            }
            if (char.IsDigit(c))
            {
                return CharCategories.Number;
            }
            if (char.IsLetter(c))
            {
                return CharCategories.Letter;
            }
            return CharCategories.Symbol;
        }

        private static bool IsDoubleByte(char c)
        {
            if (c < 0x1100 || c >= '\uFF61' && c <= '\uFFDC' || c >= '\uFFE8' && c <= '\uFFEE')
            {
                return false;
            }
            return true;
        }

        private static char ToNarrow(char c)
        {
            if (c >= '\uFF01' && c <= '\uFF5E')
            {
                return (char)(c - 0xFEE0);
            }
            return c == '\u3000' ? ' ' : c;
        }

        private static char ToWide(char c)
        {
            if (c >= '!' && c <= '~')
            {
                return (char)(c + 0xFEE0);
            }
            return c == ' ' ? '\u3000' : c;
        }
    }
}

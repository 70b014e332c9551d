/*
 * Percent-encodes text for use in URLs. ASCII letters, digits, hyphen, underscore and period are
 * copied as they are. Every other character is UTF-8 encoded, and each of its bytes is written as
 * a percent sign and two hex digits, so a space becomes "%20".
 */
using System.Text;

namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    internal sealed class ENCODEURLFunctionExpression : OneArgumentFunctionExpression
    {
        public ENCODEURLFunctionExpression(Function function, Expression[] args)
            : base(function, args) {
        }

        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, Value operand, ref CellValue result) {
            string text = operand.GetText(context, true);
            // The shared context builder is cleared after use, because EncodeURL returns
            // everything in the builder and so needs it empty on entry.
            string text2 = EncodeURL(context._stringBuilder, text);
            result.SetValue(text2);
            context._stringBuilder.Length = 0;
        }

        private string EncodeURL(StringBuilder sb, string text) {
            int num = text.Length - 1;
            if (num < 0) {
                return "";
            }
            // Passing false leaves out the byte-order mark.
            Encoding encoding = new UTF8Encoding(false);
            for (int i = 0; i <= num; i++) {
                char c = text[i];
                if ((c >= 'a' && c <= 'z') || (c >= '0' && c <= '9') || (c >= 'A' && c <= 'Z') || c == '-' || c == '_' || c == '.') {
                    sb.Append(c);
                    continue;
                }
                Encoding encoding2 = encoding;
                byte[] array2;
                if (char.IsSurrogate(c)) {
                    // A surrogate without its partner, including a high surrogate in the last
                    // position, makes the method return null instead of a string.
                    if (num == i || !char.IsSurrogatePair(c, text[i + 1])) {
                        return null;
                    }
                    char[] array = new char[2];
                    array[0] = c;
                    array[1] = text[i + 1];
                    array2 = encoding2.GetBytes(array);
                    // The low surrogate was already encoded with its pair, so the index skips past
                    // it.
                    i++;
                } else {
                    array2 = encoding2.GetBytes(new char[1] { c });
                }
                for (int j = 0; j < array2.Length; j++) {
                    sb.Append('%');
                    // Each byte is written as two uppercase hex digits, so 0x0A becomes "%0A".
                    sb.Append(array2[j].ToString("X2"));
                }
            }
            return sb.ToString();
        }
    }
}

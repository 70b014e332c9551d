/// <summary>
/// Named char constants for the ideographic and ASCII spaces, backslash, caret, tab and line
/// breaks.
/// </summary>
internal class SpecialChars
{
    public const char IdeographicSpace = '\u3000';

    public const char Space = ' ';

    public const char Backslash = '\\';

    public const char Caret = '^';

    public const char Tab = '\t';

    public const char NewLine = '\n';

    public const char CarriageReturn = '\r';
}

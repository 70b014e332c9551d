/*
 * Holds character constants used as mask keys: plain ASCII letters and their full-width forms. The
 * full-width values are computed once, during type initialization, by CharHelper.ToFullWidth. If
 * that helper throws, the first use of KeyChars fails with a TypeInitializationException.
 */
using CharHelper = global::GrapeCity.Framework.Spread.InputMan.CellType.CharHelper; // 094's built character tests (one copy)
using C1.Win.Input;

internal abstract class KeyChars
{
    protected KeyChars()
    {
    }

    /// <summary>
    /// These are static readonly fields rather than const, so other code reads them at run time and
    /// they are set in declaration order when the type initializes.
    /// </summary>
    public static readonly char UpperA = 'A';
    public static readonly char LowerA = 'a';
    public static readonly char UpperB = 'B';
    public static readonly char UpperD = 'D';
    public static readonly char UpperK = 'K';
    public static readonly char UpperW = 'W';
    public static readonly char UpperX = 'X';
    public static readonly char UpperH = 'H';
    public static readonly char UpperN = 'N';
    public static readonly char FullWidthUpperA = CharHelper.ToFullWidth('A');
    public static readonly char FullWidthLowerA = CharHelper.ToFullWidth('a');
    public static readonly char FullWidthUpperB = CharHelper.ToFullWidth('B');
    public static readonly char FullWidthUpperD = CharHelper.ToFullWidth('D');
    public static readonly char FullWidthUpperJ = CharHelper.ToFullWidth('J');
    public static readonly char FullWidthUpperK = CharHelper.ToFullWidth('K');
    public static readonly char FullWidthUpperW = CharHelper.ToFullWidth('W');
    public static readonly char FullWidthUpperX = CharHelper.ToFullWidth('X');
    public static readonly char FullWidthUpperZ = CharHelper.ToFullWidth('Z');
    public static readonly char FullWidthUpperN = CharHelper.ToFullWidth('N');
    public static readonly char FullWidthUpperG = CharHelper.ToFullWidth('G');
    public static readonly char FullWidthUpperM = CharHelper.ToFullWidth('M');
    public static readonly char FullWidthUpperI = CharHelper.ToFullWidth('I');
    public static readonly char FullWidthUpperV = CharHelper.ToFullWidth('V');
}

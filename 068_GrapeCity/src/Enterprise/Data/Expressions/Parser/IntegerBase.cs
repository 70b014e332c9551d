/*
 * The three bases a parsed integer literal can be written in.
 */
namespace GrapeCity.Enterprise.Data.Expressions.Parser {
    internal enum IntegerBase
    {
        Decimal,    // 10 base
        Octal,      // 8 base
        Hexadecimal // 16 base
    }

}

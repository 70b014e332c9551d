/*
 * Visual Basic type suffixes, each tied to the symbol or letter in its comment; None means the
 * token has no suffix.
 */
namespace GrapeCity.Enterprise.Data.Expressions.Parser {
    internal enum TypeCharacter {
        None,
        StringSymbol,   // $
        IntegerSymbol,  // %
        LongSymbol, // &
        ShortChar,  // S
        IntegerChar,    // I
        LongChar,   // L
        SingleSymbol,   // !
        DoubleSymbol,   // #
        DecimalSymbol,  // @
        SingleChar,     // F
        DoubleChar, // R
        DecimalChar // D
    }
}

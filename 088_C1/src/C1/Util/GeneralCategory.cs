namespace C1.Util
{
    /// <summary>
    /// Mirror of u_charType, returned by u_charType.
    /// </summary>
    internal enum GeneralCategory: byte
    {
        /// <summary>
        /// The order follows the u_charType numbering, so casting the numeric value between the two
        /// depends on this exact sequence.
        /// </summary>
        Lu, // u_charType.U_UPPERCASE_LETTER
        Ll, // u_charType.U_LOWERCASE_LETTER
        Lt, // u_charType.U_TITLECASE_LETTER
        Lm, // u_charType.U_MODIFIER_LETTER
        Lo, // u_charType.U_OTHER_LETTER
        Mn, // u_charType.U_NON_SPACING_MARK
        Mc, // u_charType.U_COMBINING_SPACING_MARK
        Me, // u_charType.U_ENCLOSING_MARK
        Nd, // u_charType.U_DECIMAL_DIGIT_NUMBER
        Nl, // u_charType.U_LETTER_NUMBER
        No, // u_charType.U_OTHER_NUMBER
        Pc, // u_charType.U_CONNECTOR_PUNCTUATION
        Pd, // u_charType.U_DASH_PUNCTUATION
        Ps, // u_charType.U_START_PUNCTUATION
        Pe, // u_charType.U_END_PUNCTUATION
        Pi, // u_charType.U_INITIAL_PUNCTUATION
        Pf, // u_charType.U_FINAL_PUNCTUATION
        Po, // u_charType.U_OTHER_PUNCTUATION
        Sm, // u_charType.U_MATH_SYMBOL
        Sc, // u_charType.U_CURRENCY_SYMBOL
        Sk, // u_charType.U_MODIFIER_SYMBOL
        So, // u_charType.U_OTHER_SYMBOL
        Zs, // u_charType.U_SPACE_SEPARATOR
        Zl, // u_charType.U_LINE_SEPARATOR
        Zp, // u_charType.U_PARAGRAPH_SEPARATOR
        Cc, // u_charType.U_CONTROL_CHAR
        Cf, // u_charType.U_FORMAT_CHAR
        Cs, // u_charType.U_SURROGATE_CODE_POINT
        Co, // u_charType.U_PRIVATE_USE_CHAR
        /// <summary>
        /// Cn is the last member; a table lookup that finds no entry would naturally map to it.
        /// </summary>
        Cn, // u_charType.U_UNASSIGNED
    }
}

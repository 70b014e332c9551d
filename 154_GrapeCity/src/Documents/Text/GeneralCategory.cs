namespace GrapeCity.Documents.Text
{
    /// <summary>
    /// Unicode general category.
    /// </summary>
    public enum GeneralCategory : byte
    {
        /// <summary>
        /// Uppercase letter
        /// </summary> 
        Lu = 0,
        /// <summary>
        /// Lowercase letter
        /// </summary> 
        Ll,
        /// <summary>
        /// Titlecase letter
        /// </summary> 
        Lt,
        /// <summary>
        /// Modifier letter
        /// </summary> 
        Lm,
        /// <summary>
        /// Other letter
        /// </summary> 
        Lo,
        /// <summary>
        /// Nonspacing mark
        /// </summary>
        Mn,
        /// <summary>
        /// Spacing mark
        /// </summary>
        Mc,
        /// <summary>
        /// Enclosing mark
        /// </summary> 
        Me,
        /// <summary>
        /// Decimal number
        /// </summary>
        Nd,
        /// <summary>
        /// Letter number
        /// </summary> 
        Nl,
        /// <summary>
        /// Other number
        /// </summary>
        No,
        /// <summary>
        /// Connector punctuation
        /// </summary>
        Pc,
        /// <summary>
        /// Dash punctuation
        /// </summary> 
        Pd,
        /// <summary>
        /// Open punctuation
        /// </summary>
        Ps,
        /// <summary>
        /// Close punctuation
        /// </summary>
        Pe,
        /// <summary>
        /// Initial punctuation
        /// </summary>
        Pi,
        /// <summary>
        /// Final punctuation
        /// </summary> 
        Pf,
        /// <summary>
        /// Other punctuation
        /// </summary>
        Po,
        /// <summary>
        /// Math symbol
        /// </summary> 
        Sm,
        /// <summary>
        /// Currency symbol
        /// </summary>
        Sc,
        /// <summary>
        /// Modifier symbol
        /// </summary>
        Sk,
        /// <summary>
        /// Other symbol
        /// </summary>
        So,
        /// <summary>
        /// Space separator
        /// </summary>
        Zs,
        /// <summary>
        /// Line separator
        /// </summary>
        Zl,
        /// <summary>
        /// Paragraph separator
        /// </summary>
        Zp,
        /// <summary>
        /// Control character
        /// </summary>
        Cc,
        /// <summary>
        /// Format character
        /// </summary>
        Cf,
        /// <summary>
        /// Surrogate character
        /// </summary>
        Cs,
        /// <summary>
        /// Private use character
        /// </summary>
        Co,
        /// <summary>
        /// Unassigned
        /// </summary>
        Cn,
    }
}

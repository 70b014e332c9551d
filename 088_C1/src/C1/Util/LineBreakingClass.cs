/*
 * Names the Unicode Line_Break values as byte-sized members numbered from zero in declaration
 * order, so BK is 0 and XX, the last, is 42.
 */
namespace C1.Util
{
    /// <summary>
    /// Character line breaking values from Unicode.
    /// </summary>
    internal enum LineBreakingClass: byte
    {
        BK,
        CR,
        LF,
        CM,
        NL,
        SG,
        WJ,
        ZW,
        GL,
        SP,
        ZWJ,
        B2,
        BA,
        BB,
        HY,
        CB,
        CL,
        CP,
        EX,
        IN,
        NS,
        OP,
        QU,
        IS,
        NU,
        PO,
        PR,
        SY,
        AI,
        AL,
        CJ,
        EB,
        EM,
        H2,
        H3,
        HL,
        ID,
        JL,
        JV,
        JT,
        RI,
        SA,
        XX,
    }
}

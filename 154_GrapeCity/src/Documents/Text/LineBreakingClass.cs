/*
 * Line-breaking classes named with the Unicode line breaking algorithm's class abbreviations,
 * stored as bytes.
 */
namespace GrapeCity.Documents.Text
{
    public enum LineBreakingClass: byte
    {
        /// <summary>
        /// Values are implicit, from BK = 0 to XX = 42, so inserting or reordering members shifts
        /// every later value.
        /// </summary>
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

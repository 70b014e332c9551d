namespace VelneNo.Syntax.Schemes
{
    /// <summary>
    /// Encapsulates a list of programming and
    /// markup languages that has a lexer or scanner
    /// implementation.
    /// </summary>
    internal enum Languages
    {
        /// <summary>
        /// Values start at zero in this order, so an unset Languages is Assembler, and reordering
        /// changes any stored numbers.
        /// </summary>
        Assembler,
        Batch,
        C,
        Cs,
        CBuilder,
        Delphi,
        Dfm,
        Html,
        HtmlScripts,
        Il,
        Ini,
        Js,
        JScript,
        Perl,
        PHP,
        Python,
        Sql,
        TclTk,
        UnixShell,
        VbNet,
        VbScript,
        VbScripts,
        Xml,
        XmlScripts,
        Custom
    }
}

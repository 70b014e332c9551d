/*
 * Names seven kinds of wiki block, from escaped text and code blocks to anchors, links, file links
 * and images. Their values run implicitly from 0 (EscapedText) to 6 (Image), so reordering the
 * members changes the numbers.
 */
using GrapeCity.QuaveRen.Design.QueryDesignerImpl.SqlParser.Irony.Parsing;
using GrapeCity.QuaveRen.Design.QueryDesignerImpl.SqlParser.Irony.Utilities;
using GrapeCity.QuaveRen.Design.QueryDesignerImpl.SqlParser.Irony.Ast;
using GrapeCity.QuaveRen.Design.QueryDesignerImpl.SqlParser.Irony.Parsing.Terminals.WikiTerminals;

namespace GrapeCity.QuaveRen.Design.QueryDesignerImpl.SqlParser.Irony.Parsing.Terminals.WikiTerminals
{
    internal enum WikiBlockType
    {
        EscapedText,
        CodeBlock,
        Anchor,
        LinkToAnchor,
        Url,
        FileLink,
        Image
    }
}

/*
 * Classifies wiki terms into seven groups: plain text, elements, formatting, headings, lists,
 * blocks and tables. Their implicit values run from 0 (Text) to 6 (Table), so inserting a member
 * shifts every later value.
 */
using System.Collections.Generic;
using GrapeCity.QuaveRen.Design.QueryDesignerImpl.SqlParser.Irony.Parsing;
using GrapeCity.QuaveRen.Design.QueryDesignerImpl.SqlParser.Irony.Utilities;
using GrapeCity.QuaveRen.Design.QueryDesignerImpl.SqlParser.Irony.Ast;
using GrapeCity.QuaveRen.Design.QueryDesignerImpl.SqlParser.Irony.Parsing.Terminals.WikiTerminals;

namespace GrapeCity.QuaveRen.Design.QueryDesignerImpl.SqlParser.Irony.Parsing.Terminals.WikiTerminals
{
    internal enum WikiTermType
    {
        Text,
        Element,
        Format,
        Heading,
        List,
        Block,
        Table
    }
}

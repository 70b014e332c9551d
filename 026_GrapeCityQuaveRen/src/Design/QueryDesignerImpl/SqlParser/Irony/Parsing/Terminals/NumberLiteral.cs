using GrapeCity.QuaveRen.Design.QueryDesignerImpl.SqlParser.Irony.Ast;
using GrapeCity.QuaveRen.Design.QueryDesignerImpl.SqlParser.Irony.Compiler;
using GrapeCity.QuaveRen.Design.QueryDesignerImpl.SqlParser.Irony.Parsing.Scanner;
using GrapeCity.QuaveRen.Design.QueryDesignerImpl.SqlParser.Irony.Utilities;
using GrapeCity.QuaveRen.Design.QueryDesignerImpl.SqlParser.Irony.Parsing.Parser;

namespace GrapeCity.QuaveRen.Design.QueryDesignerImpl.SqlParser.Irony.Parsing.Terminals {
}

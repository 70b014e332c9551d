/*
 * Wraps an Irony grammar in a reusable parser. It returns the parse tree for a query string, or
 * throws an exception built from the first parser message with its line and column.
 */
using Irony.Parsing;
using GrapeCity.QuaveRen.Design.Resources;

namespace GrapeCity.QuaveRen.Design.QueryDesignerImpl.SqlParser
{
	/// <summary>
	/// Creates tree representation of a query
	/// </summary>
	class GrammarParser
	{
		private string ComposeErrorMessage(ParseTree ast)
		{
			// Reports only the first message, even when the parser logged several.
			global::Irony.LogMessage errMessage = ast.ParserMessages[0];
            return string.Format(ParserResources.ErrAtLineColumn, errMessage.Location.Line, errMessage.Location.Column, errMessage);
		}

		Grammar _grammar;
		LanguageData _language;
		Parser _parser;

		public GrammarParser(Grammar grammar)
		{
			_grammar = grammar;
			_language = new LanguageData(_grammar);
			_parser = new Parser(_language);
		}

		public ParseTree Parse(string data)
		{
         _parser.Parse(data, "<source>");
			var ast = _parser.Context.CurrentParseTree;
			if (ast.HasErrors()) throw new System.Exception(ComposeErrorMessage(ast));
			return ast;
		}
	}
}

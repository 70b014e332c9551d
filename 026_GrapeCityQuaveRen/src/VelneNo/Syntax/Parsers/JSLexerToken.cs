/*
 * Defines lexer token kinds with explicit, consecutive numeric codes from 164 to 181.
 */
using System;

namespace VelneNo.Syntax.Parsers
{
	internal enum JsLexerToken
	{
		/// <summary>
		/// Each value is set explicitly, so reordering or inserting members never shifts an
		/// existing code.
		/// </summary>
		Boolean = 164,
		Assert = 165,
		Extends = 166,
		Final = 167,
		Implements = 168,
		Import = 169,
		Instanceof = 170,
		Native = 171,
		Package = 172,
		Super = 173,
		Synchronized = 174,
		Throws = 175,
		Strictfp = 176,
		Transient = 177,
		Op_unsigned_shift_right_assign = 178,
		Op_unsigned_shift_right = 179,
		Annotation = 180,
		Long_Literal = 181
	}
}

/*
 * Describes one function parameter: its name, whether it must be supplied, its token class, and
 * whether it is an ellipsis entry. The three-argument constructor sets IsEllipsis to false.
 */
using GrapeCity.SharpCells.Implementation.Formulas;

namespace GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal
{
	/// <summary>
	/// This class is used to represent function parameters
	/// </summary>
	internal class FunctionParameter
	{
		public FunctionParameter(string name, bool required, TokenClass pc)
			: this(name, required, pc, false)
		{
		}

		public FunctionParameter(string name, bool required, TokenClass pc, bool isEllipsis)
		{
			Name = name;
			Required = required;
			Class = pc;
			IsEllipsis = isEllipsis;
		}

		public bool        IsEllipsis;
		public string      Name;
		public bool        Required;
		public TokenClass  Class;
	}
}

using System;
namespace GrapeCity.Documents.Excel
{
	/// <summary>
	///   <para>
	/// Exception representing that formula is invalid.
	/// 公式が無効であることを表す例外。
	///   </para>
	/// </summary>
	public class InvalidFormulaException : Exception
	{
		/// <summary>
		/// Constructor of the InvalidFormulaException object.
		/// InvalidFormulaException オブジェクトのコンストラクタ。
		/// </summary>
		/// <param name="message">
		///			Message of the exception.
		///			例外メッセージ。 
		/// </param>
		public InvalidFormulaException(string message)
			: base(message)
		{
		}
	}
}

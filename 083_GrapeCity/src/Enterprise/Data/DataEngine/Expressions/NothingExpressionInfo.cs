/*
 * Represents the literal Nothing as one shared instance with fixed text and a Variant result type.
 * Any two instances are equal and hash alike, because both checks use only the type.
 */
using System;

namespace GrapeCity.Enterprise.Data.DataEngine.Expressions
{
	[Serializable]
	sealed class NothingExpressionInfo : ExpressionInfo
	{
		static readonly NothingExpressionInfo _singleton = new NothingExpressionInfo();

		private NothingExpressionInfo()
			: base("Nothing", ExpressionResultType.Variant)
		{
		}

		/// <summary>
		/// Returns the same instance on every call; the private constructor prevents any other
		/// instance from being created.
		/// </summary>
		public static NothingExpressionInfo Create()
		{
			return _singleton;
		}

		internal override string GenerateExpressionString()
		{
			return Expression;
		}

		public override bool Equals(ExpressionInfo expression)
		{
			return expression is NothingExpressionInfo;
		}

		public override int GetHashCode()
		{
			return typeof(NothingExpressionInfo).GetHashCode();
		}
	}
}

/*
 * Holds a parse error's message and, optionally, the token it occurred at; ToString adds that
 * token's own text form after a string-table separator only when a token is set.
 */
namespace GrapeCity.QuaveRen.Chart.Rendering
{
	internal class ParseError
	{
		private Token culprit = null;

		private string message = null;

		public Token Culprit
		{
			get
			{
				return this.culprit;
			}
			set
			{
				this.culprit = value;
			}
		}

		public string Message
		{
			get
			{
				return this.message;
			}
			set
			{
				this.message = value;
			}
		}

		public override string ToString()
		{
			bool flag = this.culprit == null;
			string result;
			if (flag)
			{
				result = this.message;
			}
			else
			{
				result = this.message + StringTable.GetString(52304) + this.culprit.ToString();
			}
			return result;
		}
	}
}

/*
 * Holds one token from the expression lexer: its kind, which the parser compares against table
 * strings, its source text, and the int position that parse error messages report. ToString joins
 * the three fields between string-table labels, formatting the position with the current culture.
 */
using System.Globalization;

namespace GrapeCity.QuaveRen.Chart.Rendering
{
	internal class Token
	{
		private string kind;

		private string text;

		private int position;

		public string Kind
		{
			get
			{
				return this.kind;
			}
			set
			{
				this.kind = value;
			}
		}

		public string Text
		{
			get
			{
				return this.text;
			}
			set
			{
				this.text = value;
			}
		}

		public int Position
		{
			get
			{
				return this.position;
			}
			set
			{
				this.position = value;
			}
		}

		public override string ToString()
		{
			return string.Concat(new string[]
			{
				StringTable.GetString(52315) + this.Kind + StringTable.GetString(52331),
				StringTable.GetString(52335),
				this.Text,
				StringTable.GetString(52331),
				StringTable.GetString(52351),
				this.Position.ToString(CultureInfo.CurrentCulture),
				StringTable.GetString(52331)
			});
		}
	}
}

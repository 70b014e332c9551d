/*
 * Holds one x-value and its position, as a number, a string or an array of strings. A NaN number
 * marks a non-numeric value, which is plotted at its index.
 */
using System;
using System.Text;

namespace Infragistics.Documents.Excel.Charts
{
	class XValue
	{
		public int Index { get; set; }

		public double Number { get; set; }

		public string StringValue { get; set; }

		public string[] StringArrayValue { get; set; }

		public double XAxisValue
		{
			get
			{
				if (double.IsNaN(this.Number))
					return this.Index;
				else
					return this.Number;
			}
		}

		public override string ToString()
		{
			if (!double.IsNaN(this.Number))
				return string.Format("Number: {0}", this.Number);
			else if (!string.IsNullOrEmpty(this.StringValue))
				return string.Format("String: {0}", this.StringValue);

			// Reached when the number is NaN and the string is null or empty. A null array gives
			// an empty list.
			string value = this.ExplodeStringArray(", ");
			return string.Format("StringArray: {0}", value);
		}

		public string ExplodeStringArray(string delimiter = ", ")
		{
			if (this.StringArrayValue == null)
				return string.Empty;

			StringBuilder ret = new StringBuilder();

			for (int i = 0; i < this.StringArrayValue.Length; i++)
			{
				if (i > 0)
					ret.Append(delimiter);

				ret.Append(this.StringArrayValue[i]);
			}

			return ret.ToString();
		}
	}
}

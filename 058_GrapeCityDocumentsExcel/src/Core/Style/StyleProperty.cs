/*
 * Pairs a string name with an untyped object value; both start null and are stored exactly as
 * given, without validation.
 */
namespace GrapeCity.Documents.Excel.Core.Style
{
	internal class StyleProperty
	{
		private object _value;

		private string _name;

		public object Value
		{
			get
			{
				return this._value;
			}
			set
			{
				this._value = value;
			}
		}

		public string Name
		{
			get
			{
				return this._name;
			}
			set
			{
				this._name = value;
			}
		}

		public StyleProperty()
		{
		}
	}
}

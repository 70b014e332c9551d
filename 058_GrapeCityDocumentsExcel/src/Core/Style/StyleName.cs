/*
 * Holds one settable string name, which stays null until assigned.
 */
namespace GrapeCity.Documents.Excel.Core.Style
{
	internal class StyleName
	{
		private string _name;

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

		public StyleName()
		{
		}
	}
}

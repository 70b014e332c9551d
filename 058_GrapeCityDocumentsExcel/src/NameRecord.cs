/*
 * A name with its text. Clone makes a shallow memberwise copy.
 */
namespace GrapeCity.Documents.Excel
{
	internal class NameRecord
	{
		public NameRecord Clone()
		{
			return (NameRecord)base.MemberwiseClone();
		}

		public string name;

		public string text;
	}
}

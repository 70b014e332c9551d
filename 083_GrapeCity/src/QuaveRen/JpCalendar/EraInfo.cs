/*
 * Holds one era: its number, the inclusive start and end instants, and its display names, all
 * fixed at construction because the setters are private. IsValid tests whether a moment lies
 * within the range, with both ends included. Clone makes a shallow copy.
 */
namespace GrapeCity.QuaveRen.JpCalendar
{
	internal sealed class EraInfo : System.ICloneable
	{
		public EraInfo(int era, System.DateTime startTime, System.DateTime endTime, string eraName, string abbreviatedEraName, string englishEraName, string symbolEraName)
		{
			Era = era;
			StartTime = startTime;
			EndTime = endTime;
			EraName = eraName;
			AbbreviatedEraName = abbreviatedEraName;
			EnglishEraName = englishEraName;
			SymbolEraName = symbolEraName;
		}

		public int Era { get; private set; }
		
		public System.DateTime StartTime { get; private set; }
		
		public System.DateTime EndTime { get; private set; }
		
		public string EraName { get; private set; }
		
		public string AbbreviatedEraName { get; private set; }

		public string EnglishEraName { get; private set; }
		
		public string SymbolEraName { get; private set; }

		public bool IsValid(System.DateTime dateTime)
		{
			if (dateTime < StartTime)
				return false;

			return dateTime <= EndTime;
		}

		public object Clone()
		{
			return MemberwiseClone();
		}
	}
}

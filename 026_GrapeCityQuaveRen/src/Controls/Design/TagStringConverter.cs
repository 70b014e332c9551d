/*
 * Declares an internal TypeConverter with no overrides, keeping base conversion behavior.
 */
using System.ComponentModel;

namespace GrapeCity.QuaveRen.Controls.Design
{
	internal class TagStringConverter : TypeConverter
	{
		public TagStringConverter()
		{
		}
	}
}

/*
 * Immutable record tying the source range from Start to Finish to a file name and a line number.
 * Every value is fixed at construction and exposed only through read-only properties.
 */
namespace GrapeCity.Enterprise.Data.DataEngine.Expressions.Parser
{
	sealed class ExternalLineMapping
	{
		#region Properties

		private readonly Location _Start;
		public Location Start
		{
			get
			{
				return _Start;
			}
		}

		private readonly Location _Finish;
		public Location Finish
		{
			get
			{
				return _Finish;
			}
		}

		private readonly string _File;
		public string File
		{
			get
			{
				return _File;
			}
		}

		private readonly long _Line;
		public long Line
		{
			get
			{
				return _Line;
			}
		}
		#endregion

		#region ctor

		public ExternalLineMapping(Location start, Location finish, string file, long line)
		{
			_Start = start;
			_Finish = finish;
			_File = file;
			_Line = line;
		}

		#endregion
	}
}

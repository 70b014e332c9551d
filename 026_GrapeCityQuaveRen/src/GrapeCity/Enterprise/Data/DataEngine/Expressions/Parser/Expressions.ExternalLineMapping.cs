/*
 * Holds an immutable link between a source range, from Start to Finish, and a file name with a
 * line number. All four values are fixed at construction and are only read afterward.
 */
namespace GrapeCity.Enterprise.Data.DataEngine.Expressions.Parser
{
	internal sealed class ExternalLineMapping
	{
		private readonly Location _Start;
		private readonly Location _Finish;
		private readonly string _File;
		private readonly long _Line;

		public Location Start
		{
			get
			{
				return this._Start;
			}
		}

		public Location Finish
		{
			get
			{
				return this._Finish;
			}
		}

		public string File
		{
			get
			{
				return this._File;
			}
		}

		public long Line
		{
			get
			{
				return this._Line;
			}
		}

		public ExternalLineMapping( Location start,Location finish,string @file,long line )
		{
			this._Start = start;
			this._Finish = finish;
			this._File = @file;
			this._Line = line;
		}

	}
}

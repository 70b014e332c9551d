/*
 * Wraps a Guid with a type tag, so document ids and export ids are distinct types. It writes the
 * Guid as 22 characters: the 24-character Base64 form of its 16 bytes without the trailing "==",
 * with '/' written as '-' and '+' as ' '. Parse reverses this, and strings convert to the type
 * implicitly through Parse.
 */
using System;

namespace GrapeCity.QuaveRen.Web.Viewer.Endpoints
{
	internal struct TypedId<T>
	{
		public static TypedId<T> New()
		{
			return new TypedId<T>(Guid.NewGuid());
		}

		public override string ToString()
		{
			return Convert.ToBase64String(_id.ToByteArray()).TrimEnd('=').Replace('/', '-').Replace('+',' ');
		}

		public static TypedId<T> Parse(string src)
		{
			return new TypedId<T>(new Guid(Convert.FromBase64String(src.Replace('-','/').Replace(' ','+')+"==")));
		}

		public override int GetHashCode()
		{
			return _id.GetHashCode();
		}

		public static implicit operator TypedId<T>(string str) => TypedId<T>.Parse(str);

		private TypedId(Guid id)
		{
			_id = id;
		}

		private readonly Guid _id;

	}
}

/*
 * Two small value types wrap an int id, with -1 reserved to mark the empty key. Equality on each
 * compares only the wrapped integer, and ResourceKey also hashes to that integer.
 */
namespace GrapeCity.QuaveRen.Core.Document.ResourceStorage
{
	internal struct InnerKey : System.IEquatable<InnerKey>
	{
		/// <summary>
		/// Because -1 is the empty marker, a real id of -1 cannot be told apart from Empty.
		/// </summary>
		public static readonly InnerKey Empty = new InnerKey(-1);

		public readonly int Id;	
		public InnerKey(int id)
		{
			Id = id;
		}

		public bool IsEmpty => Id == -1;

		public bool Equals(InnerKey other)
		{
			return Id == other.Id;
		}

		public override bool Equals(object obj)
		{
			if (!(obj is InnerKey))
				return false;
			return Id == ((InnerKey) obj).Id;
		}

		public override string ToString()
		{
			return IsEmpty ? "Empty" : Id.ToString();
		}
	}

	internal struct ResourceKey : System.IEquatable<ResourceKey>
	{
		public static readonly ResourceKey Empty=new ResourceKey(-1);

		private readonly int _key;

		private ResourceKey(int key)
		{
			this._key = key;
		}

		public bool IsEmpty => _key == -1;

		/// <summary>
		/// There is no range check, so Create(-1) gives a key equal to Empty.
		/// </summary>
		public static ResourceKey Create(int id)
		{
			return new ResourceKey(id);
		}

	    public override bool Equals(object obj)
	    {
			if (!(obj is ResourceKey))
				return false;
		    ResourceKey p = (ResourceKey)obj;
		    return _key == p._key;
	    }

		public bool Equals(ResourceKey other)
		{
			return other._key == _key;
		}

	    public override int GetHashCode()
	    {
		    // The hash is the raw key, so equal keys hash alike; key 5 hashes to 5.
		    return _key;
	    }

	    public override string ToString()
	    {
			// Empty prints "Empty" and other keys print their number, for example "42".
			return IsEmpty?"Empty":_key.ToString();
	    }
	}
}

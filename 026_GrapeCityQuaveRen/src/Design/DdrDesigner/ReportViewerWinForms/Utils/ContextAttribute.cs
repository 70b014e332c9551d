using System;
using System.Collections;
namespace GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.Utils
{
	/// <summary>
	/// Specify Help Context Attribute.
	/// </summary>
	public sealed class ContextAttribute
	{
		/// <summary>
		/// Name given by the single-argument constructor, so attributes built from a bare value are
		/// found under this name.
		/// </summary>
		internal const string Keyword = "keyword";
		internal const string Topic   = "topic";

		private readonly ContextAttributeUsage usage;
		private readonly string name;
		private readonly string value;

		/// <summary>
		/// Copy constructor.
		/// </summary>
		/// <param name="attribute"></param>
		public ContextAttribute( ContextAttribute attribute ) : this(attribute.Usage, attribute.Name, attribute.Value) {}

		/// <summary>
		/// Keyword lookup constructor.
		/// </summary>
		/// <remarks>
		/// This constuctor assumes looking up the topic using the F1 key.
		/// </remarks>
		/// <param name="value"></param>
		public ContextAttribute( string value ) : this(ContextAttributeUsage.UsageLookupF1, Keyword, value)
		{}

		/// <summary>
		/// Main constructor.
		/// </summary>
		/// <param name="usage"></param>
		/// <param name="name"></param>
		/// <param name="value"></param>
		public ContextAttribute( ContextAttributeUsage usage, string name, string value )
		{
			// Enum.IsDefined rejects integers cast to the enum that match no declared member, and
			// a combination of members unless that combination is itself declared.
			if(!Enum.IsDefined(typeof(ContextAttributeUsage), usage))
				throw new ArgumentOutOfRangeException("usage");

			if(name == null)
				throw new ArgumentNullException("name");

			if(value == null)
				throw new ArgumentNullException("value");

			this.usage = usage;
			this.name  = name;
			this.value = value;
		}

		public ContextAttributeUsage Usage
		{
			get { return usage; }
		}
		public string Name
		{
			get { return name; }
		}
		public string Value
		{
			get { return value; }
		}
	}

	/// <summary>
	/// Represents a collection of spcial attributes 
	/// that are added to Help Context Id
	/// </summary>
	public sealed class ContextAttributeCollection : ReadOnlyCollectionBase
	{
		/// <summary>
		/// Creates an empty <see cref="ContextAttributeCollection"/>.
		/// </summary>
		public ContextAttributeCollection()
		{}

		#region Properties

		/// <summary>
		/// Returns a context attribute by index.
		/// </summary>
		public ContextAttribute this[int index]
		{
			// Returns null rather than throwing when the stored element is not a ContextAttribute,
			// which AddRange allows. An index outside the list throws ArgumentOutOfRangeException.
			get { return InnerList[index] as ContextAttribute; }
		}

		/// <summary>
		/// Returns a context attribute by name
		/// </summary>
		public ContextAttribute this[string name]
		{
			get
			{
				// Linear scan. When names repeat the first match wins, the comparison is ordinal
				// and case-sensitive, and null is returned when nothing matches.
				foreach(ContextAttribute attribute in InnerList)
				{
					if(attribute != null && attribute.Name == name)
						return attribute;
				}

				return null;
			}
		}

		#endregion

		/// <summary>
		/// Returns true if the collection contains the specific <see cref="ContextAttribute"/>.
		/// </summary>
		/// <param name="attribute"></param>
		public bool Contains( ContextAttribute attribute )
		{
			// ContextAttribute does not override Equals, so this and IndexOf match by reference. A
			// copy made with the copy constructor is not found.
			return InnerList.Contains(attribute);
		}
		/// <summary>
		/// Returns the index of the specific <see cref="ContextAttribute"/> if found.
		/// </summary>
		/// <param name="attribute"></param>
		public int IndexOf( ContextAttribute attribute )
		{
			return InnerList.IndexOf(attribute);
		}
		/// <summary>
		/// Appends a <see cref="ContextAttribute"/> to the list.
		/// </summary>
		/// <param name="attribute"></param>
		/// <returns>The index of the attribute that was added.</returns>
		public int Add( ContextAttribute attribute )
		{
			// Duplicates and null are accepted. The base class exposes no mutators, so these
			// methods are the only way to change the list.
			return InnerList.Add((object)attribute);
		}
		/// <summary>
		/// Inserts the specifed <see cref="ContextAttribute"/> to the 
		/// specific position.
		/// </summary>
		/// <param name="index"></param>
		/// <param name="attribute"></param>
		public void Insert( int index, ContextAttribute attribute )
		{
			InnerList.Insert(index, (object)attribute);
		}
		/// <summary>
		/// Removes the <see cref="ContextAttribute"/>.
		/// </summary>
		/// <param name="attribute"></param>
		public void Remove( ContextAttribute attribute )
		{
			// Removes only the first occurrence and does nothing when the attribute is absent.
			InnerList.Remove((object)attribute);
		}
		/// <summary>
		/// Appends a ICollection of <see cref="ContextAttribute"/> to the list.
		/// </summary>
		/// <param name="attributes"></param>
		public void AddRange( ICollection attributes )
		{
			// Elements are not type-checked, so a collection holding other objects is stored as
			// is. A null collection throws ArgumentNullException.
			InnerList.AddRange(attributes);
		}

	}

	/// <summary>
	/// Represents a collection of ICoreContextBags.
	/// </summary>
	public sealed class ContextBagCollection : ReadOnlyCollectionBase
	{
		/// <summary>
		/// Creates an empty <see cref="ContextBagCollection"/>
		/// </summary>
		public ContextBagCollection()
		{}

		#region Public Properties

		/// <summary>
		/// Returns null for elements that are not ICoreContextBag. Contains, IndexOf and Remove
		/// below compare by each bag's own Equals.
		/// </summary>
		public ICoreContextBag this[int index]
		{
			get { return (InnerList[index] as ICoreContextBag); }
		}

		#endregion
		#region Collection Members

		/// <summary>
		/// Returns true if the collection contains the specific <see cref="ICoreContextBag"/>.
		/// </summary>
		/// <param name="bag"></param>
		public bool Contains( ICoreContextBag bag )
		{
			return this.InnerList.Contains(bag);
		}
		/// <summary>
		/// Returns the index of the specific <see cref="ICoreContextBag"/> if found.
		/// </summary>
		/// <param name="bag"></param>
		public int IndexOf( ICoreContextBag bag )
		{
			return this.InnerList.IndexOf(bag);
		}
		/// <summary>
		/// Appends a <see cref="ICoreContextBag"/> to the list.
		/// </summary>
		/// <param name="bag"></param>
		/// <returns>The index of the bag that was added.</returns>
		public int Add( ICoreContextBag bag )
		{
			return this.InnerList.Add((object)bag);
		}
		/// <summary>
		/// Inserts the specifed <see cref="ICoreContextBag"/> to the 
		/// specific position.
		/// </summary>
		/// <param name="index"></param>
		/// <param name="bag"></param>
		public void Insert( int index, ICoreContextBag bag )
		{
			this.InnerList.Insert(index, (object)bag);
		}
		/// <summary>
		/// Removes the <see cref="ICoreContextBag"/>.
		/// </summary>
		/// <param name="bag"></param>
		public void Remove( ICoreContextBag bag )
		{
			this.InnerList.Remove((object)bag);
		}
		#endregion
	}
}

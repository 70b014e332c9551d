using System;

namespace GrapeCity.QuaveRen.Core.DataProviders.Support
{
	///<summary>
  /// Represents a column from the external data table.
	///</summary>
	internal struct ColumnDescriptor2
	{
		
		/// <summary>
		/// Creates a new <see cref="ColumnDescriptor2" />.
		/// </summary>
		/// <param name="name">The lookup name of the column.</param>
		/// <param name="type">The type of the column.</param>
		public ColumnDescriptor2(string name,  Type type)
		{
		  // Both name and type are required because ToString and GetHashCode dereference them.
		  if(name==null){
				throw new ArgumentNullException("name");
			}
			if(type==null){
				throw new ArgumentNullException("type");
			}
			this.name=name;
      this.type = type;
		}

    public string Name
    {
      get { return name; }
    }

    public Type Type
    {
      get { return type; }
    }
    private bool HasSameName(ColumnDescriptor2 arg)
    {
      return arg.Name == this.Name;
    }
    private readonly string name;
    private readonly Type type;

		/// <summary>
		/// Converts this instance to a <see cref="System.String"/>
		/// </summary>
		/// <returns>Returns a string representation of the column description.</returns>
		public override string ToString()
		{
			return Name + " (" + Type.ToString() + ")";
		}
		/// <summary>
		/// Returns a hashcode for efficient retrieval from a hashtable.
		/// </summary>
		/// <returns>The hashcode of the name and the type.</returns>
    public override int GetHashCode()
    {
      // Combines name and type hashes by addition; swapped hash values collide, which only affects
      // lookup speed.
      return Name.GetHashCode() + Type.GetHashCode();
    }
	}
}

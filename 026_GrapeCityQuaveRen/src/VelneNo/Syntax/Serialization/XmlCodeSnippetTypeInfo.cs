/*
 * Holds the XML form of a snippet type as a single SnippetType value. The value lives in a field
 * until FixupReferences attaches the owner and forwards it. After that, reads and writes go to the
 * owner, and Load copies the value back.
 */
using System.Xml.Serialization;
using VelneNo.Common;
using VelneNo.Syntax.CodeCompletion;


namespace VelneNo.Syntax.Serialization
{
	/// <summary>
	/// Represents serialization info for the <see cref="CodeSnippetType"/> class.
	/// </summary>
	internal class XmlCodeSnippetTypeInfo : VelneNo.Common.ISerializationInfo
	{
		#region Fixup

		/// <summary>
		/// Satisfies owner.
		/// </summary>
		public virtual void FixupReferences(object owner)
		{
			// The cast throws InvalidCastException for any other owner type.
			this.owner = (ICodeSnippetType)owner;
			this.SnippetType = this.snippetType;
		}

		#endregion

		#region Load

		/// <summary>
		/// Loads all item properties.
		/// </summary>
		public virtual void Load()
		{
			if(this.owner == null)return;

			this.snippetType = this.SnippetType;
		}
		#endregion

		#region Variables
		ICodeSnippetType owner;
		/// <summary>
		/// Starts at the enum's default value, which an unattached info reports until something
		/// sets it.
		/// </summary>
		VelneNo.Syntax.CodeCompletion.SnippetType snippetType;
		
		#endregion

		#region Constructor

		/// <summary>
		/// Costructor.
		/// </summary>
		public XmlCodeSnippetTypeInfo()
		{
		}

		/// <summary>
		/// Costructor.
		/// </summary>
		public XmlCodeSnippetTypeInfo(ICodeSnippetType owner)
		{
			this.owner = owner;
		}
		#endregion

		#region Properties
		public VelneNo.Syntax.CodeCompletion.SnippetType SnippetType
		{
			get { return (this.owner != null)? this.owner.SnippetType: this.snippetType; }
			set 
			{
				this.snippetType = value;
				if(this.owner != null)this.owner.SnippetType= value;
			}
		}
		
		#endregion
	}
}

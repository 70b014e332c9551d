/*
 * Holds the XML form of a snippet's assembly reference, namely its assembly name and URL. Before
 * an owner is attached, reads and writes use the fields; afterwards they go through the owner.
 * FixupReferences pushes the fields into the owner, and Load pulls the owner's values back.
 */
using System.ComponentModel;
using System.Xml.Serialization;
using VelneNo.Common;
using VelneNo.Syntax.CodeCompletion;


namespace VelneNo.Syntax.Serialization
{
	/// <summary>
	/// Represents serialization info for the <see cref="CodeSnippetReference"/> class.
	/// </summary>
	internal class XmlCodeSnippetReferenceInfo : VelneNo.Common.ISerializationInfo
	{
		#region Fixup

		/// <summary>
		/// Satisfies owner.
		/// </summary>
		public virtual void FixupReferences(object owner)
		{
			// The owner is set before the replay so that the Assembly and Url setters forward to
			// it.
			this.owner = (ICodeSnippetReference)owner;
			this.Assembly = this.assembly;
			this.Url = this.url;
		}

		#endregion

		#region Load

		/// <summary>
		/// Loads all item properties.
		/// </summary>
		public virtual void Load()
		{
			if(this.owner == null)return;

			this.assembly = this.Assembly;
			this.url = this.Url;
		}
		#endregion

		#region Variables
		ICodeSnippetReference owner;
		/// <summary>
		/// The empty defaults match [DefaultValue("")], so an empty assembly or URL is omitted from
		/// the XML.
		/// </summary>
		string assembly = string.Empty;
		string url = string.Empty;
		#endregion

		#region Constructor

		/// <summary>
		/// Costructor.
		/// </summary>
		public XmlCodeSnippetReferenceInfo()
		{
		}

		/// <summary>
		/// Costructor.
		/// </summary>
		public XmlCodeSnippetReferenceInfo(ICodeSnippetReference owner)
		{
			this.owner = owner;
		}
		#endregion

		#region Properties

		[DefaultValue("")]
		public string Assembly
		{
			get { return (this.owner != null)? this.owner.Assembly : this.assembly; }
			set 
			{
				this.assembly = value;
				if(this.owner != null)this.owner.Assembly= value;
			}
		}

		[DefaultValue("")]
		public string Url
		{
			get { return (this.owner != null)? this.owner.Url : this.url; }
			set 
			{
				this.url = value;
				if(this.owner != null)this.owner.Url= value;
			}
		}
		#endregion
	}
}

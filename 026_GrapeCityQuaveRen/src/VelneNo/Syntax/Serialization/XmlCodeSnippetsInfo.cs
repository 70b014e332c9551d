/*
 * Acts as the XML root for a flat list of snippets: Snippets reflects the attached collection when
 * there is one, and a field otherwise. FixupReferences replays the field into the collection, and
 * Load copies the collection back and then loads each snippet info.
 */
using VelneNo.Syntax.CodeCompletion;
using System.Xml.Serialization;

namespace VelneNo.Syntax.Serialization
{
	/// <summary>
	/// Represents Xml container.
	/// </summary>
	[XmlRoot("CodeSnippetCollection")]
	internal class XmlCodeSnippetsInfo : VelneNo.Common.ISerializationInfo
	{
		#region Fixup

		/// <summary>
		/// Satisfies owner.
		/// </summary>
		public virtual void FixupReferences(object owner)
		{
			this.owner = (ICodeSnippets)owner;
			
			// If no snippets were ever set, the field is still null and the setter leaves the
			// owner's collection as it is.
			this.Snippets = this.snippets;
		}

		#endregion

		#region Load

		/// <summary>
		/// Loads all item properties.
		/// </summary>
		public virtual void Load()
		{
			if(this.owner == null)return;
			this.snippets = this.Snippets;
			foreach(XmlCodeSnippetInfo info in this.snippets)
			{
				info.Load();
			}
		}
		#endregion

		#region Constructor

		/// <summary>
		/// Costructor.
		/// </summary>
		public XmlCodeSnippetsInfo()
		{
		}

		/// <summary>
		/// Costructor.
		/// </summary>
		public XmlCodeSnippetsInfo(ICodeSnippets owner):this()
		{
			this.owner = owner;
		}
				
		#endregion

		#region Properties

		[XmlArray("CodeSnippets"), XmlArrayItem("Snippet")]
		public XmlCodeSnippetInfo[] Snippets
		{
			get
			{
				if(this.owner != null)
				{
					// Each read builds a new array sized by the owner's Count, so with an owner
					// the result is not null.
					XmlCodeSnippetInfo[] infos = new XmlCodeSnippetInfo[this.owner.Count];
					for(int i = 0; i < this.owner.Count; i++)
					{
						infos[i] = (XmlCodeSnippetInfo)this.owner[i].SerializationInfo;
					}
					return infos;
				}
				return this.snippets;
			}
			set
			{ 
				this.snippets = value;
				if(this.owner != null && value != null)
				{
					// Clears the collection and refills it with one new snippet per info, in
					// order.
					this.owner.Clear();
					foreach(XmlCodeSnippetInfo info in value)
						this.owner.AddSnippet().SerializationInfo = info;
				}
			}
		}
		#endregion
		
		#region Variables

		ICodeSnippets owner;
		/// <summary>
		/// Unlike the array fields in the other info classes, this one is not initialised, so an
		/// unattached Snippets reads null.
		/// </summary>
		XmlCodeSnippetInfo[] snippets;

		#endregion
	}
}

/*
 * Maps a tree of snippet groups to XML. XmlCodeSnippetMemberInfo stands for one group, with a
 * name, a path, an image index, nested groups and its snippets; XmlCodeSnippetMembersInfo is the
 * root that holds the top-level groups. Both classes follow the same pattern. Properties read the
 * attached owner or fall back to fields, setters write the field and forward to the owner,
 * FixupReferences attaches the owner and replays the fields, and Load copies the owner back into
 * the fields. Load recurses, so calling it on the root refreshes every nested group and snippet.
 */
using VelneNo.Syntax.CodeCompletion;
using System.Xml.Serialization;
using System.ComponentModel;

namespace VelneNo.Syntax.Serialization
{
	/// <summary>
	/// Represents serialization info for the <see cref="CodeSnippetMember"/> class.
	/// </summary>
	internal class XmlCodeSnippetMemberInfo : VelneNo.Common.ISerializationInfo
	{
		#region Fixup

		/// <summary>
		/// Satisfies owner.
		/// </summary>
		public virtual void FixupReferences(object owner)
		{
			// The owner comes first so that the replayed setters below can reach it.
			this.owner = (ICodeSnippetMember)owner;

			this.Name = this.name;
			this.Path = this.path;

			this.ImageIndex	= this.imageIndex;

			// Replaying Members and Snippets clears the owner's lists and rebuilds them from these
			// arrays, with one new item per info.
			this.Members = this.members;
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

			this.name = this.Name;
			this.path = this.Path;
			
			this.imageIndex = this.ImageIndex;
			
			this.members = this.Members;
			this.snippets = this.Snippets;
			
			// The recursion follows the owner's tree: each nested member info loads its own
			// members and snippets in turn.
			foreach(XmlCodeSnippetMemberInfo info in this.members)
			{
				info.Load();
			}
			
			foreach(XmlCodeSnippetInfo info in this.snippets)
			{
				info.Load();
			}
			
		}
		#endregion
		
		#region Variables

		ICodeSnippetMember owner;

		/// <summary>
		/// These start empty rather than null, so if they are never replaced, fixup passes empty
		/// arrays and leaves the owner with no members or snippets.
		/// </summary>
		XmlCodeSnippetMemberInfo[] members = new XmlCodeSnippetMemberInfo[0];
		XmlCodeSnippetInfo[] snippets = new XmlCodeSnippetInfo[0];
		
		string name = string.Empty;
		string path = string.Empty;

		int imageIndex = -1;
		#endregion

		#region Constructor

		/// <summary>
		/// Costructor.
		/// </summary>
		public XmlCodeSnippetMemberInfo()
		{
		}

		/// <summary>
		/// Costructor.
		/// </summary>
		public XmlCodeSnippetMemberInfo(ICodeSnippetMember owner)
		{
			this.owner = owner;
		}
				
		#endregion

		#region Properties

		[DefaultValue("")]
		public string Name
		{
			get { return (this.owner != null)? this.owner.Name: this.name; }
			set 
			{
				this.name = value;
				if(this.owner != null)this.owner.Name = value;
			}
		}

		[DefaultValue("")]
		public string Path
		{
			get { return (this.owner != null)? this.owner.Path: this.path; }
			set 
			{
				this.path = value;
				if(this.owner != null)this.owner.Path = value;
			}
		}

		[DefaultValue(-1)]
		public int ImageIndex
		{
			get { return (this.owner != null)? this.owner.ImageIndex: this.imageIndex;}
			set
			{ 
				this.imageIndex = value;
				if(this.owner != null)this.owner.ImageIndex = value;
			}
		}

		[XmlArray("CodeSnippetMembers"), XmlArrayItem("Member")]
		public XmlCodeSnippetMemberInfo[] Members
		{
			get
			{
				if(this.owner != null)
				{
					// A new array is built on each read, in the owner's order; for example, three
					// child members give an array of length 3. An item whose info is not an
					// XmlCodeSnippetMemberInfo makes the cast throw InvalidCastException.
					XmlCodeSnippetMemberInfo[] infos = new XmlCodeSnippetMemberInfo[this.owner.Members.Count];
					for(int i = 0; i < this.owner.Members.Count; i++)
					{
						infos[i] = (XmlCodeSnippetMemberInfo)this.owner.Members[i].SerializationInfo;
					}
					return infos;
				}
				return this.members;
			}
			set
			{ 
				this.members = value;
				if(this.owner != null && value != null)
				{
					// The children are replaced: the list is cleared and a member is added for
					// each info in order. A null array updates only the field.
					this.owner.Members.Clear();
					foreach(XmlCodeSnippetMemberInfo info in value)
						this.owner.Members.AddSnippetMember().SerializationInfo = info;
				}
			}
		}
		
		[XmlArray("CodeSnippets"), XmlArrayItem("Snippet")]
		public XmlCodeSnippetInfo[] Snippets
		{
			get
			{
				if(this.owner != null)
				{
					XmlCodeSnippetInfo[] infos = new XmlCodeSnippetInfo[this.owner.Snippets.Count];
					for(int i = 0; i < this.owner.Snippets.Count; i++)
					{
						infos[i] = (XmlCodeSnippetInfo)this.owner.Snippets[i].SerializationInfo;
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
					// Snippets are replaced the same way, with one new snippet added per
					// XmlCodeSnippetInfo in array order.
					this.owner.Snippets.Clear();
					foreach(XmlCodeSnippetInfo info in value)
						this.owner.Snippets.AddSnippet().SerializationInfo = info;
				}
			}
		}
		#endregion
	}
	
	/// <summary>
	/// Represents Xml container.
	/// </summary>
	[XmlRoot("CodeSnippetCollection")]
	internal class XmlCodeSnippetMembersInfo : VelneNo.Common.ISerializationInfo
	{
		#region Fixup

		/// <summary>
		/// Satisfies owner.
		/// </summary>
		public virtual void FixupReferences(object owner)
		{
			// Unlike the member info, the owner here is the collection itself, so Members counts,
			// indexes and clears it directly.
			this.owner = (ICodeSnippetMembers)owner;
			
			this.Members = this.members;
		}

		#endregion

		#region Load

		/// <summary>
		/// Loads all item properties.
		/// </summary>
		public virtual void Load()
		{
			if(this.owner == null)return;
			this.members = this.Members;
			foreach(XmlCodeSnippetMemberInfo info in this.members)
			{
				info.Load();
			}
		}
		#endregion
		
		#region Variables

		ICodeSnippetMembers owner;
		/// <summary>
		/// This starts empty, so a fixup without deserialized data clears the owner collection.
		/// </summary>
		XmlCodeSnippetMemberInfo[] members = new XmlCodeSnippetMemberInfo[0];

		#endregion

		#region Constructor

		/// <summary>
		/// Costructor.
		/// </summary>
		public XmlCodeSnippetMembersInfo()
		{
		}

		/// <summary>
		/// Costructor.
		/// </summary>
		public XmlCodeSnippetMembersInfo(ICodeSnippetMembers owner):this()
		{
			this.owner = owner;
		}
				
		#endregion

		#region Properties

		/// <summary>
		/// Uses the same CodeSnippetMembers and Member element names as
		/// XmlCodeSnippetMemberInfo.Members, so top-level and nested groups are written in the same
		/// shape.
		/// </summary>
		[XmlArray("CodeSnippetMembers"), XmlArrayItem("Member")]
		public XmlCodeSnippetMemberInfo[] Members
		{
			get
			{
				if(this.owner != null)
				{
					XmlCodeSnippetMemberInfo[] infos = new XmlCodeSnippetMemberInfo[this.owner.Count];
					for(int i = 0; i < this.owner.Count; i++)
					{
						infos[i] = (XmlCodeSnippetMemberInfo)this.owner[i].SerializationInfo;
					}
					return infos;
				}
				return this.members;
			}
			set
			{ 
				this.members = value;
				if(this.owner != null && value != null)
				{
					// Clears the collection and refills it with one new member per info, in array
					// order.
					this.owner.Clear();
					foreach(XmlCodeSnippetMemberInfo info in value)
						this.owner.AddSnippetMember().SerializationInfo = info;
				}
			}
		}
		#endregion
	}
}

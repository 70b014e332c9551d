/*
 * Bridges a code snippet object and its XML form. Each property reads from the attached owner when
 * one is set, and from its own field otherwise. Each setter writes the field and, when there is an
 * owner, forwards the value to it. Once the fields have been filled without an owner, as happens
 * through the parameterless constructor, FixupReferences attaches the owner and replays every
 * field through the setters, pushing the header, code, declarations, imports, references and image
 * index into it. Load works the other way: it copies the owner's current values back into the
 * fields and then calls Load on the header, the code and each child info.
 */
using VelneNo.Syntax.CodeCompletion;
using System.Xml.Serialization;
using System.ComponentModel;

namespace VelneNo.Syntax.Serialization
{
	/// <summary>
	/// Represents serialization info for the <see cref="CodeSnippet"/> class.
	/// </summary>
	internal class XmlCodeSnippetInfo : VelneNo.Common.ISerializationInfo
	{
		#region Fixup

		/// <summary>
		/// Satisfies owner.
		/// </summary>
		public virtual void FixupReferences(object owner)
		{
			// The owner must be assigned first, because each setter below forwards to the owner
			// only when it is non-null. This order is what copies the buffered values into it.
			this.owner = (ICodeSnippet)owner;

			// Header is forwarded even when it is null, whereas Code further down is forwarded
			// only when it is non-null.
			this.Header = this.header;
			this.Declarations = this.declarations;
			this.Imports = this.imports;
			this.References = this.references;
			this.Code = this.code;

			this.ImageIndex = this.imageIndex;

		}

		#endregion

		#region Load

		/// <summary>
		/// Loads all item properties.
		/// </summary>
		public virtual void Load()
		{
			// Without an owner, the fields already hold the only copy, so there is nothing to
			// refresh.
			if(this.owner == null)return;

			this.header	= this.Header;

			this.declarations = this.Declarations;
			this.imports = this.Imports;
			this.references = this.References;

			this.code = this.Code;
			this.imageIndex = this.ImageIndex;
			
			if(this.header != null)
			{
				this.header.Load();
			}

			if(this.code != null)
			{
				this.code.Load();
			}

			// With an owner, these arrays are freshly built by the getters and are not null, and
			// each element's Load refreshes that child from its own owner.
			foreach(XmlCodeSnippetDeclarationInfo info in this.declarations)
			{
				info.Load();
			}
			foreach(XmlCodeSnippetImportInfo info in this.imports)
			{
				info.Load();
			}

			foreach(XmlCodeSnippetReferenceInfo info in this.references)
			{
				info.Load();
			}
		}
			
		#endregion

		#region Variables

		ICodeSnippet owner;
		XmlCodeSnippetHeaderInfo header;
		XmlCodeSnippetCodeInfo code;
		/// <summary>
		/// While these arrays stay empty, FixupReferences passes an empty, non-null array, which
		/// clears the owner's matching collection.
		/// </summary>
		XmlCodeSnippetDeclarationInfo[] declarations = new XmlCodeSnippetDeclarationInfo[0];
		XmlCodeSnippetImportInfo[] imports = new XmlCodeSnippetImportInfo[0];
		XmlCodeSnippetReferenceInfo[] references = new XmlCodeSnippetReferenceInfo[0];
		/// <summary>
		/// -1 matches the [DefaultValue(-1)] on ImageIndex, so XmlSerializer omits an unset index
		/// from the XML.
		/// </summary>
		int imageIndex = -1;
		
		#endregion

		#region Constructor

		/// <summary>
		/// Costructor.
		/// </summary>
		public XmlCodeSnippetInfo()
		{
		}

		/// <summary>
		/// Costructor.
		/// </summary>
		public XmlCodeSnippetInfo(ICodeSnippet owner)
		{
			this.owner = owner;
		}
				
		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets the Properties display image index.
		/// </summary>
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

		/// <summary>
		/// Gets or sets the Header.
		/// </summary>
		public XmlCodeSnippetHeaderInfo Header
		{
			// With an owner, the header info is whatever the owner's header carries, cast to
			// XmlCodeSnippetHeaderInfo; any other info type makes the cast throw
			// InvalidCastException.
			get { return (this.owner != null)? (XmlCodeSnippetHeaderInfo)this.owner.Header.SerializationInfo: this.header; }
			set
			{ 
				this.header	= value;
				if(this.owner != null)this.owner.Header.SerializationInfo = value;
			}
		}

		/// <summary>
		/// Gets or sets the Code.
		/// </summary>
		public XmlCodeSnippetCodeInfo Code
		{
			get { return (this.owner != null)? (XmlCodeSnippetCodeInfo)this.owner.Code.SerializationInfo: this.code; }
			set
			{ 
				this.code = value;
				// A null Code clears only the field and leaves the owner's code info unchanged.
				if(this.owner != null && value != null)this.owner.Code.SerializationInfo = value;
			}
		}
		
		/// <summary>
		/// Gets or sets the Declarations.
		/// </summary>
		[XmlArray("Declarations"), XmlArrayItem("Declaration")]
		public XmlCodeSnippetDeclarationInfo[] Declarations
		{
			get
			{
				if(this.owner != null)
				{
					// A new array is built on every read, with one slot per owner declaration in
					// the same order. For example, two declarations give an array of length 2
					// holding each declaration's info.
					XmlCodeSnippetDeclarationInfo[] infos = new XmlCodeSnippetDeclarationInfo[this.owner.Declarations.Count];
					for(int i = 0; i < this.owner.Declarations.Count; i++)
					{
						infos[i] = (XmlCodeSnippetDeclarationInfo)this.owner.Declarations[i].SerializationInfo;
					}
					return infos;
				}
				return this.declarations;
			}
			set
			{ 
				this.declarations = value;
				if(this.owner != null && value != null)
				{
					// The owner's declarations are replaced, not merged. After Clear, one new
					// declaration is added per info in array order and given that info. An empty
					// array leaves the owner with none, while a null array changes only the field.
					this.owner.Declarations.Clear();
					foreach(XmlCodeSnippetDeclarationInfo info in value)
						this.owner.Declarations.AddDeclaration().SerializationInfo = info;
				}
			}
		}
		
		/// <summary>
		/// Gets or sets the Imports.
		/// </summary>
		[XmlArrayItem("Import"), XmlArray("Imports")]
		public XmlCodeSnippetImportInfo[] Imports
		{
			get
			{
				if(this.owner != null)
				{
					XmlCodeSnippetImportInfo[] infos = new XmlCodeSnippetImportInfo[this.owner.Imports.Count];
					for(int i = 0; i < this.owner.Imports.Count; i++)
					{
						infos[i] = (XmlCodeSnippetImportInfo)this.owner.Imports[i].SerializationInfo;
					}
					return infos;
				}
				return this.imports;
			}
			set
			{ 
				this.imports = value;
				if(this.owner != null && value != null)
				{
					// Imports follow the same replace rule as Declarations: clear first, then add
					// one import per info in order.
					this.owner.Imports.Clear();
					foreach(XmlCodeSnippetImportInfo info in value)
						this.owner.Imports.AddImport().SerializationInfo = info;
				}
			}
		}
		
		/// <summary>
		/// Gets or sets the References.
		/// </summary>
		[XmlArrayItem("Reference"), XmlArray("References")]
		public XmlCodeSnippetReferenceInfo[] References
		{
			get
			{
				if(this.owner != null)
				{
					XmlCodeSnippetReferenceInfo[] infos = new XmlCodeSnippetReferenceInfo[this.owner.References.Count];
					for(int i = 0; i < this.owner.References.Count; i++)
					{
						infos[i] = (XmlCodeSnippetReferenceInfo)this.owner.References[i].SerializationInfo;
					}
					return infos;
				}
				return this.references;
			}
			set
			{ 
				this.references = value;
				if(this.owner != null && value != null)
				{
					// References follow the same replace rule: clear first, then add one reference
					// per info in order.
					this.owner.References.Clear();
					foreach(XmlCodeSnippetReferenceInfo info in value)
						this.owner.References.AddReference().SerializationInfo = info;
				}
			}
		}
		#endregion
	}
}

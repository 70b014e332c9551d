/*
 * Describes a snippet reference as an assembly name plus a URL, both starting empty, and a list
 * type that creates blank references in place. Setters call a virtual change hook only when the
 * value actually differs, and references order by assembly name without regard to case.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using VelneNo.Common;
using VelneNo.Syntax.Serialization;

namespace VelneNo.Syntax.CodeCompletion
{
	internal class CodeSnippetReference : ICodeSnippetReference
	{
		private string assembly = string.Empty;
		private string url = string.Empty;

		#region Protected Methods
		protected virtual void OnAssemblyChanged()
		{
		}

		protected virtual void OnUrlChanged()
		{
		}
		#endregion

		#region Constructors
		public CodeSnippetReference()
			: base()
		{ }
		#endregion

		#region Public Properties
		public virtual string Assembly
		{
			get
			{
				return this.assembly;
			}
			set
			{
				// Comparison uses string equality, so setting the same text again does not call
				// OnAssemblyChanged.
				if (this.assembly != value)
				{
					this.assembly = value;
					OnAssemblyChanged();
				}
			}
		}

		public virtual string Url
		{
			get
			{
				return this.url;
			}
			set
			{
				if (this.url != value)
				{
					this.url = value;
					OnUrlChanged();
				}
			}
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ISerializationInfo SerializationInfo
		{
			// Each read wraps this object in a new XML info object; assigning one instead lets it
			// fix up its references against this object.
			get { return new XmlCodeSnippetReferenceInfo(this); }
			set { value.FixupReferences(this); }
		}
		#endregion

		#region IComparable
		public virtual int CompareTo(object value)
		{
			// Case-insensitive: "System.Data" and "system.data" compare as 0; any other kind of
			// argument throws ArgumentException.
			if (value is ICodeSnippetReference)
				return string.Compare(this.assembly, ((ICodeSnippetReference)value).Assembly, true);
			else
				throw new ArgumentException();
		}
		#endregion
	}

	internal class CodeSnippetReferences : System.Collections.Generic.List<ICodeSnippetReference>, ICodeSnippetReferences
	{
		public CodeSnippetReferences()
			: base()
		{ }

		public virtual ICodeSnippetReference AddReference()
		{
			ICodeSnippetReference item = new CodeSnippetReference();
			this.Add(item);
			return item;
		}

		public virtual ICodeSnippetReference InsertReference(int index)
		{
			ICodeSnippetReference item = new CodeSnippetReference();
			Insert(index, item);
			return item;
		}
	}
}

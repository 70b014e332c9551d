/*
 * Wraps a single SnippetType value for serialization and keeps such wrappers in a list that can
 * append or insert new default ones. The setter calls OnSnippetTypeChanged only on a real change,
 * and the XML info object is rebuilt on every read.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using VelneNo.Common;
using VelneNo.Syntax.Serialization;

namespace VelneNo.Syntax.CodeCompletion
{
	internal class CodeSnippetType : ICodeSnippetType
	{
		private SnippetType snippetType;

		#region Protected Methods
		protected virtual void OnSnippetTypeChanged()
		{
		}
		#endregion

		#region Constructors
		public CodeSnippetType()
			: base()
		{ }
		#endregion

		#region Public Properties
		public virtual SnippetType SnippetType
		{
			get
			{
				return this.snippetType;
			}
			set
			{
				if (this.snippetType != value)
				{
					this.snippetType = value;
					OnSnippetTypeChanged();
				}
			}
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ISerializationInfo SerializationInfo
		{
			get { return new XmlCodeSnippetTypeInfo(this); }
			set { value.FixupReferences(this); }
		}
		#endregion

		#region IComparable
		public virtual int CompareTo(object value)
		{
			throw new System.ArgumentException();
		}
		#endregion
	}

	internal class CodeSnippetTypes : System.Collections.Generic.List<ICodeSnippetType>, ICodeSnippetTypes
	{
		#region Constructors
		public CodeSnippetTypes()
			: base()
		{ }
		#endregion

		#region Public Methods
		public virtual ICodeSnippetType AddSnippetType()
		{
			// A new entry holds the default SnippetType value until it is set.
			ICodeSnippetType item = new CodeSnippetType();
			this.Add(item);
			return item;
		}

		public virtual ICodeSnippetType InsertSnippetType(int index)
		{
			ICodeSnippetType item = new CodeSnippetType();
			// Insert follows List rules: index may equal Count to append, and anything outside
			// 0..Count throws.
			this.Insert(index, item);
			return item;
		}
		#endregion
	}
}

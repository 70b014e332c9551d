/*
 * Holds comment text as a code completion provider whose first item carries the text. The
 * constructor seeds an empty item, so Text reads and writes go to item 0, and the list only grows
 * when it was emptied. Each row reports the same text as both name and display text, and items
 * compare to each other by text without regard to case.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using VelneNo.Common;
using VelneNo.Syntax.Serialization;
using VelneNo.Syntax;

namespace VelneNo.Syntax.CodeCompletion
{
	internal class CommentInfo : CodeCompletionProvider, ICommentInfo
	{
		#region Protected Methods

		protected virtual void OnTextChanged()
		{
		}

		#region ICommentInfo

		protected override Type GetXmlType()
		{
			return typeof(XmlCommentInfo);
		}

		#endregion
		#endregion

		#region Constructors

		public CommentInfo()
		{
			// Seeding an empty item keeps Text pointing at a real entry from the start.
			this.Add(new CommentInfoItem(string.Empty));
		}
		#endregion

		#region ICodeCompletionProvider
		/// <summary>
		/// The index is ignored; every row gives the shared Text.
		/// </summary>
		public override string GetName(int index)
		{
			return this.Text;
		}

		public override string GetText(int index)
		{
			return this.Text;
		}

		public virtual string Text
		{
			get
			{
				if (this.Count > 0)
					return ((ICommentInfoItem)this[0]).Text;
				else
					return string.Empty;
			}
			set
			{
				if (this.Count > 0)
					((ICommentInfoItem)this[0]).Text = value;
				else
					this.Add(new CommentInfoItem(value));

				// Called after every assignment, even when item 0 already held the same text.
				OnTextChanged();
			}
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override ISerializationInfo SerializationInfo
		{
			get { return new XmlCommentInfo(this); }
			set { value.FixupReferences(this); }
		}

		void ICodeCompletionProvider.Sort()
		{
			this.Sort();
		}

		void ICodeCompletionProvider.Sort(IComparer<ICodeCompletionProviderItem> comparer)
		{
			this.Sort(comparer);
		}
		#endregion
	}

	internal class CommentInfoItem : ICommentInfoItem
	{
		#region Protected Methods

		protected virtual void OnTextChanged()
		{
		}
		#endregion

		#region Private Variables
		private string text = string.Empty;
		#endregion

		#region Constructors
		public CommentInfoItem(string text)
		{
			this.text = text;
		}
		#endregion

		#region Public Properties
		public virtual string Text
		{
			get
			{
				return this.text;
			}
			set
			{
				// Only a different string updates the field and calls OnTextChanged.
				if (this.text != value)
				{
					this.text = value;
					OnTextChanged();
				}
			}
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ISerializationInfo SerializationInfo
		{
			get { return new XmlCommentInfoItemInfo(this); }
			set { value.FixupReferences(this); }
		}
		#endregion

		#region IComparable
		public virtual int CompareTo(object value)
		{
			if (value is ICommentInfoItem)
				return string.Compare(this.text, ((ICommentInfoItem)value).Text, true);
			else
				throw new ArgumentException();
		}
		#endregion
	}
}

/*
 * Lists snippet members as a one-column code completion provider that shows each member's name. A
 * collection may belong to a parent member, whose links supply the image list, the edit path and
 * the parent provider. Accepting a row on popup close swaps in that member's nested snippets and
 * members, and shortcut lookup walks the same tree.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using VelneNo.Common;
using VelneNo.Syntax.Serialization;

namespace VelneNo.Syntax.CodeCompletion
{
	internal class CodeSnippetMembers : CodeCompletionProvider, ICodeSnippetMembers
	{
		/// <summary>
		/// Owning member; when null, GetParent returns null and EditPath returns an empty string.
		/// </summary>
		private ICodeSnippetMember parent;

		#region Protected Methods
		protected override Type GetXmlType()
		{
			return typeof(XmlCodeSnippetMembersInfo);
		}

		protected virtual void OnParentChanged()
		{
		}
		#endregion

		#region Constructors
		public CodeSnippetMembers() :
			base()
		{
			UseIndent = false;
			base.EditField = GrapeCity.QuaveRen.Design.Editor.StringConsts.CodeSnippetsEditField;
		}
		#endregion

		#region Public Methods
		public CodeSnippetMembers(ICodeSnippetMember parent) :
			this()
		{
			this.parent = parent;
		}

		public virtual ICodeSnippetMember AddSnippetMember()
		{
			ICodeSnippetMember item = new CodeSnippetMember(this);
			this.Add(item);
			return item;
		}

		public virtual ICodeSnippetMember InsertSnippetMember(int index)
		{
			ICodeSnippetMember item = new CodeSnippetMember(this);
			this.Insert(index, item);
			return item;
		}

		public virtual ICodeSnippetMember Parent
		{
			get
			{
				return this.parent;
			}
			set
			{
				if (this.parent != value)
				{
					this.parent = value;
					OnParentChanged();
				}
			}
		}

		new public ICodeSnippetMember this[int index]
		{
			get
			{
				// The as cast gives null rather than throwing when the stored item is not a
				// snippet member.
				return base[index] as ICodeSnippetMember;
			}
			set
			{
				base[index] = value;
			}
		}

		public override void OnClosePopup(object sender, ClosingEventArgs e)
		{
			// Drill down only on an accepted close with a selection in range: SelIndex 2 with
			// Count 3 passes, while -1 goes straight to the base handling.
			if (e.Accepted && this.SelIndex >= 0 && this.SelIndex < this.Count)
			{
				e.Provider = this[this.SelIndex].SnippetsAndMembers;
				// Handled is true only when the nested provider has at least one entry.
				e.Handled = e.Provider.Count > 0;
			}
			base.OnClosePopup(sender, e);
		}

		public override int GetImageIndex(int index)
		{
			return this[index].ImageIndex;
		}

		public virtual ICodeSnippet FindByShortcut(string shortcut, bool caseSensitive)
		{
			// Each member's own snippets are searched before its nested members; the first match
			// is returned, and null comes back when none matches.
			foreach (ICodeSnippetMember member in this)
			{
				ICodeSnippet sn = member.Snippets.FindByShortcut(shortcut, caseSensitive);
				if (sn != null)
					return sn;
				sn = member.Members.FindByShortcut(shortcut, caseSensitive);
				if (sn != null)
					return sn;
			}
			return null;
		}

		public virtual bool ShouldIndent(ICodeSnippet snippet)
		{
			return this.UseIndent;
		}
		#endregion

		#region ICodeCompletionProvider

		public override bool ColumnVisible(int column)
		{
			return true;
		}

		public override string GetColumnText(int index, int column)
		{
			if (column != 0)
				return string.Empty;

			return this.GetName(index);
		}

		public override string GetText(int index)
		{
			return string.Empty;
		}

		public override string GetName(int index)
		{
			return this[index].Name;
		}

		public override int ColumnCount
		{
			get { return 1; }
		}

		public override ICodeCompletionProvider GetParent()
		{
			if (parent == null)
				return null;

			// Returns the owning member's Parent, the provider that holds that member, not the
			// member itself.
			return parent.Parent;
		}

		public override ImageList Images
		{
			get
			{
				// With no image list of its own, fall back to the parent provider's Images, which
				// can in turn climb further up.
				if (base.Images == null)
				{
					if (this.GetParent() == null)
						return null;
					else
						return this.GetParent().Images;
				}
				return base.Images;
			}
			set
			{
				base.Images = value;
			}
		}

		public override string EditPath
		{
			get
			{
				if (this.parent == null)
					return string.Empty;

				return this.parent.EditPath;
			}
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override ISerializationInfo SerializationInfo
		{
			get { return new XmlCodeSnippetMembersInfo(this); }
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
}

/*
 * Presents one level of the snippet tree as a one-column completion list whose entries are snippet
 * members shown by name and image. Accepting an entry swaps in that member's SnippetsAndMembers
 * provider, so the user drills down a level, while GetParent climbs back up past the owning
 * member. Shortcut lookup searches members depth first, and images and edit path come from the
 * owner chain when not set locally.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using VelneNo.Common;
using VelneNo.Syntax.Serialization;
using GrapeCity.QuaveRen.Design.Editor;
namespace VelneNo.Syntax.CodeCompletion
{
    internal class CodeSnippetMembers : CodeCompletionProvider, ICodeSnippetMembers
    {
        /// <summary>
        /// Owning member; null for a top-level list, in which case GetParent returns null and
        /// EditPath is empty.
        /// </summary>
        private ICodeSnippetMember parent;
        /// <summary>
        /// Must match the type the SerializationInfo getter creates.
        /// </summary>
        protected override Type GetXmlType()
        {
            return typeof(XmlCodeSnippetMembersInfo);
        }
        protected virtual void OnParentChanged()
        {}
        /// <summary>
        /// Snippet lists default to no indentation, and ShouldIndent reports this one flag for
        /// every snippet.
        /// </summary>
        public CodeSnippetMembers() : base()
        {
            UseIndent = false;
            EditField = StringConsts.CodeSnippetsEditField;
        }
        public CodeSnippetMembers(ICodeSnippetMember parent) : this()
        {
            this.parent = parent;
        }
        /// <summary>
        /// The new member gets this list in its constructor before being appended.
        /// </summary>
        public virtual ICodeSnippetMember AddSnippetMember()
        {
            ICodeSnippetMember result = new CodeSnippetMember(this);
            Add(result);
            return result;
        }
        public virtual ICodeSnippetMember InsertSnippetMember(int index)
        {
            ICodeSnippetMember result = new CodeSnippetMember(this);
            Insert(index, result);
            return result;
        }
        public virtual ICodeSnippetMember Parent
        {
            get {
                return parent;
            }
            set {
                if (parent != value) {
                    parent = value;
                    OnParentChanged();
                }
            }
        }
        /// <summary>
        /// Hides the base indexer to return members; an entry that isn't a member reads as null, so
        /// GetName or GetImageIndex on it would throw.
        /// </summary>
        public new ICodeSnippetMember this[int index]
        {
            get {
                return base[index] as ICodeSnippetMember;
            }
            set {
                base[index] = value;
            }
        }
        /// <summary>
        /// Only an accepted close with a selection in 0..Count-1 swaps providers; Handled is set
        /// only when the selected member's provider has entries, so an empty member leaves it
        /// false. The base handler runs in every case, after the swap.
        /// </summary>
        public override void OnClosePopup(object sender, ClosingEventArgs e)
        {
            if (e.Accepted && SelIndex >= 0 && SelIndex < Count) {
                e.Provider = this[SelIndex].SnippetsAndMembers;
                e.Handled = e.Provider.Count > 0;
            }
            base.OnClosePopup(sender, e);
        }
        public override int GetImageIndex(int index)
        {
            return this[index].ImageIndex;
        }
        /// <summary>
        /// For each member in list order its direct snippets are checked before its sub-members,
        /// which recurse the same way, so the first match in that pre-order wins; null means no
        /// level matched.
        /// </summary>
        public virtual ICodeSnippet FindByShortcut(string shortcut, bool caseSensitive)
        {
            foreach (ICodeSnippetMember member in this) {
                ICodeSnippet result = member.Snippets.FindByShortcut(shortcut, caseSensitive);
                if (result != null) {
                    return result;
                }
                result = member.Members.FindByShortcut(shortcut, caseSensitive);
                if (result != null) {
                    return result;
                }
            }
            return null;
        }
        /// <summary>
        /// The snippet argument is ignored.
        /// </summary>
        public virtual bool ShouldIndent(ICodeSnippet snippet)
        {
            return UseIndent;
        }
        public override bool ColumnVisible(int column)
        {
            return true;
        }
        public override string GetColumnText(int index, int column)
        {
            // return the member name for the first column, empty string for the rest
            return (column == 0)
                   ? GetName(index)
                   : string.Empty;
        }
        /// <summary>
        /// Entries insert no text of their own; a member's content is reached through OnClosePopup.
        /// </summary>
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
            get {
                return 1;
            }
        }
        public override ICodeCompletionProvider GetParent()
        {
            // return parent.Parent again, so that code snippet declaration is skipped
            return (parent != null)
                   ? parent.Parent
                   : null;
        }
        /// <summary>
        /// With no local image list this asks the provider from GetParent, whose own getter may
        /// fall back the same way, so the search goes up until some level has images or the chain
        /// ends in null.
        /// </summary>
        public override ImageList Images
        {
            get {
                return (base.Images != null)
                       ? base.Images
                       : (GetParent() != null)
                         ? GetParent().Images
                         : null;
            }
            set {
                base.Images = value;
            }
        }
        /// <summary>
        /// Delegates to the owning member, so nested lists report their owner's path.
        /// </summary>
        public override string EditPath
        {
            get {
                return (parent != null)
                       ? parent.EditPath
                       : string.Empty;
            }
        }
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override ISerializationInfo SerializationInfo
        {
            get {
                return new XmlCodeSnippetMembersInfo(this);
            }
            // Only calls FixupReferences on the value with this list; the value isn't stored.
            set {
                value.FixupReferences(this);
            }
        }
    }
}

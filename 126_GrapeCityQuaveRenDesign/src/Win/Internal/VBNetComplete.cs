/*
 * Extends base completion so that, when the base finds no member and a declaration reference's
 * text ends in Overrides, the list is scoped to instance, protected, overridable members of the
 * helper's declaration node. FillMembers then hooks the list's popup close, so a chosen entry
 * becomes that member's template.
 */
using System;
using System.Drawing;
using VelneNo.Syntax;
using VelneNo.Syntax.Parsers;

namespace GrapeCity.QuaveRen.Design.Win.Internal
{
	class VbNetComplete : AbstractDotNetComplete
	{
		public VbNetComplete(bool caseSensitive, TSLowSyntaxTree syntaxTree)
			: base(caseSensitive, syntaxTree)
		{
		}

		protected virtual void CompleteBaseMember(object sender, CompleteEventArgs e)
		{
			// With no provider the index falls back to -1, so the range check below rejects both a
			// missing provider and an empty selection.
			var i = e.Provider?.SelIndex ?? -1;
			if (i >= 0 && i < e.Provider.Count)
			{
				var member = e.Provider[i] as IListMember;

				e.Text = member.GetTemplate(false);
				// Column 0 through int.MaxValue on the start row spans the whole line, so the
				// template replaces the line instead of inserting at the caret.
				e.StartPosition = new Point(0, e.StartPosition.Y);
				e.EndPosition = new Point(int.MaxValue, e.StartPosition.Y);
				e.UseFormat = true;
			}
		}

		public override object GetSpecialMemberType(string text, TSLowSyntaxNode node, ref string name, ref Point position, ref Point endPos, out CodeCompletionScope scope)
		{
			var member = base.GetSpecialMemberType(text, node, ref name, ref position, ref endPos, out scope);

			if (member == null && DotNetSyntaxHelper.IsDeclarationReference(node, false))
			{
				// Only text ending in the Overrides keyword, in any letter case, switches the list to
				// overridable base members.
				if (text.Trim().EndsWith("Overrides", StringComparison.OrdinalIgnoreCase))
				{
					scope = CodeCompletionScope.Instance | CodeCompletionScope.Protected | CodeCompletionScope.Overrides;
					return DotNetSyntaxHelper.GetDeclarationNode(node);
				}
			}

			return member;
		}

		public override void FillMembers(TSLowSyntaxNode node, Point position, ListMemberCollection members, object member, string name, CodeCompletionScope scope, ref int selIndex)
		{
			base.FillMembers(node, position, members, member, name, scope, ref selIndex);

			if ((scope & CodeCompletionScope.Overrides) != 0)
				members.ClosePopup += CompleteBaseMember;
		}
	}
}

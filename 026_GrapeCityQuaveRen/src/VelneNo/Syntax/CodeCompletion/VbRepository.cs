/*
 * Adapts the reflection-based code completion repository to Visual Basic syntax and rules. It uses
 * the Protected and Friend scope mask, the "overridable" modifier, "(Of ...)" generic arguments,
 * and invocations that may stand for array or generic element access. It also lists and resolves
 * namespaces reachable through a partial path under an imported namespace. For override
 * completion, GetSpecialMemberType recognises a declaration line ending in Overrides and sets the
 * Overrides scope flag. FillMembers sees that flag and subscribes CompleteBaseMember to the
 * popup's close. When the popup closes, CompleteBaseMember replaces the whole line with the chosen
 * member's template.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using VelneNo.Syntax.Parsers;

namespace VelneNo.Syntax.CodeCompletion
{
    internal class VbRepository : ReflectionRepository
    {
        public VbRepository(bool caseSensitive, ISyntaxTree syntaxTree) : base(caseSensitive, syntaxTree)
        {
        }

        protected override CodeCompletionScope GetValidScope()
        {
            // Both flags are combined into one mask, so a caller can test either of them with a
            // bitwise AND.
            CodeCompletionScope scopeMask = CodeCompletionScope.Protected|CodeCompletionScope.Friend;
            return scopeMask;
        }

        protected override string GetVirtualModifier()
        {
            string modifier = "overridable"; // VB Only
            return modifier;
        }

        /// <summary>
        /// Runs as the ClosePopup handler that FillMembers attaches. The selected member's template
        /// replaces the line from column 0 to int.MaxValue, so the whole line is rewritten, not
        /// just the typed word. It acts only when the selection index lies within the provider's
        /// range.
        /// </summary>
        protected virtual void CompleteBaseMember(object sender, ClosingEventArgs e)
        {            
            if (e.Provider != null)
            {
                int selIndex = e.Provider.SelIndex;
                if (selIndex >= 0 && selIndex < e.Provider.Count)
                {
                    IListMember Item = e.Provider[selIndex] as IListMember;
                    e.Text = Item.GetTemplate(false);
                    e.StartPosition = new Point(0, e.StartPosition.Y);
                    e.EndPosition = new Point(int.MaxValue, e.StartPosition.Y);
                    e.UseFormat = true;
                }
            }
        }

        /// <summary>
        /// The description and HTML flags are ignored. For args "T, U" the result is "(", then the
        /// Of token's text, a space, "T, U" and ")".
        /// </summary>
        protected override string GetGenericArgs(string args, bool useDescription, bool useHtmlFormatting)
        {
            string result;
            result = "(" + VbLexerToken.Of.ToString() + ' ' + args + ")";
            return result;
        }

        /// <summary>
        /// An invocation node is resolved through its first child, the expression being called or
        /// indexed. If that child yields an array element type, that type is returned. If it yields
        /// only a generic type, GetElementAccessType derives the result instead. Either way the
        /// scope becomes Instance.
        /// </summary>
        protected override object GetExpressionType(Point position, ISyntaxNode node, ISyntaxNode refNode, out CodeCompletionScope scope, out object arrayType, out object genericType)
        {
            object result;
            NetNodeType ntype = (NetNodeType)node.NodeType;
            switch(ntype)
            {
                case NetNodeType.InvocationExpression:
                    if(node.HasChildren)
                    {
                        result = this.GetExpressionType(node.ChildList[0].Position, node.ChildList[0], refNode, out scope, out arrayType, out genericType);
                        if(arrayType == null && genericType != null)
                        {
                            result = this.GetElementAccessType(result, genericType, refNode);
                        }
                        else if(arrayType != null)
                        {
                            result = arrayType;
                        }
                        scope = CodeCompletionScope.Instance;
                        return result;
                    }
                    // An invocation with no children falls through to the base resolution below.
                    break;
                case NetNodeType.ThisAccessExpression:
                    result = base.GetExpressionType(position, node, refNode, out scope, out arrayType, out genericType);
                    // The base result for this-access is kept, but Friend members are added to the
                    // visible scope.
                    scope |= CodeCompletionScope.Friend;
                    return result;
            }
            return base.GetExpressionType(position, node, refNode, out scope, out arrayType, out genericType);
        }

        protected override string GetNodeDataType(ISyntaxNode node, ISyntaxNode refNode, ref Point position, ref bool isArray)
        {
            ISyntaxAttribute type = node.FindAttribute(NetNodeType.Type.ToString());
            isArray = false;
            if (type != null)
            {
                position = type.Position;
                // isArray is reset above, so it stays false whenever no Type attribute exists.
                isArray = node.FindAttribute(NetNodeType.ArraySpecifier.ToString()) != null;
                ISyntaxNode genericNode = node.FindNode((int)NetNodeType.TypeArgument);
                // If no type argument sits directly under the node, the first child is searched
                // instead, but only when that child is itself a Type node.
                if(genericNode == null && node.HasChildren && node.ChildList[0].NodeType == (int)NetNodeType.Type)
                    genericNode = node.ChildList[0].FindNode((int)NetNodeType.TypeArgument);
                // Type "List" with argument node "Integer" gives "List<Integer>". With no type
                // argument it gives just "List".
                return type.Value.ToString() + (genericNode != null ? '<' + genericNode.Name + '>' : string.Empty);
            }
            return string.Empty;
        }

        protected virtual void FillSubspace(IListMembers members, string space)
        {
            // Only the first segment is offered. "Collections.Generic" adds "Collections" with the
            // namespace icon and data type.
            int period = space.IndexOf('.');
            if (period >= 0)
                space = space.Substring(0, period);
            if (space != string.Empty && CanAddMember(members, MemberAttribute.None, space, IconIndex.Namespace, false))
            {
                IListMember member = AddMember(members, space, IconIndex.Namespace);
                member.DataType = SyntaxParserConsts.NamespaceDataType;
            }
        }

        protected override void FillNamespaceTypes(IListMembers members, IList<INetNamespace> namespaces, IList<INetNamespace> allspaces)
        {
            base.FillNamespaceTypes(members, namespaces, allspaces);
            // Each known namespace that lies under an imported one contributes its next path
            // segment. With "System" imported, "System.Collections.Generic" yields "Collections".
            foreach (INetNamespace allspace in allspaces)
            {
                string ns = allspace.Namespace.ToLower();
                foreach (INetNamespace space in namespaces)
                    if (ns.StartsWith(space.Namespace.ToLower() + "."))
                    {
                        this.FillSubspace(members, allspace.Namespace.Substring(space.Namespace.Length + 1));
                        break;
                    }
            }
        }

        protected override object GetNamespace(string name, ISyntaxNode node, IList<INetNamespace> spaces)
        {
            object result = base.GetNamespace(name, node, spaces);
            // This fallback runs only when the base lookup fails. It lets a name be the first
            // segment below an imported namespace.
            if(result == null)
            {
                IList<INetNamespace> namespaces = GetNamespaces(node, false, true);
                foreach(INetNamespace space in namespaces)
                {
                    string nspace = space.Namespace.ToLower();
                    foreach(INetNamespace s in spaces)
                    {
                        if(s.Namespace.ToLower().StartsWith(nspace + "."))
                        {
                            string sp = s.Namespace.Substring(nspace.Length + 1);
                            int period = sp.IndexOf('.');
                            if (period >= 0)
                                sp = sp.Substring(0, period);
                            // With "System" imported, spaces holding "System.IO.Ports" and name
                            // "io", sp becomes "IO" and matches case-insensitively. The result is
                            // namespace "System.IO", built from the imported name plus the
                            // original casing of sp.
                            if(string.Compare(sp, name, true) == 0)
                            {
                                return new NetNamespace((space.Namespace + "." + sp), true);
                            }
                        }
                    }
                }
            }
            return result;
        }

        public override object GetSpecialMemberType(string text, ISyntaxNode node, ref string name, ref Point position, ref Point endPos, out CodeCompletionScope scope)
        {
            object result = base.GetSpecialMemberType(text, node, ref name, ref position, ref endPos, out scope);
            // This is checked only when the base finds nothing. The trimmed text must end with the
            // Overrides keyword, compared case-insensitively, inside a declaration reference.
            if(result == null && NETRepository.IsDeclarationReference(node, false) &&
                text.Trim().ToLower().EndsWith(VbLexerToken.Overrides.ToString().ToLower()))
            {
                // The Overrides flag tells FillMembers to attach the template-inserting close
                // handler.
                scope = CodeCompletionScope.Instance|CodeCompletionScope.Protected|CodeCompletionScope.Overrides
                    |CodeCompletionScope.Friend;
                return NETRepository.GetDeclarationNode(node);
            }
            return result;
        }

        public override void FillMembers(ISyntaxNode node, Point position, IListMembers members, object member,
            string name, CodeCompletionScope scope, ref int selIndex)
        {
            base.FillMembers (node, position, members, member, name, scope, ref selIndex);
            if((scope & CodeCompletionScope.Overrides) != 0)
                members.ClosePopup += new ClosePopupEvent(CompleteBaseMember);
        }

        /// <summary>
        /// Walks up through parents, updating the caller's node, until it reaches a namespace,
        /// class, struct, interface, enum or module node, which returns true. A null node returns
        /// false.
        /// </summary>
        public static bool IsDeclarationNode(ref ISyntaxNode node, bool checkRegions)
        {
            while (node != null)
            {
                switch((NetNodeType)node.NodeType)
                {
                    case NetNodeType.Namespace:
                    case NetNodeType.Class:
                    case NetNodeType.Struct:
                    case NetNodeType.Interface:
                    case NetNodeType.Enum:
                    case NetNodeType.Module:
                        return true;
                    default:
                        // Because && binds tighter than ||, node type 21 is always climbed past,
                        // while type 40 is climbed past only when checkRegions is true. Any other
                        // type stops the walk with false.
                        if(checkRegions && node.NodeType == 40 || node.NodeType == 21)
                            node = node.Parent;
                        else
                            return false;
                        break;
                }
            }
            return false;
        }
    }
}

/*
 * Tracks the nesting of range tags on a lazily created stack. Process copies each value or range
 * node according to the innermost open range, which is null with Default copy mode at top level,
 * and pushes range nodes. An end tag pops the open range and validates the copy against the new
 * enclosing range. An end tag with no open range makes Stack.Pop throw InvalidOperationException.
 */
namespace GrapeCity.Documents.Core
{
	using System.Collections.Generic;
	using System.Linq;
	using GrapeCity.Documents.Word;

	internal class TemplateScope2
	{
		private Stack<TemplateNode> nodes;

		public TemplateCopyModeEnum CopyMode
		{
			get
			{
				if (!this.Nodes.Any())
				{
					return TemplateCopyModeEnum.Default;
				}

				return this.Nodes.Peek().CopyMode;
			}
		}

		public TemplateNode Current
		{
			get
			{
				if (!this.Nodes.Any())
				{
					return null;
				}

				return this.Nodes.Peek();
			}
		}

		public void Process(TemplateNode node)
		{
			switch (node.Type)
			{
				case TemplateType.Value:
					TemplateCopier.CopyByMode(this.Current, node);
					break;
				case TemplateType.Range:
					TemplateCopier.CopyByMode(this.Current, node);
					this.Nodes.Push(node);
					break;
				case TemplateType.End:
					// The closing range is captured before the pop, so validation sees both it and
					// its parent.
					TemplateNode accessor = this.Current;
					this.Nodes.Pop();
					TemplateCopier.ValidateCopy(this.Current, accessor, node);
					break;
				default:
					throw new System.InvalidOperationException();
			}
		}

		private Stack<TemplateNode> Nodes
		{
			get
			{
				if (nodes == null)
				{
					nodes = new Stack<TemplateNode>();
				}
				return nodes;
			}
		}
	}
}

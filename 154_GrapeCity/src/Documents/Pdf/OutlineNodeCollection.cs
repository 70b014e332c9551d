using GrapeCity.Documents.Common;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Wrappers;

namespace GrapeCity.Documents.Pdf
{
/// <summary>
/// Represents the collection of <see cref="OutlineNode"/> objects. <see cref="OutlineNode"/>
/// represents nodes in the document outline (bookmarks).
/// </summary>
public class OutlineNodeCollection : OwnedCollection<OutlineNode>
{
	internal OutlineNodeCollection(object owner)
	{
		Owner = owner;
	}

	/// <summary>
	/// Gets the EldeRaDocument object to which this collection of outline nodes belongs.
	/// </summary>
	public EldeRaDocument Doc
	{
		get
		{
			// The owner is either the document, for top-level bookmarks, or an OutlineNode, for
			// nested ones. Any other owner yields null.
			if (Owner is EldeRaDocument d)
				return d;
			if (Owner is OutlineNode node)
				return node.Doc;
			return null;
		}
	}

	/// <summary>
	/// Counts every node in the tree, not just the top level. A root holding 2 nodes where the
	/// first has 3 children gives 2 + 3 = 5. Recursion depth equals the outline depth.
	/// </summary>
	internal static int CountAll(OutlineNodeCollection root)
	{
		int count = root.Count;
		foreach (var node in root)
		{
			if (node.HasChildren)
				count += CountAll(node.Children);
		}
		return count;
	}
}
}

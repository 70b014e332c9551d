using System.Collections.Generic;

namespace GrapeCity.QuaveRen.Rendering.Components.ToC
{
	/// <summary>
	/// A node of a report's table of contents (the ".TOC" metadata), as the HTML export writes it in
	/// JSON (Id rewritten to a link target) and the viewers bind it. Written from its callers.
	/// </summary>
	public sealed class TocTreeNode
	{
		public TocTreeNode(string name, int page = 0, string id = null)
		{
			Name = name;
			Page = page;
			Id = id ?? name;
		}

		public string Id { get; set; }

		public string Name { get; }

		/// <summary>The 1-based page number the entry points at (0 for the root).</summary>
		public int Page { get; }

		public List<TocTreeNode> Kids { get; } = new List<TocTreeNode>();

		public bool IsLeaf => Kids.Count == 0;
	}
}

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using GrapeCity.Documents.Common;
using GrapeCity.Documents.OpenType;
using GrapeCity.Documents.Pdf.Actions;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Wrappers;

namespace GrapeCity.Documents.Pdf
{
/// <summary>
/// Represents a node in the document outline (bookmarks).
/// </summary>
[EditorBrowsable]
public class OutlineNode : PdfDictWrapper, IOwnedObject
{
	private protected const int c_flgExpanded = 2;
	private protected const int c_flgMax = 2;

	internal const string DefaultTitle = "Outline";
	internal const FontStyle DefaultTextStyle = FontStyle.Regular;
	internal static readonly Color DefaultTextColor = Color.Black;

	private int docId;
	private OutlineNodeCollection owner;
	private OutlineNodeCollection children;

	private OutlineNode(IPdfDict dict)
		: base(dict)
	{
	}

	public OutlineNode()
		: base(new PdfDictObject())
	{
	}

	public OutlineNode(string title)
		: this()
	{
		IPdfDictExt.SetString(m_PdfObject, PdfName.Std.Title, string.IsNullOrEmpty(title) ? DefaultTitle : title, null);
	}

	public OutlineNode(string title, DestinationBase dest, bool expanded = false)
		: this(title)
	{
		Expanded = expanded;
		IPdfDictExt.Set(m_PdfObject, PdfName.Std.Dest, dest);
	}

	public OutlineNode(string title, ActionBase action, bool expanded = false)
		: this(title)
	{
		Expanded = expanded;
		IPdfDictExt.Set(m_PdfObject, PdfName.Std.A, action);
	}

	internal static OutlineNode FromPdfDict(EldeRaDocument doc, IPdfDict dict)
	{
		var node = new OutlineNode(dict);
		// A missing Count reads as 0, which counts as expanded. Only a negative Count marks the
		// node as collapsed.
		node.Expanded = IPdfDictExt.GetInt(dict, PdfName.Std.Count, 0) >= 0;
		if (IPdfDictExt.TryGet<IPdfDict>(dict, PdfName.Std.First, out IPdfDict first, true))
		{
			var current = first;
			var visited = new HashSet<IPdfDict> { first };
			// Walks the First/Next sibling chain. The loop also stops if the chain comes back to
			// any entry already visited, so a circular list ends after one pass.
			do
			{
				var child = PdfResolveHelpers.ResolveWrapperInline<OutlineNode, IPdfDict>(doc, current, FromPdfDict);
				// Only nodes that are not already in a collection get added, so a dictionary
				// reached twice is not attached under two parents.
				if (child != null && child.Owner == null)
					node.Children.Add(child);
				current = IPdfDictExt.Get<IPdfDict>(current, PdfName.Std.Next, true);
			}
			while (current != null && visited.Add(current));
		}
		return node;
	}

	private protected override PdfWrapperBase CreateForMerge(MergeDocumentsData data)
	{
		// In LinkedWithMergedObjects mode, a subtree with no link into merged content is dropped.
		// Returning null makes the caller skip it.
		if (data.Options.OutlineMergeMode == OutlineMergeMode.LinkedWithMergedObjects && !IsLinkedToMergedObjects(data))
			return null;
		return new OutlineNode((IPdfDict)null);
	}

	private protected override void CopyFromForMerge(PdfWrapperBase source, MergeDocumentsData data)
	{
		var src = (OutlineNode)source;
		// Structural links such as Parent, First, Last, Prev and Next are left out of the copy.
		// They describe the source tree, and the copied node gets its place through Children
		// instead.
		m_PdfObject = IPdfDictExt.CopyForMerge(src.m_PdfObject, data, IsCustomKey);
		Expanded = src.Expanded;
		if (src.HasChildren)
		{
			foreach (var child in src.Children)
			{
				// A child can come back null when its own subtree is filtered out, and then it is
				// skipped.
				var clonedChild = data.CloneMergedObject<OutlineNode>(child);
				if (clonedChild != null)
					Children.Add(clonedChild);
			}
		}
	}

	private static bool IsCustomKey(PdfName key, IPdfObject value)
	{
		return key != PdfName.Std.Parent
			&& key != PdfName.Std.First
			&& key != PdfName.Std.Last
			&& key != PdfName.Std.Prev
			&& key != PdfName.Std.Next;
	}

	internal override int DocID => docId;

	internal override bool Empty => false;

	/// <summary>
	/// The id is pushed down to every descendant so that the whole subtree reports the same DocID.
	/// </summary>
	internal void SetDocId(int id)
	{
		docId = id;
		if (HasChildren)
		{
			foreach (var child in children)
				child.SetDocId(id);
		}
	}

	private bool IsLinkedToMergedObjects(MergeDocumentsData data)
	{
		var dest = Dest;
		if (dest != null)
		{
			if (dest is IDestination destination)
			{
				var page = destination.Page;
				// A destination with no page, or one whose page gets remapped by the merge, counts
				// as linked. A destination that is not an IDestination always counts as linked.
				if (page == null || data.NeedsMapping(page))
					return true;
			}
			else
				return true;
		}

		var action = Action;
		if (action != null)
		{
			// Actions follow the same rule as destinations. Any action that is not an IDestination
			// keeps the node.
			if (action is IDestination destination)
			{
				var page = destination.Page;
				if (page == null || data.NeedsMapping(page))
					return true;
			}
			else
				return true;
		}

		// A node with no link of its own is still kept when any descendant is linked.
		if (HasChildren)
		{
			foreach (var child in children)
			{
				if (child.IsLinkedToMergedObjects(data))
					return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Gets the collection that contains this node.
	/// </summary>
	public OutlineNodeCollection Owner => owner;

	/// <summary>
	/// Gets the document that contains this node.
	/// </summary>
	public EldeRaDocument Doc => owner?.Doc;

	/// <summary>
	/// Gets the parent node, or <c>null</c> if this is a top level node.
	/// </summary>
	public OutlineNode Parent
	{
		get
		{
			if (owner != null)
				return owner.Owner as OutlineNode;
			return null;
		}
	}

	/// <summary>
	/// Gets or sets the title of the node.
	/// </summary>
	public string Title
	{
		get => IPdfDictExt.GetString(m_PdfObject, PdfName.Std.Title, null);
		set
		{
			if (Title == value)
				return;
			// Null or empty titles are stored as DefaultTitle, so after setting "" the getter
			// returns "Outline".
			IPdfDictExt.SetString(m_PdfObject, PdfName.Std.Title, string.IsNullOrEmpty(value) ? DefaultTitle : value, null);
		}
	}

	/// <summary>
	/// Gets or sets the color of the node text.
	/// </summary>
	public Color TextColor
	{
		get => IPdfDictExt.GetDeviceRGBColor(m_PdfObject, PdfName.Std.C, DefaultTextColor);
		set
		{
			if (TextColor == value)
				return;
			IPdfDictExt.SetDeviceRGBColor(m_PdfObject, PdfName.Std.C, value, DefaultTextColor);
		}
	}

	/// <summary>
	/// Gets or sets the style of the node text.
	/// </summary>
	public FontStyle TextStyle
	{
		get => (FontStyle)IPdfDictExt.GetInt(m_PdfObject, PdfName.Std.F, 0);
		set
		{
			if (TextStyle == value)
				return;
			IPdfDictExt.SetInt(m_PdfObject, PdfName.Std.F, (int)value, 0);
		}
	}

	/// <summary>
	/// Gets or sets the destination of the node.
	/// </summary>
	public DestinationBase Dest
	{
		get => PdfResolveHelpers.GetDictWrapperInline<DestinationBase, IPdfObject>(m_PdfObject, PdfName.Std.Dest, null, DestinationBase.FromPdfObject);
		set
		{
			if (ReferenceEquals(Dest, value))
				return;
			IPdfDictExt.Set(m_PdfObject, PdfName.Std.Dest, value);
		}
	}

	/// <summary>
	/// Gets or sets the action of the node.
	/// </summary>
	public ActionBase Action
	{
		get => PdfResolveHelpers.GetDictWrapperInline<ActionBase, IPdfDict>(m_PdfObject, PdfName.Std.A, null, ActionBase.FromDictionary);
		set
		{
			if (ReferenceEquals(Action, value))
				return;
			IPdfDictExt.Set(m_PdfObject, PdfName.Std.A, value);
		}
	}

	/// <summary>
	/// Gets or sets a value indicating whether the node is expanded.
	/// </summary>
	public bool Expanded
	{
		get => BitFlags.GetFlag(m_PdfFlags, c_flgExpanded);
		set
		{
			if (Expanded == value)
				return;
			BitFlags.SetFlag(ref m_PdfFlags, c_flgExpanded, value);
		}
	}

	/// <summary>
	/// Gets the collection of child nodes.
	/// </summary>
	public OutlineNodeCollection Children
	{
		get
		{
			// The child collection is created lazily. HasChildren reads the field directly so that
			// checking it never allocates a collection.
			if (children == null)
				children = new OutlineNodeCollection(this);
			return children;
		}
	}

	/// <summary>
	/// Gets a value indicating whether the node has child nodes.
	/// </summary>
	public bool HasChildren => children != null && children.Count > 0;

	object IOwnedObject.Owner
	{
		get => owner;
		set => owner = (OutlineNodeCollection)value;
	}

	/// <summary>
	/// Specifies the style of the node text.
	/// </summary>
	[Flags]
	public enum FontStyle
	{
		Regular = 0,
		Italic = 1,
		Bold = 2,
	}
}
}

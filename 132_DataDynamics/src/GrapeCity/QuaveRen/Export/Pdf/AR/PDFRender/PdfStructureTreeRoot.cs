namespace GrapeCity.QuaveRen.Export.Pdf.AR.PDFRender
{
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.Drawing;
	using DataDynamics.JaldaFen.PdfEngine;
	using GrapeCity.QuaveRen.Document.Section;
	using System.Linq;
	using System.Globalization;

	/// <summary>
	/// Associates MCIDs with structure elements, based on all supported containers.
	/// http://opensource.adobe.com/dc-acrobat-sdk-docs/library/pdfmarkReference/pdfmarkReference.pdf#PageKeys
	/// </summary>
	internal class PdfStructureTreeRoot : PdfStructureTreeNode
	{
		/// <summary>
		/// Maps the custom tag names (keys) to the standard structure types (values). 
		/// Example of mapping: {Group, Figure}.
		/// </summary>
		public IDictionary<string, string> RoleMap { get; private set; }

		/// <summary>
		/// The type of node that MCIDs and BDC, EMC operators are currently added into.
		/// </summary>
		public PdfStructureTreeNode CurrentNode { get; private set; }

		/// <summary>
		/// The title of the last container.
		/// </summary>
		public string LastContainerTitle { get; set; }

		/// <summary>
		/// Counter for marked-content identifiers; GetNextMcid hands out 0, 1, 2… until ResetMcid
		/// sets it back to 0.
		/// </summary>
		private int _currentMcid;
		private PdfStructureElement DocumentNode { get; set; }
		private IDictionary<int, IDictionary<int, int>> PagesToElementReferencesMap { get; set; }
		private IDictionary<int, PdfStructureTreeNode> Annotations { get; set; }
		private const int InchToTwips = 1440;
		/// <summary>
		/// Keys from this value upward in the parent tree belong to link annotations, so page
		/// indexes must stay below it to avoid clashing keys.
		/// </summary>
		private const int MaxPagesCount = 1000000;

		/// <summary>
		/// Creates an instance.
		/// </summary>
		public PdfStructureTreeRoot()
		{
			// The root is the first current node, so elements started before any Document node
			// become direct kids of the root.
			CurrentNode = this;
			RoleMap = new Dictionary<string, string>();
			PagesToElementReferencesMap = new Dictionary<int, IDictionary<int, int>>();
			Annotations = new Dictionary<int, PdfStructureTreeNode>();
		}

		/// <summary>
		/// Writes a Structure Tree Root object with all kids structure elements and a number tree for pages.
		/// </summary>
		/// <param name="writer"><see cref="PdfStreamWriter"/> to use.</param>
		/// <param name="pageCount">Count of pages in a document.</param>
		/// <param name="withBBox">Indicates if BBox is needed for Figure elements.</param>
		/// <returns>The object id of the parent tree.</returns>
		public int Write(PdfStreamWriter writer, int pageCount, bool withBBox)
		{
			List<PdfStructureTreeNode> ids = new List<PdfStructureTreeNode>();

			ObjectId = writer.GetCurrentObjectID();
			// Ids are predicted before anything is written: the root takes the current id and its
			// descendants follow in depth-first order.
			CreateObjectIds(ids, Kids, writer.GetCurrentObjectID() + 1);

			// With no kids nothing is written and -1 is returned instead of an object id.
			if (Kids.Count == 0)
			{
				return -1;
			}

			// The parent tree comes after the root, one object per tree node and one array per
			// page. Example: root 10, 5 nodes, 3 pages gives 10 + 5 + 1 + 3 = 19.
			var parentTreeId = ObjectId + ids.Count + 1 + pageCount;
			WriteStructTreeRootObj(writer, parentTreeId);

			foreach (var elem in ids)
			{
				var structElement = elem as PdfStructureElement;
				if (structElement == null)
				{
					// Any node that is not a structure element is taken to be an object reference
					// standing for a link annotation.
					var reference = elem as PdfObjectReference;
					writer.StartObj();
					writer.WriteLine("<< /Type /OBJR /Obj {0} 0 R /P {1} 0 R /Pg {2} 0 R >>", reference.AnnotId, reference.Parent.ObjectId, reference.PageId);
					writer.EndObj();
				}
				else
				{
					// A BBox is written only for elements whose type the role map sends to Figure,
					// and only when the caller asks for it.
					var isFigure = RoleMap.TryGetValue(structElement.ElemType, out var customName) && customName == "Figure";
					var id = WriteStructElement(writer, structElement, withBBox && isFigure);
					var markElement = structElement as PdfStructureMarkElement;
					if (markElement != null && markElement.PageIndex >= 0)
					{
						if (!PagesToElementReferencesMap.TryGetValue(markElement.PageIndex, out var mcidToElementMap))
						{
							mcidToElementMap = new Dictionary<int, int>();
							PagesToElementReferencesMap[markElement.PageIndex] = mcidToElementMap;
						}

						// Add throws if the same MCID shows up twice on one page, so MCIDs must be
						// unique per page.
						mcidToElementMap.Add(markElement.Mcid, id);
					}

					// The written id must match the predicted one, because the root and parents
					// already referenced it.
					System.Diagnostics.Trace.Assert(id == structElement.ObjectId, "Real object id does not equals predicted object id");
				}
			}

			WriteNumberTree(writer, pageCount, parentTreeId);

			return ObjectId;
		}

		private void WriteNumberTree(PdfStreamWriter writer, int pageCount, int treeId)
		{
			// Each page gets its own array object, written in page order, ahead of the number
			// tree.
			int[] pageObjs = new int[pageCount];

			for (int i = 0; i < pageCount; i++)
			{
				var id = writer.StartObj(); // each obj is associated with exactly one page
				pageObjs[i] = id;

				if (PagesToElementReferencesMap.TryGetValue(i, out var pageMcidMap))
				{
					writer.Write("[");
					for (int j = 0; j < pageMcidMap.Count; j++)
					{
						// Array entries denote the immediate children of the structure element; if there are several entries, 
						// they shall denote distinct children in the correct order.
						writer.Write("{0} 0 R ", pageMcidMap[j]);
					}

					writer.WriteLine("]");
				}
				else
				{
					writer.WriteLine("[]");
				}

				writer.EndObj();
			}

			var id2 = writer.StartObj(); // the number tree itself has a unique id
			System.Diagnostics.Trace.Assert(treeId == id2, "Real object id does not equals predicted object id");
			writer.Write("<</Nums[");
			// This loop runs over every page, so each page array written above gets its key.
			for (int i = 0; i < pageCount; i++)
			{
				writer.Write("{0} {1} 0 R ", i, pageObjs[i]); // we are based on pages and use lowest numbers as keys
			}

			// Annotation keys start at MaxPagesCount and rise one per link, matching the keys
			// StartLinkNode hands out.
			for (int i = MaxPagesCount; i < (MaxPagesCount + Annotations.Count); i++)
			{
				writer.Write("{0} {1} 0 R ", i, Annotations[i].ObjectId); // supports only annotations in Document structure
			}

			writer.WriteLine("]>>");
			writer.EndObj();
		}

		private void WriteStructTreeRootObj(PdfStreamWriter writer, int treeId)
		{
			var id = writer.StartObj();
			System.Diagnostics.Trace.Assert(ObjectId == id, "Real object id does not equals predicted object id");
			writer.Write("<</Type /StructTreeRoot ");
			writer.Write("/ParentTree {0} 0 R ", treeId); // the number tree represents the parent tree
			// Kids go straight into the root dictionary, so the root's own kid list becomes its /K
			// entry.
			WriteKids(writer, this);

			if (RoleMap.Count > 0)
			{
				writer.Write("/RoleMap <<"); // role map is required only if there is any custom structure types used
				foreach (var link in RoleMap)
				{
					writer.WriteLine(" /{0} /{1}", link.Key, link.Value);
				}

				writer.WriteLine(">>");
			}

			writer.WriteLine(">>");
			writer.EndObj();
		}

		/// <summary>
		/// Creates <see cref="PdfStructureMarkElement"/> as a child for current node finishing a chain. New marked-content element and new MCID begins.
		/// </summary>
		/// <param name="bounds">Bounding rectangle.</param>
		/// <param name="type">Element type.</param>
		/// <param name="title">Element Title.</param>
		/// <param name="altText">Alternate descriptions for multiple languages.</param>
		public void StartMarkNode(RectangleF bounds, ControlType type, string title, string altText)
		{
			PdfStructureMarkElement markElement = new PdfStructureMarkElement()
			{
				ElemType = type.ToString(),
				Title = title,
				Parent = CurrentNode,
				Mcid = GetNextMcid(),
				Bounds = bounds,
				AltText = altText
			};

			CurrentNode.Kids.Add(markElement); // adding the new object to the kids of the current node
			CurrentNode = markElement; // the new child node is current
		}

		/// <summary>
		/// Creates <see cref="PdfStructureElement"/> as a child for current node.
		/// </summary>
		/// <param name="type">Element type.</param>
		/// <param name="title">Element Title.</param>
		public void StartNode(string type, string title)
		{
			StartNode(RectangleF.Empty, type, title, null);
		}

		/// <summary>
		/// Creates <see cref="PdfStructureElement"/> as a child for current node. Appends current node if type is Document.
		/// </summary>
		/// <param name="bounds">Bounding rectangle.</param>
		/// <param name="type">Element type.</param>
		/// <param name="title">Element Title.</param>
		/// <param name="altText">Alternate descriptions for multiple languages.</param>
		public void StartNode(RectangleF bounds, string type, string title, string altText)
		{
			// Only one Document element is ever created; a second Document start just makes the
			// existing one current again, with no new element and title.
			if (type == "Document" && DocumentNode != null)
			{
				CurrentNode = DocumentNode;
				return;
			}

			PdfStructureElement element = new PdfStructureElement() { ElemType = type, Title = title, Parent = CurrentNode, Bounds = bounds, AltText = altText };
			CurrentNode.Kids.Add(element); // adding the new object to the kids of the current node
			CurrentNode = element; // the new child node is current
			if (type == "Document")
			{
				DocumentNode = element;
			}
		}

		/// <summary>
		/// Creates <see cref="PdfStructureElement"/> as a child for current node. Appends reference to the current node. Automatically appends document node.
		/// </summary>
		/// <param name="bounds">Bounding rectangle.</param>
		/// <param name="uri">Url link. Supports only http/https supplied in annotation objects.</param>
		/// <returns>The <see cref="PdfObjectReference"/> to add to the current page to connect a page with the link node.</returns>
		public PdfObjectReference StartLinkNode(RectangleF bounds, string uri)
		{
			StartNode(bounds, "Link", uri, uri);
			// The key is the StructParent value that links the annotation back to this element
			// through the parent tree.
			var key = MaxPagesCount + Annotations.Count;
			((PdfStructureElement)CurrentNode).StructParent = key; // necessary for connection link with its parent
			Annotations[key] = CurrentNode;
			PdfObjectReference objRef = new PdfObjectReference() { Parent = CurrentNode };
			// The reference becomes a kid of the link element, but the link element stays current,
			// so the caller still has to call EndNode.
			CurrentNode.Kids.Add(objRef);
			return objRef;
		}

		/// <summary>
		/// Ends the current node, moves to its parent.
		/// </summary>
		public void EndNode()
		{
			var currentNode = CurrentNode as PdfStructureElement;
			// The root is not a structure element, so calling EndNode at the root leaves
			// CurrentNode unchanged.
			if (currentNode == null) // we do not expect this to ever happen
				return;

			CurrentNode = currentNode.Parent;
		}

		private static void WriteKids(PdfStreamWriter writer, PdfStructureTreeNode node)
		{
			var markElement = node as PdfStructureMarkElement;
			// Page and MCID are written only after a page id has been assigned and an MCID is set.
			if (markElement != null && markElement.PageId > 0 && markElement.Mcid >= 0)
			{
				// PDF reference 
				// 14.7.5.4 Table Entries in a Structure Element Dictionary
				// MCID should be appended when the structure element is both a leaf node and content item
				// structure elements that refer to page contents shall also reference the page object
				writer.Write($"/Pg {markElement.PageId} 0 R ");

				if (node.Kids.Count == 0)
				{
					writer.Write($"/K {markElement.Mcid} ");
					return;
				}
				else
				{
					// Page reference and MCID are in inheritable attributes like Kids and thus can be 
					// used with those in the case when a node has some mark nodes as kids.
					writer.Write($"/K [{markElement.Mcid} ");
				}
			}
			else
			{
				if (node.Kids.Count == 0)
				{
					return; // Associate with Kids if MCID wasn't added before
				}
				writer.Write("/K [");
			}

			foreach (var kid in node.Kids)
			{
				writer.Write($" {kid.ObjectId} 0 R");
			}

			writer.Write("] ");
		}

		private static int WriteStructElement(PdfStreamWriter writer, PdfStructureElement pdfStructureElement, bool withBBox)
		{
			var objID = writer.StartObj();
			writer.Write("<</Type /StructElem ");
			writer.Write("/S /{0} ", pdfStructureElement.ElemType); // Standard structure type
			writer.Write("/P {0} 0 R ", pdfStructureElement.Parent.ObjectId); // Parent object
			if (withBBox)
			{
				writer.Write("/A <</O /Layout /Placement /Block /BBox [");
				writer.Write((pdfStructureElement.Bounds.Left * InchToTwips).ToString(CultureInfo.InvariantCulture));
				writer.Write(" ");
				writer.Write((pdfStructureElement.Bounds.Top * InchToTwips).ToString(CultureInfo.InvariantCulture));
				writer.Write(" ");
				writer.Write((pdfStructureElement.Bounds.Right * InchToTwips).ToString(CultureInfo.InvariantCulture));
				writer.Write(" ");
				writer.Write((pdfStructureElement.Bounds.Bottom * InchToTwips).ToString(CultureInfo.InvariantCulture));
				writer.Write("]>> ");
			}

			if (pdfStructureElement.AltText != null)
			{
				// value must not be empty
				// may be helpful to make PDF content accessible
				WriteString("Alt", pdfStructureElement.AltText, writer, pdfStructureElement); // to specify alternate descriptions for multiple languages
			}

			if (!string.IsNullOrEmpty(pdfStructureElement.Title))
			{
				WriteString("T", pdfStructureElement.Title, writer, pdfStructureElement); // required in PDF/UA-1 (PDF reference 14.8.6)
			}

			WriteKids(writer, pdfStructureElement);
			if (pdfStructureElement is PdfStructureMarkElement markElement && !string.IsNullOrEmpty(markElement.ActualText))
			{
				// The text that is the replacement for the structure element and its children. This replacement text shall be in logical order.
				// Useful for describing numbers which are presented by a bitmap or shape glyphs which require font file
				WriteString("ActualText", markElement.ActualText, writer, pdfStructureElement);
			}

			writer.WriteLine(">>");
			writer.EndObj();
			return objID;
		}

		private static void WriteString(string pattern, string text, PdfStreamWriter writer, PdfStructureElement element)
		{
			writer.Write("/" + pattern + " (");
			// If any character is above 255, the whole string is written as UTF-16BE with a byte
			// order mark; otherwise each character is written as a single byte.
			if (text.Any(c => c > 255))
			{
				writer.Write(System.Text.Encoding.BigEndianUnicode.GetPreamble());
				WriteEscaped(writer, System.Text.Encoding.BigEndianUnicode.GetBytes(text));
			}
			else
			{
				WriteEscaped(writer, text.Select(x => (byte)x).ToArray());
			}

			writer.Write(") ");
		}

		/// <summary>
		/// Escapes line breaks, tabs, backspace, form feed, parentheses and backslash so they can
		/// sit inside a PDF literal string.
		/// </summary>
		private static void WriteEscaped(PdfStreamWriter writer, byte[] b)
		{
			foreach (byte bitem in b)
			{
				char c = (char)bitem;
				switch (c)
				{
					case '\r':
						writer.Write('\\');
						writer.Write('r');
						break;
					case '\n':
						writer.Write('\\');
						writer.Write('n');
						break;
					case '\t':
						writer.Write('\\');
						writer.Write('t');
						break;
					case '\b':
						writer.Write('\\');
						writer.Write('b');
						break;
					case '\f':
						writer.Write('\\');
						writer.Write('f');
						break;
					case '(':
					case ')':
					case '\\':
						writer.Write('\\');
						writer.Write(c);
						break;
					default:
						writer.Write(c);
						break;
				}
			}
		}

		/// <summary>
		/// Recursive method sequentially appending nodes of tree to ids list and assigning each one its id (ObjectId).
		/// </summary>
		/// <param name="targetList">Collection of nodes to add to.</param>
		/// <param name="kids">Child nodes to start with.</param>
		/// <param name="startObjectId">ObjectID assigned to the next child node.</param>
		/// <returns>Last assigned ObjectID.</returns>
		private int CreateObjectIds(List<PdfStructureTreeNode> targetList, IEnumerable<PdfStructureTreeNode> kids, int startObjectId)
		{
			int currentObjectId = startObjectId;
			foreach (var kid in kids)
			{
				// Each node takes the next id before its children do, which gives depth-first
				// preorder; Write depends on the same order.
				kid.ObjectId = currentObjectId;
				targetList.Add(kid);
				currentObjectId = CreateObjectIds(targetList, kid.Kids, currentObjectId + 1);
			}

			return currentObjectId;
		}

		/// <summary>
		/// Gets the next marked-content identifier.
		/// </summary>
		/// <returns>Assigned value.</returns>
		public int GetNextMcid()
		{
			var nextMcid = _currentMcid;
			_currentMcid++;
			return nextMcid;
		}

		/// <summary>
		/// Resets current Mcid to initial.
		/// </summary>
		public void ResetMcid()
		{
			_currentMcid = 0;
		}
	}

	internal class PdfStructureTreeNode
	{
		public int ObjectId;
		public List<PdfStructureTreeNode> Kids = new List<PdfStructureTreeNode>();
	}

	internal class PdfObjectReference : PdfStructureTreeNode
	{
		public PdfStructureTreeNode Parent;
		public int PageId = -1;
		public int AnnotId = -1;
	}

	internal class PdfStructureElement : PdfStructureTreeNode
	{
		public PdfStructureTreeNode Parent;
		public string ElemType;
		public string Title;
		public RectangleF Bounds;
		public string AltText;
		public int StructParent = -1;
	}

	internal class PdfStructureMarkElement : PdfStructureElement
	{
		public int Mcid = -1;
		public int PageId = -1;
		public int PageIndex = -1;
		public string ActualText = string.Empty;
	}
}

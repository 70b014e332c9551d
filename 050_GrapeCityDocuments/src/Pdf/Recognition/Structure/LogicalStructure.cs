/*
 * Root of a recognized logical structure tree, holding the top-level elements, recognition
 * options, view state and the two scale values given at construction. Elements find this root by
 * forwarding GetStructureTree through their parents until it reaches this object.
 */
using System.Collections.Generic;
using GrapeCity.Documents.Core;
using GrapeCity.Documents.Pdf.Layers;
using GrapeCity.Documents.Pdf.Structure;

namespace GrapeCity.Documents.Pdf.Recognition.Structure
{
	/// <summary>
	/// Contains a logical structure for a PDF document
	/// </summary>
	public class LogicalStructure : IStructureTreeNode
	{
		internal readonly StructureRecognitionOptions options;
		internal readonly float ScaleX;
		internal readonly float ScaleY;
		internal readonly ViewState view;

		private List<Element> m_Elements = new List<Element>();

		internal LogicalStructure(StructureRecognitionOptions options, ViewState viewState, float widthDpi, float heightDpi)
		{
			view = viewState;
			ScaleX = widthDpi;
			ScaleY = heightDpi;
			this.options = options;
		}

		/// <summary>
		/// Stops at the first item that is T or derived from it; an empty list gives false. Callers
		/// must pass a non-null list.
		/// </summary>
		internal static bool ContainsItemOfType<T>(List<LogicalStructureItem> items) where T : LogicalStructureItem
		{
			foreach (var item in items)
			{
				if (item is T)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Gets the collection containing all elements in the logical structure.
		/// </summary>
		public List<Element> Elements => m_Elements;

		/// <summary>
		/// Ends the upward walk, since each Element forwards this call to its parent.
		/// </summary>
		LogicalStructure IStructureTreeNode.GetStructureTree()
		{
			return this;
		}
	}
}

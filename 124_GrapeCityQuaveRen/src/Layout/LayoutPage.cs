/*
 * Holds the final size, margins, numbering and page areas of one laid-out page. The constructor
 * turns zero-based indices into one-based page numbers. SetSections fills the header, body and
 * footer areas afterwards.
 */
using System;
using GrapeCity.QuaveRen.Rendering;
using GrapeCity.QuaveRen.Extensibility.Layout;
using System.Drawing;
using GrapeCity.QuaveRen.Rendering.Tools;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;

namespace GrapeCity.QuaveRen.Layout
{
	internal sealed class LayoutPage : ILayoutPage
	{
		/// <summary>
		/// The indices are zero-based. For example, pageIndex 0 becomes PageNumber 1, and
		/// originalPageIndex is converted the same way.
		/// </summary>
		public LayoutPage(SizeF size, int originalPageIndex, int pageIndex, int groupIndex, int themeIndex, int leftMargin, int topMargin, int rightMargin, int bottomMargin, bool isLastInDocument)
		{
			OriginalPageNumber = originalPageIndex + 1;
			PageNumber = pageIndex + 1;
			IsLastInDocument = isLastInDocument;
			GroupIndex = groupIndex;
			ThemeIndex = themeIndex;
			Width = size.Width;
			Height = size.Height;
			LeftMargin = leftMargin;
			TopMargin = topMargin;
			RightMargin = rightMargin;
			BottomMargin = bottomMargin;
		}
		internal readonly int LeftMargin;
		internal readonly int TopMargin;
		internal readonly int RightMargin;
		internal readonly int BottomMargin;

		#region ILayoutPage Implementation

		public int GroupIndex { get; private set; }

		public int ThemeIndex { get; private set; }

		public int OriginalPageNumber { get; private set; }

		public int PageNumber { get; private set; }

		public bool IsLastInDocument { get; private set; }

		public ILayoutArea BodyArea { get; private set; }

		public float Width { get; private set; }

		public float Height { get; private set; }

		public ILayoutArea Header { get; private set; }

		public ILayoutArea Footer { get; private set; }

		/// <summary>
		/// Exactly three sections are required, in header, body, footer order. Any other count
		/// throws before any area is replaced.
		/// </summary>
		public void SetSections(ILayoutSection[] sections)
		{
			if (sections == null)
				throw new ArgumentNullException(nameof(sections));
			if (sections.Length != 3)
				throw new ArgumentException(string.Format("Expected 3 page sections got {0}", sections.Length), nameof(sections));
			Header = sections[0];
			BodyArea = sections[1];
			Footer = sections[2];
		}

		#endregion
	}
}

using System.Collections.Generic;
using System.Globalization;
using GrapeCity.QuaveRen.Export.Pdf.Enums;
using GrapeCity.QuaveRen.Export.Pdf.Section;

namespace DataDynamics.JaldaFen.PdfEngine
{
	/// <summary>
	/// The document outline of the built-in PDF engine: one outline item a bookmark, under the outline
	/// root, each going to a place on its page.
	/// </summary>
	internal sealed class PdfBookmarks : List<PdfBookmarks.Bookmark>
	{
		private const float PointsPerInch = 72f;

		/// <summary>A bookmark: its text, its page and its distance from the page top in inches.</summary>
		internal sealed class Bookmark
		{
			public string Text { get; set; }
			public int PageIndex { get; set; }
			public float Offset { get; set; }
		}

		/// <summary>The number of outline item objects Write adds.</summary>
		public int ObjectCount { get; private set; }

		/// <summary>Counts the outline items before object numbers are handed out.</summary>
		public void Prepare()
		{
			ObjectCount = Count;
		}

		/// <summary>
		/// Writes the outline items as consecutive objects starting at the writer's current number;
		/// <paramref name="outlinesObject"/> is the outline root they hang under.
		/// </summary>
		public void Write(PdfStreamWriter writer, int outlinesObject, PsPages pages, int[] pagesIds, PdfVersion version)
		{
			int firstId = writer.GetCurrentObjectID();
			for (int i = 0; i < ObjectCount; i++)
			{
				var bookmark = this[i];
				writer.StartObj();
				writer.WriteLine("<<");
				writer.WriteLine("/Title " + PdfDocumentOptions.ToPdfString(bookmark.Text ?? string.Empty));
				writer.WriteLine("/Parent {0} 0 R", outlinesObject);
				if (i > 0)
					writer.WriteLine("/Prev {0} 0 R", firstId + i - 1);
				if (i < ObjectCount - 1)
					writer.WriteLine("/Next {0} 0 R", firstId + i + 1);
				if (bookmark.PageIndex >= 0 && bookmark.PageIndex < pagesIds.Length)
				{
					float top = ((float)pages[bookmark.PageIndex].Size.Height - bookmark.Offset) * PointsPerInch;
					writer.WriteLine("/Dest [{0} 0 R /XYZ 0 {1} 0]", pagesIds[bookmark.PageIndex],
						top.ToString("0.##", CultureInfo.InvariantCulture));
				}
				writer.WriteLine(">>");
				writer.EndObj();
			}
		}
	}
}

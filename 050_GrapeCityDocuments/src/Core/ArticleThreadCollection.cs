/*
 * Holds a document's article threads, owned by a DocumentContext and built from PDF objects by
 * FromObject or FromDictionary. It is fixed-size, cannot be recreated as a copy for merging, and
 * can prune beads that sit on pages which will not be written.
 */
using System;
using System.Runtime.CompilerServices;
using GrapeCity.Documents.Pdf;
using GrapeCity.Documents.Pdf.Articles;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Wrappers;

using GrapeCity.Documents.OpenType;
namespace GrapeCity.Documents.Core
{
	class ArticleThreadCollection: PdfOwnedCollection<ArticleThread>
	{
		public ArticleThreadCollection()
		{
			FixedSize = true;
		}

		#region object model

		private protected override PdfCollection<ArticleThread> CreateSameType(MergeDocumentsData mergeData)
		{
			// Copying this collection into a merged document is refused outright.
			throw new InvalidOperationException();
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		internal static ArticleThreadCollection FromObject(GrapeCity.Documents.Pdf.EldeRaDocument doc, IPdfObject objArr, DocumentContext owner, bool forReading)
		{
			return Create<ArticleThreadCollection, ArticleThread, IPdfDict, DocumentContext>(doc, objArr, owner, forReading, true,
				GrapeCity.Documents.Pdf.Articles.ArticleThread.Create);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		internal static ArticleThreadCollection FromDictionary(GrapeCity.Documents.Pdf.EldeRaDocument doc, IPdfDict dict, PdfName name, DocumentContext owner, bool forReading)
		{
			return Create<ArticleThreadCollection, DocumentContext>(doc, dict, name, owner, forReading,
				(d, arr, owner, forReading) => FromObject(d, arr, owner, forReading));
		}

		#endregion

		/// <summary>
		/// Each thread's beads are scanned from the end so that a removal does not skip the bead
		/// behind it. A bead is dropped when the document reports its page will not be written.
		/// </summary>
		internal void RemoveUnusedBeads()
		{
			var doc = Document;
			foreach (var thread in this)
				for (int ix = thread.Beads.Count-1; ix >= 0; ix--)
				{
					var bead = thread.Beads[ix];
					if (!doc.ShouldWriteObject(bead.Page))
						thread.Beads.Remove(bead);
				}
		}

		public DocumentContext Catalog { get => (DocumentContext)Owner; internal set => Owner = value; }

		public GrapeCity.Documents.Pdf.EldeRaDocument Document => Catalog?.Doc;
	}
}

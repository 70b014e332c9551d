/*
 * Writes a document as a linearized PDF and loads one from a stream through PdfDocumentParser. The
 * writer emits the linearization dictionary with placeholder values, buffers the first page and
 * its objects in memory, reserves gaps for the first-page cross-reference table and the primary
 * hint stream, and writes the remaining pages, shared resources, catalog parts and embedded files
 * straight to the file. It then renumbers all objects through a sorted order, fills the reserved
 * gaps, and patches placeholders, object headers and references in place. The loading side clears
 * the document, opens the parser, and resolves objects through the entries in PageTreeStateValue.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Runtime.CompilerServices;
using GrapeCity.Documents.Pdf.AcroForms;
using GrapeCity.Documents.Pdf.Localization;
using GrapeCity.Documents.Pdf.Log;
using GrapeCity.Documents.Pdf.Security;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Text;
using GrapeCity.Documents.Pdf.Writer;
using GrapeCity.Documents.Pdf.Wrappers;
using GrapeCity.Documents.OpenType;

namespace GrapeCity.Documents.Pdf
{
	public partial class EldeRaDocument
	{
		/// <summary>
		/// Works in one forward pass and then seeks back, so every value that is known only later
		/// is first written as a fixed-width placeholder. Objects get provisional ids in
		/// ObjectTableValue as they are written, and are renumbered at the end through order and
		/// newIndex. The first cross-reference section lists firstPageIds.Count entries of order,
		/// starting at the linearization dictionary's new number, and the main section lists
		/// entries 1 to mainCount-1. ObjectOrderComparer must therefore place the first-page ids
		/// together at the end of the order.
		/// </summary>
		private void WriteLinearizedDocument()
		{
			PageCollection pages = Core.Pages.Pages;
			int pageCount = pages.Count;
			Page firstPage;
			SourcePageState firstPageState;
			// Holds one state per page. The array is empty when there are no pages, and index 0
			// always belongs to the first page.
			SourcePageState[] pageStates = new SourcePageState[pages.Count];

			// With no pages, firstPage and firstPageState stay null, the O and E entries are
			// omitted, and their patch positions are set to -1.
			if (pages.Count <= 0)
			{
				firstPage = null;
				firstPageState = null;
			}
			else
			{
				firstPage = pages[0];
				firstPageState = new SourcePageState(firstPage);
				pageStates[0] = firstPageState;
				for (int i = 1; i < pageCount; i++)
					pageStates[i] = new SourcePageState(pages[i]);
			}

			var sharedObjects = new HashSet<IPdfObject>();
			StreamPositionTracker outlinesTracker = null;
			StreamPositionTracker destsTracker = null;
			StreamPositionTracker infoTracker = null;
			StreamPositionTracker fieldsTracker = null;
			var catalogCollector = new ObjectSetCollector();
			var embeddedCounts = new List<PageCounts>();
			this.EmbeddedFiles2 = new List<EmbeddedFileStream>();

			var dests = Core.NamedDestinations;
			dests.bn();
			var names = Core.NamesTree;
			names.bn();
			var nameTree = names.DestinationTree;
			nameTree.c();
			Core.AcroForm.bn();
			var extras = Core.PageLabels;
			extras.c();
			var outlines = Core.Outlines;
			outlines.bn();
			var outputIntents = Core.OutputIntents;
			foreach (OutputIntent intent in outputIntents)
				intent.bn();
			var viewerPrefs = Core.Preferences;
			Core.Pages.bn();
			var metadata = Core.Metadata;
			// Every catalog part is fetched and processed before FinalizeObjects, and both steps
			// happen before the first object is written below.
			FinalizeObjects();
			PageMode pageMode = Core.PageDisplayMode;

			var writer = (IObjectVisitor)this.streamWriter;

			// The linearization dictionary is written first, at the writer's current position. The
			// L, H (offset and length), O, E and T values are placeholders of MaxInt64Length that
			// are overwritten near the end, once the file length, the hint stream and the xref
			// offsets are known.
			int linearizationId = ObjectTableValue.AllocateId();
			writer.BeginObj(linearizationId, "Linearization Parameter", false);
			writer.BeginDict();
			writer.AddDictEntryRaw(PdfName.Std.Linearized, "1.0");
			writer.AddDictEntryPlaceHolder(PdfName.Std.L, PdfStreamWriterBase.MaxInt64Length, out long fileLengthPos);
			writer.BeginArrayEntry(PdfName.Std.H);
			writer.WritePlaceHolder(PdfStreamWriterBase.MaxInt64Length, out long hintOffsetPos);
			writer.WritePlaceHolder(PdfStreamWriterBase.MaxInt64Length, out long hintLengthPos);
			writer.EndArrayEntry();

			long firstPageObjPos;
			long firstPageEndPos;
			if (firstPage != null)
			{
				writer.AddDictEntryPlaceHolder(PdfName.Std.O, PdfStreamWriterBase.MaxInt64Length, out firstPageObjPos);
				writer.AddDictEntryPlaceHolder(PdfName.Std.E, PdfStreamWriterBase.MaxInt64Length, out firstPageEndPos);
			}
			else
			{
				firstPageObjPos = -1L;
				firstPageEndPos = -1L;
			}

			writer.AddDictEntry(PdfName.Std.N, pageCount);
			writer.AddDictEntryPlaceHolder(PdfName.Std.T, PdfStreamWriterBase.MaxInt64Length, out long mainXrefPos);
			writer.EndDict();
			writer.EndObj();
			// The first-page cross-reference table is later written starting here, into the gap
			// that is reserved after the buffered section has been laid out.
			long linearizationEnd = writer.GetPosition();

			Stream mainStream = writer.Stream;

			int encryptId;
			int hintStreamId;
			int firstPageFirstIndex;
			int firstPageLastIndex;
			int firstPageObjCount;
			HashSet<int> firstPageIds;
			long firstPageEnd;

			// The first-page section goes to memory because its final file position depends on the
			// size of the xref gap. That size grows with firstPageIds.Count, which is only known
			// after the first page has been written. Offsets recorded here are relative to the
			// buffer and are shifted by bodyStart below.
			using (var buffer = new MemoryStream())
			{
				writer.Stream = buffer;

				CollectObject(outlines);
				CollectObject(Core.AcroForm);
				CollectObject(dests);
				CollectObject(names);
				CollectObject(nameTree);
				CollectObject(Core.Pages);
				CollectObject(metadata);
				CollectObject(Core.StructTree);
				CollectObject(extras);
				CollectObject(Core.Threads);

				// The catalogCollector filter is active only while the catalog and the AcroForm
				// are written. The objects it collects are written later in the main section.
				writer.ObjectFilter = new Func<IObjectVisitor, IPdfObject, bool>(catalogCollector.Visit);
				writer.WriteIndirectIfNeeded(Core);
				writer.ObjectFilter = null;

				foreach (OutputIntent intent in outputIntents)
					writer.WriteIndirectIfNeeded(intent);

				writer.WriteIndirectIfNeeded(viewerPrefs);

				writer.ObjectFilter = new Func<IObjectVisitor, IPdfObject, bool>(catalogCollector.Visit);
				writer.WriteIndirectIfNeeded(Core.AcroForm);
				writer.ObjectFilter = null;

				writer.WriteIndirectIfNeeded(Core.OpenAction);
				writer.WriteIndirectIfNeeded(Core.OptionalContents);
				writer.WriteIndirectIfNeeded(SecurityValue.EncryptHandler);

				if (SecurityValue.EncryptHandler == null || SecurityValue.EncryptHandler.ObjID.IsEmpty())
					encryptId = -1;
				else
					encryptId = SecurityValue.EncryptHandler.ObjID.ID;

				long start;
				PageObjectCollector firstPageCollector = null;

				// SetCount is reset so that, after the page dictionary is written through
				// PageObjectCollector, it holds just the objects written in this step. Index and
				// Start start from this count and byte length, and the content streams and
				// resources add to them below.
				if (firstPage != null)
				{
					ObjectTableValue.SetCount = 0;
					start = writer.GetPosition();
					firstPageCollector = new PageObjectCollector();
					writer.ObjectFilter = new Func<IObjectVisitor, IPdfObject, bool>(firstPageCollector.Visit);
					writer.WriteIndirectIfNeeded(firstPage);
					writer.ObjectFilter = null;
					firstPageState.Index = ObjectTableValue.SetCount;
					firstPageState.Start = writer.GetPosition() - start;
				}

				// Outlines go into the first-page section only when the page mode is UseOutlines
				// or the default. In every other case they are written after the shared objects.
				if (outlines.ag.Count > 0)
				{
					if (pageMode == PageMode.UseOutlines || pageMode == default(PageMode))
						outlinesTracker = WriteObjectGraph(writer, outlines);
				}

				// The counters are reset so that firstPageObjCount, FirstSetIndex and LastSetIndex
				// describe only the first page's content streams and collected objects, and not
				// the catalog or the outlines written before.
				ObjectTableValue.SetCount = 0;
				ObjectTableValue.FirstSetIndex = 0;

				if (firstPage != null)
				{
					writer.ObjectFilter = new Func<IObjectVisitor, IPdfObject, bool>(IsNonFieldObject);
					start = writer.GetPosition();

					if (firstPageCollector.PageStreams.Count > 0)
					{
						long streamsStart = writer.GetPosition();
						int firstStreamId = firstPageCollector.PageStreams[0].ObjID.ID;
						foreach (PageContentStream contentStream in firstPageCollector.PageStreams)
							writer.WriteIndirectIfNeeded(contentStream);
						firstPageState.Bytes = writer.GetPosition() - streamsStart;
						// Size is the distance from the page object to its first content stream,
						// in final offsets. For example, a page at 1000 and a first stream at 1240
						// give 240. Bytes is the total length of all content streams.
						firstPageState.Size = ObjectTableValue.GetOffset(firstStreamId) - ObjectTableValue.GetOffsetById(firstPage.ObjID);
					}
					else
					{
						firstPageState.Size = 0L;
						firstPageState.Bytes = 0L;
					}

					foreach (IPdfObject obj in firstPageCollector.Objects)
						writer.WriteIndirectIfNeeded(obj);

					// Index and Start accumulate, so the first page's totals include both the
					// page-dictionary step and this step.
					firstPageState.Index += ObjectTableValue.SetCount;
					firstPageState.Start += writer.GetPosition() - start;
					writer.ObjectFilter = null;
				}

				firstPageObjCount = ObjectTableValue.SetCount;
				firstPageFirstIndex = ObjectTableValue.FirstSetIndex;
				firstPageLastIndex = ObjectTableValue.LastSetIndex;
				firstPageIds = ObjectTableValue.GetUsedIds();
				// The hint stream id is allocated after the first-page ids are gathered, and it is
				// added to them so that it appears in the first-page cross-reference table.
				hintStreamId = ObjectTableValue.AllocateId();
				firstPageIds.Add(hintStreamId);

				// space reserved for the first-page cross-reference table and trailer
				int xrefReserve = 6;
				xrefReserve += PdfStreamWriterBase.MaxInt32Length + 1 + PdfStreamWriterBase.MaxInt32Length + 2;
				// Each cross-reference entry takes 20 bytes, so the gap grows by 20 for every
				// first-page id; the remaining terms budget for the header and trailer text.
				xrefReserve += firstPageIds.Count * 20;
				xrefReserve += 9;
				xrefReserve += 4;
				xrefReserve += 6 + PdfStreamWriterBase.MaxInt32Length + 2;
				xrefReserve += 6 + PdfStreamWriterBase.MaxInt64Length + 2;
				xrefReserve += 6 + PdfStreamWriterBase.MaxInt32Length + 4 + 2;
				xrefReserve += 6 + PdfStreamWriterBase.MaxInt32Length + 4 + 2;
				xrefReserve += 9 + PdfStreamWriterBase.MaxInt32Length + 4 + 2;
				xrefReserve += 77;
				xrefReserve += 4;
				xrefReserve += 11;
				xrefReserve += PdfStreamWriterBase.MaxInt64Length + 2;
				xrefReserve += 7;

				// The gap is written directly to mainStream, right after the linearization
				// dictionary, as spaces followed by NewLine. The table written at linearizationEnd
				// later must fit inside it, or it would overwrite the first-page objects.
				GrapeCity.Documents.OpenType.CollectionExtensions.WriteRepeatedByte(mainStream, 32, xrefReserve - 2);
				mainStream.Write(PdfTokens.NewLine, 0, PdfTokens.NewLine.Length);

				// Offsets recorded in the buffer start at 0, so adding bodyStart turns them into
				// file offsets. For example, buffer offset 150 with bodyStart 2000 becomes 2150.
				// Negative offsets mark unwritten objects and are left alone. The linearization id
				// is skipped because it was written to the file at its real position.
				long bodyStart = mainStream.Position;
				for (int id = 1; id < ObjectTableValue.Count; id++)
				{
					if (id != linearizationId)
					{
						long offset = ObjectTableValue.GetOffset(id);
						if (offset >= 0L)
							ObjectTableValue.SetOffset(id, offset + bodyStart);
						ObjectTableValue.ShiftOffsets(id, bodyStart);
					}
				}

				buffer.Seek(0L, SeekOrigin.Begin);
				BitFlags.bm(buffer, mainStream, false);
				// The position reached after the buffered data is added to the file is kept as the
				// end of the first-page section, and it later fills E.
				firstPageEnd = mainStream.Position;
			}

			// Resources used by pages 2 to n and by the AcroForm default resources are compared
			// with the first page's resources. This gathers the shared objects and their count,
			// which sizes the hint-stream reserve.
			int sharedCount = 0;
			PageResources firstResources = firstPageState?.Resources;
			for (int i = 1; i < pageStates.Length; i++)
				CollectReferencedObjects(pageStates[i].Resources, firstResources, sharedObjects, ref sharedCount);
			CollectReferencedObjects(Core.AcroForm.DefaultResources, firstResources, sharedObjects, ref sharedCount);

			// space reserved for the primary hint stream
			int hintReserve = PdfStreamWriterBase.MaxInt32Length + 6 + 2;
			hintReserve += 4;
			hintReserve += (3 + PdfStreamWriterBase.MaxInt64Length + 2) * 5;
			hintReserve += 4;
			hintReserve += 7;
			hintReserve += 11;
			hintReserve += 8;
			// Per-page data is budgeted at 160 bits per page plus 40 bits per shared reference,
			// converted to bytes. For example, 10 pages and 4 shared objects give 36 + (1600 +
			// 160) / 8 = 256 bytes. Shared-table entries are budgeted at 192 bits each.
			hintReserve += 36 + (pages.Count * 160 + sharedCount * 40) / 8;
			hintReserve += 24 + (sharedCount + firstPageObjCount) * 192 / 8;
			if (outlines.ag.Count > 0)
				hintReserve += 16;
			if (!dests.Empty)
				hintReserve += 16;
			hintReserve += 16;
			if (!Core.AcroForm.ObjID.IsEmpty())
				hintReserve += XrefEntryOffset(0);

			// The hint stream offset is fixed now, and the gap is filled with spaces. The stream
			// is written into this gap at the end, and it must not be longer than hintReserve.
			long hintStreamOffset = mainStream.Position;
			ObjectTableValue.SetOffset(hintStreamId, hintStreamOffset);
			GrapeCity.Documents.OpenType.CollectionExtensions.WriteRepeatedByte(mainStream, 32, hintReserve - 2);
			mainStream.Write(PdfTokens.NewLine, 0, PdfTokens.NewLine.Length);

			writer.Stream = mainStream;

			// Objects in sharedObjects are skipped while pages are written, so that each of them
			// is emitted once in the shared section.
			var pageCollector = new FilteredObjectCollector();
			pageCollector.SkipSet = sharedObjects;

			// Each later page follows the same steps as the first page, but its Index and Start
			// come from a single pass measured from pageStart.
			for (int i = 1; i < pageStates.Length; i++)
			{
				SourcePageState state = pageStates[i];
				ObjectTableValue.SetCount = 0;
				long pageStart = writer.GetPosition();
				pageCollector.Clear2();
				writer.ObjectFilter = new Func<IObjectVisitor, IPdfObject, bool>(pageCollector.Visit);
				writer.WriteIndirectIfNeeded(state.Page);
				writer.ObjectFilter = new Func<IObjectVisitor, IPdfObject, bool>(IsNonFieldObject);

				if (pageCollector.PageStreams.Count > 0)
				{
					long streamsStart = writer.GetPosition();
					int firstStreamId = pageCollector.PageStreams[0].ObjID.ID;
					foreach (PageContentStream contentStream in pageCollector.PageStreams)
						writer.WriteIndirectIfNeeded(contentStream);
					state.Bytes = writer.GetPosition() - streamsStart;
					state.Size = ObjectTableValue.GetOffset(firstStreamId) - ObjectTableValue.GetOffsetById(state.Page.ObjID);
				}
				else
				{
					state.Size = 0L;
					state.Bytes = 0L;
				}

				foreach (IPdfObject obj in pageCollector.Objects)
					writer.WriteIndirectIfNeeded(obj);

				state.Index = ObjectTableValue.SetCount;
				state.Start = writer.GetPosition() - pageStart;
			}

			writer.ObjectFilter = null;
			ObjectTableValue.FirstSetIndex = 0;
			ObjectTableValue.SetCount = 0;

			// The counters were reset just before this, so FirstSetIndex, LastSetIndex and
			// SetCount describe only the shared objects.
			long sharedStart = writer.GetPosition();
			foreach (IPdfObject obj in sharedObjects)
				writer.WriteIndirectIfNeeded(obj);

			int sharedFirstIndex = ObjectTableValue.FirstSetIndex;
			int sharedLastIndex = ObjectTableValue.LastSetIndex;
			int sharedObjCount = ObjectTableValue.SetCount;

			writer.WriteIndirectIfNeeded(Core.Pages);

			if (outlines.ag.Count > 0 && pageMode != PageMode.UseOutlines && pageMode != default(PageMode))
				outlinesTracker = WriteObjectGraph(writer, outlines);

			writer.WriteIndirectIfNeeded(metadata);
			writer.WriteIndirectIfNeeded(Core.StructTree);
			writer.WriteIndirectIfNeeded(extras);
			writer.WriteIndirectIfNeeded(Core.Threads);

			// Trackers record the start position and the counts around a group of writes, and
			// Capture closes the group. The hint stream reads their values later.
			if (Core.AcroForm.Fields.Count > 0)
			{
				fieldsTracker = new StreamPositionTracker(writer);
				foreach (Field field in Core.AcroForm.Fields)
					writer.WriteIndirectIfNeeded(field);
				fieldsTracker.Capture(writer);
			}

			writer.WriteIndirectIfNeeded(dests);
			writer.WriteIndirectIfNeeded(names);

			foreach (IPdfObject obj in catalogCollector.Collected)
				writer.WriteIndirectIfNeeded(obj);

			// The destinations block and its tracker exist only when there are named destinations
			// or name-tree entries.
			if (IPdfDictExt.Count(dests) > 0 || nameTree.k.Count > 0)
			{
				destsTracker = new StreamPositionTracker(writer);
				foreach (IDestination dest in dests.Entries.Values)
					writer.WriteIndirectIfNeeded(dest);
				foreach (IDestination dest in nameTree.k.Values)
					writer.WriteIndirectIfNeeded(dest);
				destsTracker.Capture(writer);
			}

			infoTracker = new StreamPositionTracker(writer);
			writer.WriteIndirectIfNeeded(DocumentInfoValue);
			infoTracker.Capture(writer);

			// For each embedded file, the first set index, the byte length and the number of
			// objects written are kept in a PageCounts entry, which feeds the embedded-file hint
			// table.
			long embeddedStart = writer.GetPosition();
			// The Filtering flag is set only while the embedded file streams are written.
			writer.Filtering = true;
			foreach (EmbeddedFileStream embeddedFile in this.EmbeddedFiles2)
			{
				ObjectTableValue.SetCount = 0;
				ObjectTableValue.FirstSetIndex = 0;
				long fileStart = writer.GetPosition();
				writer.WriteIndirectIfNeeded(embeddedFile);
				var counts = new PageCounts();
				counts.Pages2 = ObjectTableValue.FirstSetIndex;
				counts.Fonts2 = (int)(writer.GetPosition() - fileStart);
				counts.Forms = ObjectTableValue.SetCount;
				embeddedCounts.Add(counts);
			}
			writer.Filtering = false;

			// The main cross-reference table starts right after the last body object, and this
			// offset also goes into the first trailer.
			long xrefOffset = writer.GetPosition();

			var order = new int[ObjectTableValue.Count];
			for (var i = 0; i < order.Length; i++)
				order[i] = i;

			// order starts as the identity, and after sorting it lists the old ids in their new
			// sequence. newIndex is its inverse: if order is [0,3,1,2], then newIndex[3] is 1.
			Array.Sort<int>(order, new ObjectOrderComparer(firstPageIds, ObjectTableValue));

			var newIndex = new int[order.Length];
			for (var i = 0; i < newIndex.Length; i++)
				newIndex[order[i]] = i;

			// first-page cross-reference table
			writer.Seek(linearizationEnd, SeekOrigin.Begin);

			int firstXrefStart = newIndex[linearizationId];
			writer.WriteCrossRefTableHeader(firstXrefStart, firstPageIds.Count, false);
			for (var i = 0; i < firstPageIds.Count; i++)
			{
				var index = order[i + firstXrefStart];
				writer.WriteCrossRefTableItem(index);
			}

			// The first trailer records the total object count, the main xref offset, the root id
			// and the encryption id, which is -1 when there is no encryption handler.
			writer.WriteCrossRefTableTrailer(0L, ObjectTableValue.Count, xrefOffset, Core.ObjID.ID, encryptId, true, true, 0);

			// main cross-reference table
			writer.Seek(xrefOffset, SeekOrigin.Begin);
			writer.WriteCrossRefTableHeader(0, ObjectTableValue.Count - firstPageIds.Count, true);

			// This position is what T is patched with at the end.
			long mainXrefOffset = writer.GetPosition() - 21L;
			int mainCount = ObjectTableValue.Count - firstPageIds.Count;
			for (int i = 1; i < mainCount; i++)
			{
				var index = order[i];
				writer.WriteCrossRefTableItem(index);
			}

			// The main trailer points back to linearizationEnd, where the first-page table was
			// written.
			writer.WriteCrossRefTableTrailer(linearizationEnd, ObjectTableValue.Count, -1L, -1, -1, false, false, 4096);

			long sharedTableOffset = -1L;
			long outlinesTableOffset = -1L;
			long destsTableOffset = -1L;
			long infoTableOffset = -1L;
			long fieldsTableOffset = -1L;
			long embeddedTableOffset = -1L;
			long hintStreamLength;

			using (var hintData = new MemoryStream())
			{
				// page offset hint table header
				WriteInt32BigEndian(hintData, 0);
				WriteInt32BigEndian(hintData, firstPage == null ? 0 : (int)ObjectTableValue.GetOffsetById(firstPage.ObjID));
				// Each per-page value below is written as a full 32-bit integer.
				WriteInt16BigEndian(hintData, 32);
				WriteInt32BigEndian(hintData, 0);
				WriteInt16BigEndian(hintData, 32);
				WriteInt32BigEndian(hintData, 0);
				WriteInt16BigEndian(hintData, 32);
				WriteInt32BigEndian(hintData, 0);
				WriteInt16BigEndian(hintData, 32);
				WriteInt16BigEndian(hintData, 32);
				WriteInt16BigEndian(hintData, 32);
				WriteInt16BigEndian(hintData, 8);
				WriteInt16BigEndian(hintData, 8);

				// Columns are written one after another, with one value per page: first the object
				// counts, then the byte lengths.
				foreach (SourcePageState state in pageStates)
					WriteInt32BigEndian(hintData, state.Index);

				foreach (SourcePageState state in pageStates)
					WriteInt32BigEndian(hintData, (int)state.Start);

				// The first page always contributes 0 here. A later page whose Resources is null
				// contributes no value.
				foreach (SourcePageState state in pageStates)
				{
					if (state == firstPageState)
					{
						WriteInt32BigEndian(hintData, 0);
					}
					else
					{
						PageResources resources = state.Resources;
						if (resources != null)
						{
							WriteInt32BigEndian(hintData,
								resources.f.c() + resources.j.c() + resources.h.c() +
								resources.l.c() + resources.n.c() + resources.ColorSpaces.c());
						}
					}
				}

				// A resource that is also on the first page is numbered from the start of the
				// first-page block. Any other resource is numbered from the shared block and
				// shifted by firstPageObjCount. For example, with 5 first-page objects, a font at
				// new number 42 and sharedFirst 40, the value written is 7.
				int sharedFirst = newIndex[sharedFirstIndex];
				int firstPageFirst = newIndex[firstPageFirstIndex];
				PageResources firstPageResources = firstPageState?.Resources;

				for (int i = 1; i < pageStates.Length; i++)
				{
					PageResources resources = pageStates[i].Resources;
					if (resources == null)
						continue;

					foreach (Font font in resources.f.b)
					{
						if (firstPageResources.f.d(font))
							WriteInt32BigEndian(hintData, newIndex[font.ObjID.ID] - firstPageFirst);
						else
							WriteInt32BigEndian(hintData, newIndex[font.ObjID.ID] - sharedFirst + firstPageObjCount);
					}

					foreach (PdfWrapperBase wrapper in resources.j.b)
					{
						if (firstPageResources.j.d(wrapper))
							WriteInt32BigEndian(hintData, newIndex[wrapper.ObjID.ID] - firstPageFirst);
						else
							WriteInt32BigEndian(hintData, newIndex[wrapper.ObjID.ID] - sharedFirst + firstPageObjCount);
					}

					foreach (ExtGStateWrapper extGState in resources.h.b)
					{
						if (firstPageResources.h.d(extGState))
							WriteInt32BigEndian(hintData, newIndex[extGState.ObjID.ID] - firstPageFirst);
						else
							WriteInt32BigEndian(hintData, newIndex[extGState.ObjID.ID] - sharedFirst + firstPageObjCount);
					}

					foreach (PatternResource pattern in resources.l.b)
					{
						if (firstPageResources.l.d(pattern))
							WriteInt32BigEndian(hintData, newIndex[pattern.ObjID.ID] - firstPageFirst);
						else
							WriteInt32BigEndian(hintData, newIndex[pattern.ObjID.ID] - sharedFirst + firstPageObjCount);
					}

					foreach (ColorSpaceResource colorSpace in resources.n.b)
					{
						if (firstPageResources.n.d(colorSpace))
							WriteInt32BigEndian(hintData, newIndex[colorSpace.ObjID.ID] - firstPageFirst);
						else
							WriteInt32BigEndian(hintData, newIndex[colorSpace.ObjID.ID] - sharedFirst + firstPageObjCount);
					}

					foreach (var colorSpace in resources.ColorSpaces.b)
					{
						if (firstPageResources.ColorSpaces.d(colorSpace))
							WriteInt32BigEndian(hintData, newIndex[colorSpace.ObjID.ID] - firstPageFirst);
						else
							WriteInt32BigEndian(hintData, newIndex[colorSpace.ObjID.ID] - sharedFirst + firstPageObjCount);
					}
				}

				// A zero byte is written for each resource reference of pages 2 to n.
				for (int i = 1; i < pageStates.Length; i++)
				{
					PageResources resources = pageStates[i].Resources;
					if (resources != null)
					{
						int count = resources.f.c() + resources.j.c() + resources.h.c() +
							resources.l.c() + resources.n.c() + resources.ColorSpaces.c();
						for (int j = 0; j < count; j++)
							hintData.WriteByte(0);
					}
				}

				foreach (SourcePageState state in pageStates)
					WriteInt32BigEndian(hintData, (int)state.Size);

				foreach (SourcePageState state in pageStates)
					WriteInt32BigEndian(hintData, (int)state.Bytes);

				// shared object hint table
				int firstPageLast = newIndex[firstPageLastIndex];
				// The shared objects' start offset has hintReserve subtracted, which removes the
				// reserved hint-stream area from it.
				sharedTableOffset = hintData.Position;
				WriteInt32BigEndian(hintData, sharedFirst);
				WriteInt32BigEndian(hintData, (int)sharedStart - hintReserve);
				WriteInt32BigEndian(hintData, firstPageObjCount);
				WriteInt32BigEndian(hintData, firstPageObjCount + sharedObjCount);
				WriteInt16BigEndian(hintData, 0);
				WriteInt32BigEndian(hintData, 0);
				WriteInt16BigEndian(hintData, 31);

				// Each object's length is the difference between the offsets of consecutive
				// entries in order, shifted left one bit. For example, offsets 3000 and 3120 give
				// 120, which is written as 240. The entry after the last counted object must
				// therefore exist.
				for (int i = firstPageFirst; i <= firstPageLast; i++)
				{
					long length = ObjectTableValue.GetOffset(order[i + 1]) - ObjectTableValue.GetOffset(order[i]);
					WriteInt32BigEndian(hintData, (int)(length << 1));
				}

				if (sharedObjCount > 0)
				{
					int sharedLast = newIndex[sharedLastIndex];
					for (int i = sharedFirst; i <= sharedLast; i++)
					{
						long length = ObjectTableValue.GetOffset(order[i + 1]) - ObjectTableValue.GetOffset(order[i]);
						WriteInt32BigEndian(hintData, (int)(length << 1));
					}
				}

				if (outlinesTracker != null)
				{
					outlinesTableOffset = hintData.Position;
					WriteXrefEntry(outlinesTracker, hintData, newIndex, hintReserve);
				}

				if (destsTracker != null)
				{
					destsTableOffset = hintData.Position;
					WriteXrefEntry(destsTracker, hintData, newIndex, hintReserve);
				}

				if (infoTracker != null)
				{
					infoTableOffset = hintData.Position;
					WriteXrefEntry(infoTracker, hintData, newIndex, hintReserve);
				}

				if (fieldsTracker != null)
				{
					fieldsTableOffset = hintData.Position;
					WriteInt32BigEndian(hintData, newIndex[fieldsTracker.Count]);
					WriteInt32BigEndian(hintData, (int)fieldsTracker.Start - hintReserve);
					WriteInt32BigEndian(hintData, fieldsTracker.StreamCount);
					WriteInt32BigEndian(hintData, (int)fieldsTracker.Length);
					WriteInt32BigEndian(hintData, 0);
					WriteInt16BigEndian(hintData, 0);
				}

				// The embedded-file table holds the first object number, the start offset and the
				// file count, followed by columns for each file's first object, its object count
				// as a single byte, and its byte length.
				if (embeddedCounts.Count > 0)
				{
					embeddedTableOffset = hintData.Position;
					WriteInt32BigEndian(hintData, newIndex[embeddedCounts[0].Pages2]);
					WriteInt32BigEndian(hintData, (int)embeddedStart);
					WriteInt32BigEndian(hintData, embeddedCounts.Count);
					WriteInt16BigEndian(hintData, 32);
					WriteInt16BigEndian(hintData, 8);
					WriteInt16BigEndian(hintData, 32);
					WriteInt16BigEndian(hintData, 0);

					foreach (PageCounts counts in embeddedCounts)
						WriteInt32BigEndian(hintData, newIndex[counts.Pages2]);

					foreach (PageCounts counts in embeddedCounts)
						hintData.WriteByte((byte)counts.Forms);

					foreach (PageCounts counts in embeddedCounts)
						WriteInt32BigEndian(hintData, counts.Fonts2);
				}

				hintData.Seek(0L, SeekOrigin.Begin);

				// The hint stream is written into the gap reserved at hintStreamOffset. Its length
				// is measured afterward and becomes the second H value.
				writer.Seek(hintStreamOffset, SeekOrigin.Begin);
				writer.BeginObj(hintStreamId, "Primary Hint Stream", false);
				writer.BeginDict();

				if (sharedTableOffset > 0L)
					writer.AddDictEntry(PdfName.Std.S, sharedTableOffset);

				if (outlinesTableOffset > 0L)
					writer.AddDictEntry(PdfName.Std.O, outlinesTableOffset);

				if (destsTableOffset > 0L)
					writer.AddDictEntry(PdfName.Std.E, destsTableOffset);

				if (fieldsTableOffset > 0L)
					writer.AddDictEntry(PdfName.Std.V, fieldsTableOffset);

				if (infoTableOffset > 0L)
					writer.AddDictEntry(PdfName.Std.I, infoTableOffset);

				if (embeddedTableOffset > 0L)
					writer.AddDictEntry(PdfName.Std.B, embeddedTableOffset);

				writer.EndStream(hintData, null, null, true, EncryptionStreamType.Default, false);
				writer.EndObj();

				hintStreamLength = writer.GetPosition() - hintStreamOffset;
			}

			// The file length is read at the end of the file, and then each placeholder in the
			// linearization dictionary is overwritten in place.
			writer.Seek(0L, SeekOrigin.End);

			long fileLength = writer.GetPosition();
			writer.Seek(fileLengthPos, SeekOrigin.Begin);
			writer.Write(fileLength.ToString());
			writer.Seek(hintOffsetPos, SeekOrigin.Begin);
			writer.Write(hintStreamOffset.ToString());
			writer.Seek(hintLengthPos, SeekOrigin.Begin);
			writer.Write(hintStreamLength.ToString());

			// Both positions are -1 when there are no pages, so O and E are patched only when
			// their placeholders were written.
			if (firstPageObjPos > 0L)
			{
				writer.Seek(firstPageObjPos, SeekOrigin.Begin);
				writer.Write(newIndex[firstPage.ObjID.ID].ToString());
			}

			if (firstPageEndPos > 0L)
			{
				writer.Seek(firstPageEndPos, SeekOrigin.Begin);
				writer.Write(firstPageEnd.ToString());
			}

			writer.Seek(mainXrefPos, SeekOrigin.Begin);
			writer.Write(mainXrefOffset.ToString());

			// Sorting changed every object number, so each object header is rewritten with its new
			// number, padded to PaddingBytesLarge's length. Each recorded reference position is
			// rewritten as "n 0 R", padded to PaddingBytesSmall's length. For example, id 7 that
			// maps to 3 becomes "3 0 obj".
			for (var id = 1; id < ObjectTableValue.Count; id++)
			{
				var newId = newIndex[id];
				var record = ObjectTableValue.GetEntry(id);
				if (record.Offset > 0L)
				{
					writer.Seek(record.Offset, SeekOrigin.Begin);
					writer.Write(string.Format("{0} 0 obj\r\n", newId), PdfDocStreamWriter.PaddingBytesLarge.Length);
				}

				if (record.RefOffsets != null)
				{
					string reference = string.Format("{0} 0 R", newId);
					for (int j = 0; j < record.RefOffsets.Count; j++)
					{
						writer.Seek(record.RefOffsets[j], SeekOrigin.Begin);
						writer.Write(reference, PdfDocStreamWriter.PaddingBytesSmall.Length);
					}
				}
			}

			// Leaves the writer at the end of the file.
			writer.Seek(fileLength, SeekOrigin.Begin);

			this.EmbeddedFiles2 = null;
		}

		/// <summary>
		/// Reflects the flag that Load receives from the parser's OpenDocument.
		/// </summary>
		public bool Linearized
		{
			get
			{
				return IsLinearizedSave;
			}
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		internal long GetParserPosition()
		{
			if (streamWriter != null && IncrementalSource.Source == streamWriter.Stream)
				return IncrementalSource.Position;
			return -1;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		internal void SetParserPosition(long position)
		{
			if (position != -1L)
				IncrementalSource.Position = position;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		internal IPdfObject GetObjectById(PdfObjID id)
		{
			var entry = PageTreeStateValue.GetEntry(id) as XrefEntryBase;
			return entry?.GetObject();
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		internal IPdfObject GetObjectByIndex(int index)
		{
			var entry = PageTreeStateValue.GetEntryAt(index) as XrefEntryBase;
			return entry?.GetObject();
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		internal void BindObjectId(IPdfObject source, IPdfObject target)
		{
			if (source.Indirect)
			{
				var objID = source.ObjID;
				if (!objID.IsEmpty())
					RegisterObject(objID, target);
			}
		}

		/// <summary>
		/// An object whose id was generated keeps that id, and any other object takes the given
		/// one. When the entry already has a cached object, the target takes the cached object's id
		/// instead. The id must have an XrefEntryBase entry.
		/// </summary>
		internal void RegisterObject(PdfObjID id, IPdfObject obj)
		{ 
			if (!obj.ObjIDGenerated)
				obj.ObjID = id;
			
			var entry = PageTreeStateValue.GetEntry(id) as XrefEntryBase;
			
			entry.Resolved = obj;
			if (entry.Cached != null)
			{
				obj.ObjID = entry.Cached.ObjID;
			}
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		internal IPdfObject FindObject(PdfObjID id)
		{
			var entry = PageTreeStateValue.GetEntry(id) as XrefEntryBase;
			return entry?.Resolved;
		}

		/// <summary>
		/// Clears the document, makes a new parser the incremental source, and takes the trailer,
		/// info dictionary, root, linearized flag and version from OpenDocument. The root is put
		/// into the trailer under the Pages key before Core reads the trailer. SaveCount and
		/// LastObjectOffset then keep the entry count and the startxref offset.
		/// </summary>
		public void Load(Stream stream, DecryptionOptions decryptionOptions)
		{
			bool done = false;
			try
			{
				Clear();

				IncrementalSource = new PdfDocumentParser(this, stream);

				IncrementalSource.OpenDocument(decryptionOptions, out var trailer, out var infoDict, 
					out var root, out IsLinearizedSave, out Core.CachedVersion);

				if (infoDict != null)
				{
					this.DocumentInfoValue = PdfResolveHelpers.ResolveWrapper<DocumentInfo, IPdfDict>(this, infoDict, null, DocumentInfo.Wrap);
				}
				else
				{
					this.DocumentInfoValue = null;
				}

				IPdfDictExt.Set(trailer, PdfName.Std.Pages, root);
				Core.LoadFromDictionary(trailer);
				SaveCount = PageTreeStateValue.Count;
				LastObjectOffset = IncrementalSource.StartXRefOffset;

				done = true;
			}
			catch (PdfException e)
			{
				if (ParserLog != null)
				{
					ParserLog.AddItem(new LogEntryException(e));
					if (ParserLog.OperationStack.Count > 0)
						e.Operations = ParserLog.OperationStack.ToArray();
				}

				throw;
			}
			catch (Exception e)
			{
				PdfException pdfe = new PdfException(string.Format(Strings.ParserUnexpectedException, e.Message), e);
				if (ParserLog != null)
				{
					ParserLog.AddItem(new LogEntryException(pdfe));
					if (ParserLog.OperationStack.Count > 0)
						pdfe.Operations = ParserLog.OperationStack.ToArray();
				}

				throw pdfe;
			}
			finally
			{
				// On any failure the document is cleared again, so a partial load is not kept.
				if (!done)
					Clear();
			}
		}

		/// <summary>
		/// Wraps a byte password in DecryptionOptions and loads.
		/// </summary>
		public void Load(Stream stream, byte[] password)
		{
			var dop = new DecryptionOptions();
			dop.BytesPassword = password;
			Load(stream, dop);
		}

		/// <summary>
		/// Wraps a string password, which may be null, in DecryptionOptions and loads.
		/// </summary>
		public void Load(Stream stream, string password = null)
		{
			DecryptionOptions dop = new DecryptionOptions();
			dop.StringPassword = password;
			Load(stream, dop);
		}


		[
			EditorBrowsable(EditorBrowsableState.Never)
		]
		public Stream GetStreamObjectData(int objID, bool decode = true)
		{
			if (IncrementalSource == null)
				return null;

			var entry = PageTreeStateValue.GetEntry(new PdfObjID(objID, 0)) as XrefEntryBase;

			if (entry == null)
				return null;

			var obj = entry.GetObject();

			if (!(obj is PdfStreamObjectBase stm))
				return null;


			if (decode)
				return stm.DetachStream2();
			else
				return stm.OpenDecodedStream(true);
		}

		/// <summary>
		/// Adds the object as a direct object entry in PageTreeStateValue and returns the id
		/// assigned to it. A null object throws ArgumentNullException.
		/// </summary>
		public PdfObjID RegisterPdfObject(IPdfObject ipo)
		{
			if (ipo == null)
				throw new ArgumentNullException("ipo");

			DirectObjectEntry entry = PageTreeStateValue.AddObject(ipo);
			return entry.ObjectId;
		}

		/// <summary>
		/// Returns the stream the parser reads from, or null before any Load.
		/// </summary>
		public Stream LoadStream
		{
			get
			{
				if (IncrementalSource != null)
					return IncrementalSource.Source;
				return null;
			}
		}
	}
}

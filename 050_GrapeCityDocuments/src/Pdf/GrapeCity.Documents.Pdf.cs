/*
 * Writes the document as a linearized PDF and gives access to the objects of a loaded one.
 * WriteLinearized writes a linearization dictionary with fixed-width placeholders, builds the
 * first-page section in memory, and reserves padding for the first cross-reference table and the
 * hint stream. It then writes the remaining pages, shared resources, catalog parts and embedded
 * files, and sorts the object numbers with a PageOrderComparer. Both cross-reference tables and
 * the hint stream go into the reserved space, and every placeholder, object header and reference
 * is patched in place. Load parses a stream through IncrementalInfo into ObjectTable and Catalog,
 * which the lookup helpers then read.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using GrapeCity.Documents.Core;
using GrapeCity.Documents.Pdf.AcroForms;
using GrapeCity.Documents.Pdf.Localization;
using GrapeCity.Documents.Pdf.Log;
using GrapeCity.Documents.Pdf.Security;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Text;
using GrapeCity.Documents.Pdf.Wrappers;
using GrapeCity.Documents.Pdf.Writer;

namespace GrapeCity.Documents.Pdf
{
	public partial class EldeRaDocument
	{
		/// <summary>
		/// Writer must be a RawObjectWriter or the cast below throws. Its output stream is read by
		/// Position and patched by seeking back many times, so it has to support seeking.
		/// EmbeddedFiles2 is replaced with an empty list at the start and set to null at the end.
		/// </summary>
		private void WriteLinearized()
		{
			int encryptNumber;
			int linearizationNumber;
			int hintNumber;
			int sharedFirstNumber;
			int sharedLastNumber;
			int firstPageFirstNumber;
			int firstPageLastNumber;
			long lengthPlaceholder;
			long hintOffsetPlaceholder;
			long hintLengthPlaceholder;
			long hintStreamPosition;
			long hintStreamLength;
			long endOfFirstPagePlaceholder;
			long mainXrefPlaceholder;
			long mainXrefPosition;
			long firstPagePlaceholder;
			long endOfFirstPage;
			int firstXrefReserve;
			long mainXrefStart;
			long sharedStart;
			int firstPageObjectCount;
			int sharedObjectCount;
			PageCollection pages = Catalog.PageTree.Pages;
			int pageCount = pages.Count;
			Page firstPage;
			PageRenderState firstPageState;
			// Index 0 holds the first page's state and later indexes follow page order; the hint
			// tables are written by iterating this array, so their entries follow the same order.
			PageRenderState[] pageStates = new PageRenderState[pages.Count];
			// With no pages, firstPage stays null, the O and E entries are left out of the
			// linearization dictionary, and their placeholders are -1 so they are skipped when
			// patching.
			if (pages.Count <= 0)
			{
				firstPage = null;
				firstPageState = null;
			}
			else
			{
				firstPage = pages[0];
				firstPageState = new PageRenderState(firstPage);
				pageStates[0] = firstPageState;
				int stateIndex = 1;
				for (int j = 1; j < pageCount; j++)
				{
					pageStates[stateIndex++] = new PageRenderState(pages[j]);
				}
			}
			// Filled by CollectReferencedObjects from pages 2..N and the AcroForm resources. The
			// per-page collector excludes these objects, so each is written once in the shared
			// section after the last page.
			HashSet<IPdfObject> sharedObjects = new HashSet<IPdfObject>();
			ObjectWriter outlinesWriter = null;
			ObjectWriter destinationsWriter = null;
			ObjectWriter infoWriter = null;
			ObjectWriter formWriter = null;
			// Used as the writer's ObjectFilter while the Catalog and AcroForm are written; the
			// objects it gathers are written later, after the name dictionary.
			ObjectSetVisitor catalogVisitor = new ObjectSetVisitor();
			List<IndexRange> embeddedRanges = new List<IndexRange>();
			EmbeddedFiles2 = new List<EmbeddedFileStream>();
			DocumentContext.CatalogNameTree namedDests = Catalog.NamedDestinations;
			// Prepare is called on each catalog part here, and PrepareSave after all of them,
			// before any byte of the linearization dictionary is written.
			namedDests.Prepare();
			DocumentContext.CatalogFieldSet nameDictionary = Catalog.NameDictionary;
			nameDictionary.Prepare();
			NameTree destTree = nameDictionary.DestinationTree;
			destTree.Prepare();
			Catalog.AcroForm.Prepare();
			ViewerSettingsDict viewerSettings = Catalog.ViewerSettings;
			viewerSettings.Prepare();
			OutlineRoot outlines = Catalog.Outlines;
			outlines.Prepare();
			OutputIntentList outputIntents = Catalog.OutputIntents;
			foreach (OutputIntent outputIntent in outputIntents)
			{
				outputIntent.Prepare();
			}
			ViewerPreferences viewerPreferences = Catalog.ViewerPreferences;
			Catalog.PageTree.Prepare();
			Metadata metadata = Catalog.Metadata;
			PrepareSave();
			PageMode pageMode = Catalog.PageMode;
			RawObjectWriter writer = (RawObjectWriter)Writer;
			// The linearization dictionary goes straight to the output stream, ahead of the
			// buffered first section. For that reason its number is skipped when buffered offsets
			// are rebased.
			linearizationNumber = CrossReferenceTable.NewObjectNumber();
			writer.BeginObj(linearizationNumber, "Linearization Parameter");
			writer.BeginDict();
			writer.AddDictEntryRaw(PdfName.Std.Linearized, "1.0");
			// L, both H values, O, E and T are reserved at the widest long width and overwritten
			// at the end by seeking back to the recorded placeholder positions.
			writer.AddDictEntryPlaceHolder(PdfName.Std.L, PdfStreamWriterBase.MaxLongLength, out lengthPlaceholder);
			writer.BeginArrayEntry(PdfName.Std.H);
			writer.WritePlaceHolder(PdfStreamWriterBase.MaxLongLength, out hintOffsetPlaceholder);
			writer.WritePlaceHolder(PdfStreamWriterBase.MaxLongLength, out hintLengthPlaceholder);
			writer.EndArrayEntry();
			if (firstPage != null)
			{
				writer.AddDictEntryPlaceHolder(PdfName.Std.O, PdfStreamWriterBase.MaxLongLength, out firstPagePlaceholder);
				writer.AddDictEntryPlaceHolder(PdfName.Std.E, PdfStreamWriterBase.MaxLongLength, out endOfFirstPagePlaceholder);
			}
			else
			{
				firstPagePlaceholder = -1L;
				endOfFirstPagePlaceholder = -1L;
			}
			writer.AddDictEntry(PdfName.Std.N, pageCount);
			writer.AddDictEntryPlaceHolder(PdfName.Std.T, PdfStreamWriterBase.MaxLongLength, out mainXrefPlaceholder);
			writer.EndDict();
			writer.EndObj();
			// The first cross-reference table is later written at this position, into the padding
			// reserved once the first section's size is known.
			long firstXrefPosition = writer.GetPosition();
			Stream output = writer.Stream;
			HashSet<int> firstSectionNumbers;
			// The first section is written to memory first, because the space reserved ahead of it
			// depends on how many object numbers it contains. Offsets recorded during these writes
			// are relative to the buffer start.
			using (MemoryStream firstPageBuffer = new MemoryStream())
			{
				writer.Stream = firstPageBuffer;
				SaveObject(outlines);
				SaveObject(Catalog.AcroForm);
				SaveObject(namedDests);
				SaveObject(nameDictionary);
				SaveObject(destTree);
				SaveObject(Catalog.PageTree);
				SaveObject(metadata);
				SaveObject(Catalog.AuxiliaryDict);
				SaveObject(viewerSettings);
				SaveObject(Catalog.ExtraDict);
				// The filter is active only while the catalog itself is written and is cleared
				// right after, so the output intents and viewer preferences that follow are not
				// offered to the visitor.
				writer.ObjectFilter = new Func<RawObjectWriter, IPdfObject, bool>(catalogVisitor.Visit);
				writer.WriteObjectIndirect(Catalog);
				writer.ObjectFilter = null;
				foreach (OutputIntent outputIntent in outputIntents)
				{
					writer.WriteObjectIndirect(outputIntent);
				}
				writer.WriteObjectIndirect(viewerPreferences);
				writer.ObjectFilter = new Func<RawObjectWriter, IPdfObject, bool>(catalogVisitor.Visit);
				writer.WriteObjectIndirect(Catalog.AcroForm);
				writer.ObjectFilter = null;
				writer.WriteObjectIndirect(Catalog.ExtraObject);
				writer.WriteObjectIndirect(Catalog.ExtraObject2);
				writer.WriteObjectIndirect(security.EncryptHandler);
				// Becomes -1 when there is no encrypt handler or its ObjID is empty; it is passed
				// to the first trailer.
				if (security.EncryptHandler == null || security.EncryptHandler.ObjID.IsEmpty())
				{
					encryptNumber = -1;
				}
				else
				{
					encryptNumber = security.EncryptHandler.ObjID.ID;
				}
				ResourceCollector firstPageCollector = null;
				long sectionStart;
				if (firstPage != null)
				{
					// The count is reset so that right after the page object is written it holds
					// the objects emitted for the page itself. ObjectNumber starts from that count
					// and later grows by the content and resource objects.
					CrossReferenceTable.WrittenCount = 0;
					sectionStart = writer.GetPosition();
					firstPageCollector = new ResourceCollector();
					// firstPageCollector gathers the page's content streams and other referenced
					// objects while the page dictionary is written, so they can be written right
					// after it.
					writer.ObjectFilter = new Func<RawObjectWriter, IPdfObject, bool>(firstPageCollector.Visit);
					writer.WriteObjectIndirect(firstPage);
					writer.ObjectFilter = null;
					firstPageState.ObjectNumber = CrossReferenceTable.WrittenCount;
					firstPageState.StartOffset = writer.GetPosition() - sectionStart;
				}
				// Outlines go into the first section only for UseOutlines or Default page mode; in
				// any other mode they are written after the page tree.
				if (outlines.Nodes.Count > 0 && (pageMode == PageMode.UseOutlines || pageMode == PageMode.Default))
				{
					outlinesWriter = CreateObjectWriter(writer, outlines);
				}
				// Counters are reset after the outlines writer, so firstPageObjectCount and the
				// first and last written numbers cover only the first page's content streams and
				// collected objects.
				CrossReferenceTable.WrittenCount = 0;
				CrossReferenceTable.FirstWrittenNumber = 0;
				if (firstPage != null)
				{
					// IsNotFormField filters what is written alongside the page content and
					// resources. The filter is cleared once the first page's objects are done.
					writer.ObjectFilter = new Func<RawObjectWriter, IPdfObject, bool>(this.IsNotFormField);
					sectionStart = writer.GetPosition();
					if (firstPageCollector.PageStreams.Count > 0)
					{
						long contentStart = writer.GetPosition();
						int firstContentNumber = firstPageCollector.PageStreams[0].ObjID.ID;
						foreach (PageContentStream pageContentStream in firstPageCollector.PageStreams)
						{
							writer.WriteObjectIndirect(pageContentStream);
						}
						// ByteLength counts the bytes of all content streams together. EndOffset
						// is the distance from the page object to its first content stream, for
						// example 1250 - 1000 = 250.
						firstPageState.ByteLength = writer.GetPosition() - contentStart;
						firstPageState.EndOffset = CrossReferenceTable.GetOffset(firstContentNumber) - CrossReferenceTable.GetObjectOffset(firstPage.ObjID);
					}
					else
					{
						firstPageState.EndOffset = 0L;
						firstPageState.ByteLength = 0L;
					}
					foreach (IPdfObject pageObject in firstPageCollector.Objects)
					{
						writer.WriteObjectIndirect(pageObject);
					}
					// Adds this pass's objects and bytes to the counts taken for the page
					// dictionary, giving the total for the whole first-page section.
					firstPageState.ObjectNumber += CrossReferenceTable.WrittenCount;
					firstPageState.StartOffset += writer.GetPosition() - sectionStart;
					writer.ObjectFilter = null;
				}
				firstPageObjectCount = CrossReferenceTable.WrittenCount;
				firstPageFirstNumber = CrossReferenceTable.FirstWrittenNumber;
				firstPageLastNumber = CrossReferenceTable.LastWrittenNumber;
				// The hint stream's number is added so it is listed in the first cross-reference
				// table next to the first-section objects.
				firstSectionNumbers = CrossReferenceTable.GetWrittenNumbers();
				hintNumber = CrossReferenceTable.NewObjectNumber();
				firstSectionNumbers.Add(hintNumber);
				// Bytes reserved for the first cross-reference table: fixed header and trailer
				// widths plus 20 bytes per entry. For example, 15 numbers take 300 bytes for the
				// entries alone.
				firstXrefReserve = 6;
				firstXrefReserve += PdfStreamWriterBase.MaxIntLength + 1 + PdfStreamWriterBase.MaxIntLength + 2;
				firstXrefReserve += firstSectionNumbers.Count * 20;
				firstXrefReserve += 9;
				firstXrefReserve += 4;
				firstXrefReserve += 6 + PdfStreamWriterBase.MaxIntLength + 2;
				firstXrefReserve += 6 + PdfStreamWriterBase.MaxLongLength + 2;
				firstXrefReserve += 6 + PdfStreamWriterBase.MaxIntLength + 4 + 2;
				firstXrefReserve += 6 + PdfStreamWriterBase.MaxIntLength + 4 + 2;
				firstXrefReserve += 9 + PdfStreamWriterBase.MaxIntLength + 4 + 2;
				firstXrefReserve += 77;
				firstXrefReserve += 4;
				firstXrefReserve += 11;
				firstXrefReserve += PdfStreamWriterBase.MaxLongLength + 2;
				firstXrefReserve += 7;
				// Spaces fill the reserve minus two bytes, and EndOfLine follows, so the total
				// equals firstXrefReserve when EndOfLine is two bytes long.
				StreamPadding.Fill(output, (byte)32, firstXrefReserve - 2);
				output.Write(PdfTokens.EndOfLine, 0, PdfTokens.EndOfLine.Length);
				// The buffer is copied starting at bufferBase. Every non-negative offset recorded
				// while buffering is shifted by it; for example, buffer offset 40 with bufferBase
				// 900 becomes 940.
				long bufferBase = output.Position;
				for (int k = 1; k < CrossReferenceTable.Size; k++)
				{
					if (k != linearizationNumber)
					{
						long offset = CrossReferenceTable.GetOffset(k);
						if (offset >= 0L)
						{
							CrossReferenceTable.SetOffset(k, offset + bufferBase);
						}
						CrossReferenceTable.SetSectionOffset(k, bufferBase);
					}
				}
				firstPageBuffer.Seek(0L, SeekOrigin.Begin);
				BitFlags.Copy(firstPageBuffer, output, false);
				// The end of the copied first section is patched into E.
				endOfFirstPage = output.Position;
			}
			// Resources of later pages and of the AcroForm are compared with the first page's
			// resources. sharedCount grows along the way and feeds the hint reserve size.
			int sharedCount = 0;
			PageResources firstPageResources = firstPageState?.Resources;
			for (int l = 1; l < pageStates.Length; l++)
			{
				PageRenderState pageState = pageStates[l];
				CollectReferencedObjects(pageState.Resources, firstPageResources, sharedObjects, ref sharedCount);
			}
			CollectReferencedObjects(Catalog.AcroForm.Resources, firstPageResources, sharedObjects, ref sharedCount);
			// The hint stream size is estimated before anything is known about it: fixed parts,
			// bit-sized per-page and per-object entries converted to bytes by integer division,
			// and extra room per optional group. For example, 4 pages and 10 shared objects give
			// 36 + (640 + 400) / 8 = 166 bytes for the page table part.
			int hintReserve = PdfStreamWriterBase.MaxIntLength + 6 + 2;
			hintReserve += 4;
			hintReserve += (3 + PdfStreamWriterBase.MaxLongLength + 2) * 5;
			hintReserve += 4;
			hintReserve += 7;
			hintReserve += 11;
			hintReserve += 8;
			hintReserve += 36 + (pages.Count * 160 + sharedCount * 40) / 8;
			hintReserve += 24 + (sharedCount + firstPageObjectCount) * 192 / 8;
			if (outlines.Nodes.Count > 0)
			{
				hintReserve += 16;
			}
			if (!namedDests.Empty)
			{
				hintReserve += 16;
			}
			hintReserve += 16;
			if (!Catalog.AcroForm.ObjID.IsEmpty())
			{
				hintReserve += ComputeObjectSize(0);
			}
			// The hint object is later written starting here over the padding. It has to fit in
			// hintReserve bytes, or it runs into the page data that follows.
			hintStreamPosition = output.Position;
			CrossReferenceTable.SetOffset(hintNumber, hintStreamPosition);
			StreamPadding.Fill(output, (byte)32, hintReserve - 2);
			output.Write(PdfTokens.EndOfLine, 0, PdfTokens.EndOfLine.Length);
			writer.Stream = output;
			// Shared objects are excluded so they are not written again with every page that uses
			// them.
			ExcludingCollector pageCollector = new ExcludingCollector();
			pageCollector.ExcludedObjects = sharedObjects;
			for (int m = 1; m < pageStates.Length; m++)
			{
				PageRenderState pageState = pageStates[m];
				// Each later page is written as its page object, then its content streams, then
				// its collected objects. ObjectNumber and StartOffset hold that page's object
				// count and byte size.
				CrossReferenceTable.WrittenCount = 0;
				long pageStart = writer.GetPosition();
				// The collector is reused across pages and cleared so that only this page's
				// streams and objects are written after it.
				pageCollector.ClearCollected();
				writer.ObjectFilter = new Func<RawObjectWriter, IPdfObject, bool>(pageCollector.Visit);
				writer.WriteObjectIndirect(pageState.SourcePage);
				writer.ObjectFilter = new Func<RawObjectWriter, IPdfObject, bool>(this.IsNotFormField);
				if (pageCollector.PageStreams.Count > 0)
				{
					long contentStart = writer.GetPosition();
					int firstContentNumber = pageCollector.PageStreams[0].ObjID.ID;
					foreach (PageContentStream pageContentStream in pageCollector.PageStreams)
					{
						writer.WriteObjectIndirect(pageContentStream);
					}
					pageState.ByteLength = writer.GetPosition() - contentStart;
					pageState.EndOffset = CrossReferenceTable.GetOffset(firstContentNumber) - CrossReferenceTable.GetObjectOffset(pageState.SourcePage.ObjID);
				}
				else
				{
					pageState.EndOffset = 0L;
					pageState.ByteLength = 0L;
				}
				foreach (IPdfObject pageObject in pageCollector.Objects)
				{
					writer.WriteObjectIndirect(pageObject);
				}
				pageState.ObjectNumber = CrossReferenceTable.WrittenCount;
				pageState.StartOffset = writer.GetPosition() - pageStart;
			}
			writer.ObjectFilter = null;
			// Counters are reset so the first and last numbers and the count describe only the
			// shared section.
			CrossReferenceTable.FirstWrittenNumber = 0;
			CrossReferenceTable.WrittenCount = 0;
			sharedStart = writer.GetPosition();
			foreach (IPdfObject sharedObject in sharedObjects)
			{
				writer.WriteObjectIndirect(sharedObject);
			}
			sharedFirstNumber = CrossReferenceTable.FirstWrittenNumber;
			sharedLastNumber = CrossReferenceTable.LastWrittenNumber;
			sharedObjectCount = CrossReferenceTable.WrittenCount;
			writer.WriteObjectIndirect(Catalog.PageTree);
			if (outlines.Nodes.Count > 0 && pageMode != PageMode.UseOutlines && pageMode != PageMode.Default)
			{
				outlinesWriter = CreateObjectWriter(writer, outlines);
			}
			writer.WriteObjectIndirect(metadata);
			writer.WriteObjectIndirect(Catalog.AuxiliaryDict);
			writer.WriteObjectIndirect(viewerSettings);
			writer.WriteObjectIndirect(Catalog.ExtraDict);
			if (Catalog.AcroForm.Fields.Count > 0)
			{
				// The ObjectWriter brackets the field writes, so its StartPosition, Length,
				// ObjectCount and Generation can be put into the form hint entry.
				formWriter = new ObjectWriter(writer);
				foreach (Field field in Catalog.AcroForm.Fields)
				{
					writer.WriteObjectIndirect(field);
				}
				formWriter.Finish(writer);
			}
			writer.WriteObjectIndirect(namedDests);
			writer.WriteObjectIndirect(nameDictionary);
			foreach (IPdfObject catalogObject in catalogVisitor.Objects)
			{
				writer.WriteObjectIndirect(catalogObject);
			}
			// The destinations group is written only when the named destinations or the
			// destination tree have entries.
			if (IPdfDictExt.Count(namedDests) > 0 || destTree.Entries.Count > 0)
			{
				destinationsWriter = new ObjectWriter(writer);
				foreach (IDestination destination in namedDests.Entries.Values)
				{
					writer.WriteObjectIndirect(destination);
				}
				foreach (IDestination destination in destTree.Entries.Values)
				{
					writer.WriteObjectIndirect(destination);
				}
				destinationsWriter.Finish(writer);
			}
			infoWriter = new ObjectWriter(writer);
			writer.WriteObjectIndirect(documentInfo);
			infoWriter.Finish(writer);
			long embeddedStart = writer.GetPosition();
			// Writer.Enabled is true only while the embedded files are written.
			writer.Enabled = true;
			foreach (EmbeddedFileStream embeddedFile in EmbeddedFiles2)
			{
				CrossReferenceTable.WrittenCount = 0;
				CrossReferenceTable.FirstWrittenNumber = 0;
				long streamStart = writer.GetPosition();
				writer.WriteObjectIndirect(embeddedFile);
				// FirstIndex gets the file's first written object number, Total its byte size, and
				// LastIndex the number of objects written for it.
				IndexRange range = new IndexRange();
				range.FirstIndex = CrossReferenceTable.FirstWrittenNumber;
				range.Total = (int)(writer.GetPosition() - streamStart);
				range.LastIndex = CrossReferenceTable.WrittenCount;
				embeddedRanges.Add(range);
			}
			writer.Enabled = false;
			mainXrefStart = writer.GetPosition();
			// order is sorted by PageOrderComparer, and newNumbers is its inverse: if order[1] is
			// 5, then newNumbers[5] is 1. Object headers and references are renumbered with it at
			// the end.
			int[] order = new int[CrossReferenceTable.Size];
			for (int n = 0; n < order.Length; n++)
			{
				order[n] = n;
			}
			Array.Sort<int>(order, new PageOrderComparer(firstSectionNumbers, CrossReferenceTable));
			int[] newNumbers = new int[order.Length];
			for (int o = 0; o < newNumbers.Length; o++)
			{
				newNumbers[order[o]] = o;
			}
			// The first table starts at the linearization object's new number and lists as many
			// entries as firstSectionNumbers holds, taken in sorted order.
			writer.Seek(firstXrefPosition, SeekOrigin.Begin);
			int firstSectionStart = newNumbers[linearizationNumber];
			writer.WriteCrossRefTableHeader(firstSectionStart, firstSectionNumbers.Count, false);
			for (int p = 0; p < firstSectionNumbers.Count; p++)
			{
				int index = order[p + firstSectionStart];
				writer.WriteCrossRefTableItem(index);
			}
			writer.WriteCrossRefTableTrailer(0L, CrossReferenceTable.Size, mainXrefStart, Catalog.ObjID.ID, encryptNumber, true, true, 0);
			writer.Seek(mainXrefStart, SeekOrigin.Begin);
			// mainXrefPosition is taken 21 bytes before the position after the main header and is
			// patched into T.
			writer.WriteCrossRefTableHeader(0, CrossReferenceTable.Size - firstSectionNumbers.Count, true);
			mainXrefPosition = writer.GetPosition() - 21L;
			int mainXrefCount = CrossReferenceTable.Size - firstSectionNumbers.Count;
			// The loop starts at 1; entry 0 is not written here.
			for (int q = 1; q < mainXrefCount; q++)
			{
				int index = order[q];
				writer.WriteCrossRefTableItem(index);
			}
			writer.WriteCrossRefTableTrailer(firstXrefPosition, CrossReferenceTable.Size, -1L, -1, -1, false, false, 4096);
			long sharedHintOffset = -1L;
			long outlinesHintOffset = -1L;
			long destsHintOffset = -1L;
			long infoHintOffset = -1L;
			long formHintOffset = -1L;
			long embeddedHintOffset = -1L;
			// The hint stream is built in memory, because its contents depend on the final
			// numbering and offsets that exist only now.
			using (MemoryStream hintStream = new MemoryStream())
			{
				WriteInt32(hintStream, 0);
				WriteInt32(hintStream, firstPage == null ? 0 : (int)CrossReferenceTable.GetObjectOffset(firstPage.ObjID));
				WriteInt16(hintStream, 32);
				WriteInt32(hintStream, 0);
				WriteInt16(hintStream, 32);
				WriteInt32(hintStream, 0);
				WriteInt16(hintStream, 32);
				WriteInt32(hintStream, 0);
				WriteInt16(hintStream, 32);
				WriteInt16(hintStream, 32);
				WriteInt16(hintStream, 32);
				WriteInt16(hintStream, 8);
				WriteInt16(hintStream, 8);
				foreach (PageRenderState pageState in pageStates)
				{
					WriteInt32(hintStream, pageState.ObjectNumber);
				}
				foreach (PageRenderState pageState in pageStates)
				{
					WriteInt32(hintStream, (int)pageState.StartOffset);
				}
				// Writes 0 for the first page and the total resource count for each later page.
				// Nothing is written for a later page whose Resources is null.
				foreach (PageRenderState pageState in pageStates)
				{
					if (pageState == firstPageState)
					{
						WriteInt32(hintStream, 0);
					}
					else
					{
						PageResources resources = pageState.Resources;
						if (resources != null)
						{
							WriteInt32(hintStream, resources.Fonts.GetCount() + resources.Wrappers.GetCount() + resources.ColorValues.GetCount() + resources.ImageLists.GetCount() + resources.FontPrograms.GetCount() + resources.Others.GetCount());
						}
					}
				}
				// A resource also used on the first page is indexed from the first page's first
				// new number. Any other resource is indexed within the shared section, offset by
				// firstPageObjectCount. For example, new number 40, sharedFirstIndex 30 and 12
				// first-page objects give 22.
				int sharedFirstIndex = newNumbers[sharedFirstNumber];
				int firstPageFirstIndex = newNumbers[firstPageFirstNumber];
				PageResources firstResources = firstPageState?.Resources;
				for (int r = 1; r < pageStates.Length; r++)
				{
					PageRenderState pageState = pageStates[r];
					PageResources resources = pageState.Resources;
					if (resources == null)
					{
						continue;
					}
					foreach (Font font in resources.Fonts.Items)
					{
						if (firstResources.Fonts.Contains(font))
						{
							WriteInt32(hintStream, newNumbers[font.ObjID.ID] - firstPageFirstIndex);
						}
						else
						{
							WriteInt32(hintStream, newNumbers[font.ObjID.ID] - sharedFirstIndex + firstPageObjectCount);
						}
					}
					foreach (PdfWrapperBase wrapper in resources.Wrappers.Items)
					{
						if (firstResources.Wrappers.Contains(wrapper))
						{
							WriteInt32(hintStream, newNumbers[wrapper.ObjID.ID] - firstPageFirstIndex);
						}
						else
						{
							WriteInt32(hintStream, newNumbers[wrapper.ObjID.ID] - sharedFirstIndex + firstPageObjectCount);
						}
					}
					foreach (ColorValue colorValue in resources.ColorValues.Items)
					{
						if (firstResources.ColorValues.Contains(colorValue))
						{
							WriteInt32(hintStream, newNumbers[colorValue.ObjID.ID] - firstPageFirstIndex);
						}
						else
						{
							WriteInt32(hintStream, newNumbers[colorValue.ObjID.ID] - sharedFirstIndex + firstPageObjectCount);
						}
					}
					foreach (ImageObjectList imageList in resources.ImageLists.Items)
					{
						if (firstResources.ImageLists.Contains(imageList))
						{
							WriteInt32(hintStream, newNumbers[imageList.ObjID.ID] - firstPageFirstIndex);
						}
						else
						{
							WriteInt32(hintStream, newNumbers[imageList.ObjID.ID] - sharedFirstIndex + firstPageObjectCount);
						}
					}
					foreach (FontProgram fontProgram in resources.FontPrograms.Items)
					{
						if (firstResources.FontPrograms.Contains(fontProgram))
						{
							WriteInt32(hintStream, newNumbers[fontProgram.ObjID.ID] - firstPageFirstIndex);
						}
						else
						{
							WriteInt32(hintStream, newNumbers[fontProgram.ObjID.ID] - sharedFirstIndex + firstPageObjectCount);
						}
					}
					foreach (var other in resources.Others.Items)
					{
						if (firstResources.Others.Contains(other))
						{
							WriteInt32(hintStream, newNumbers[other.ObjID.ID] - firstPageFirstIndex);
						}
						else
						{
							WriteInt32(hintStream, newNumbers[other.ObjID.ID] - sharedFirstIndex + firstPageObjectCount);
						}
					}
				}
				// Writes one zero byte per resource of each later page, in the same order as the
				// identifiers above.
				for (int s = 1; s < pageStates.Length; s++)
				{
					PageRenderState pageState = pageStates[s];
					PageResources resources = pageState.Resources;
					if (resources == null)
					{
						continue;
					}
					int resourceCount = resources.Fonts.GetCount() + resources.Wrappers.GetCount() + resources.ColorValues.GetCount() + resources.ImageLists.GetCount() + resources.FontPrograms.GetCount() + resources.Others.GetCount();
					for (int t = 0; t < resourceCount; t++)
					{
						hintStream.WriteByte(0);
					}
				}
				foreach (PageRenderState pageState in pageStates)
				{
					WriteInt32(hintStream, (int)pageState.EndOffset);
				}
				foreach (PageRenderState pageState in pageStates)
				{
					WriteInt32(hintStream, (int)pageState.ByteLength);
				}
				int firstPageLastIndex = newNumbers[firstPageLastNumber];
				// The S entry of the hint dictionary points at this offset. Positions after the
				// hint block are written minus hintReserve.
				sharedHintOffset = hintStream.Position;
				WriteInt32(hintStream, sharedFirstIndex);
				WriteInt32(hintStream, (int)sharedStart - hintReserve);
				WriteInt32(hintStream, firstPageObjectCount);
				WriteInt32(hintStream, firstPageObjectCount + sharedObjectCount);
				WriteInt16(hintStream, 0);
				WriteInt32(hintStream, 0);
				WriteInt16(hintStream, 31);
				// An object's length is the offset of the next object in new order minus its own,
				// shifted left by one. For example, offsets 500 and 620 give 120, written as 240.
				for (int u = firstPageFirstIndex; u <= firstPageLastIndex; u++)
				{
					long objectLength = CrossReferenceTable.GetOffset(order[u + 1]) - CrossReferenceTable.GetOffset(order[u]);
					WriteInt32(hintStream, (int)(objectLength << 1));
				}
				if (sharedObjectCount > 0)
				{
					int sharedLastIndex = newNumbers[sharedLastNumber];
					for (int v = sharedFirstIndex; v <= sharedLastIndex; v++)
					{
						long objectLength = CrossReferenceTable.GetOffset(order[v + 1]) - CrossReferenceTable.GetOffset(order[v]);
						WriteInt32(hintStream, (int)(objectLength << 1));
					}
				}
				// Each optional group table is written only if its writer exists, and its offset
				// inside the hint stream is kept for the matching dictionary key.
				if (outlinesWriter != null)
				{
					outlinesHintOffset = hintStream.Position;
					WriteXrefEntry(outlinesWriter, hintStream, newNumbers, hintReserve);
				}
				if (destinationsWriter != null)
				{
					destsHintOffset = hintStream.Position;
					WriteXrefEntry(destinationsWriter, hintStream, newNumbers, hintReserve);
				}
				if (infoWriter != null)
				{
					infoHintOffset = hintStream.Position;
					WriteXrefEntry(infoWriter, hintStream, newNumbers, hintReserve);
				}
				if (formWriter != null)
				{
					formHintOffset = hintStream.Position;
					WriteInt32(hintStream, newNumbers[formWriter.ObjectCount]);
					WriteInt32(hintStream, (int)formWriter.StartPosition - hintReserve);
					WriteInt32(hintStream, formWriter.Generation);
					WriteInt32(hintStream, (int)formWriter.Length);
					WriteInt32(hintStream, 0);
					WriteInt16(hintStream, 0);
				}
				// The embedded-file table lists each file's first new number, then each count as a
				// single byte, then each byte size.
				if (embeddedRanges.Count > 0)
				{
					embeddedHintOffset = hintStream.Position;
					WriteInt32(hintStream, newNumbers[embeddedRanges[0].FirstIndex]);
					WriteInt32(hintStream, (int)embeddedStart);
					WriteInt32(hintStream, embeddedRanges.Count);
					WriteInt16(hintStream, 32);
					WriteInt16(hintStream, 8);
					WriteInt16(hintStream, 32);
					WriteInt16(hintStream, 0);
					foreach (IndexRange range in embeddedRanges)
					{
						WriteInt32(hintStream, newNumbers[range.FirstIndex]);
					}
					foreach (IndexRange range in embeddedRanges)
					{
						hintStream.WriteByte((byte)range.LastIndex);
					}
					foreach (IndexRange range in embeddedRanges)
					{
						WriteInt32(hintStream, range.Total);
					}
				}
				hintStream.Seek(0L, SeekOrigin.Begin);
				// The writer seeks back to the reserved hint position. Offset entries are added
				// only when positive, and the written size becomes the second H value.
				writer.Seek(hintStreamPosition, SeekOrigin.Begin);
				writer.BeginObj(hintNumber, "Primary Hint Stream");
				writer.BeginDict();
				if (sharedHintOffset > 0L)
				{
					writer.AddDictEntry(PdfName.Std.S, sharedHintOffset);
				}
				if (outlinesHintOffset > 0L)
				{
					writer.AddDictEntry(PdfName.Std.O, outlinesHintOffset);
				}
				if (destsHintOffset > 0L)
				{
					writer.AddDictEntry(PdfName.Std.E, destsHintOffset);
				}
				if (formHintOffset > 0L)
				{
					writer.AddDictEntry(PdfName.Std.V, formHintOffset);
				}
				if (infoHintOffset > 0L)
				{
					writer.AddDictEntry(PdfName.Std.I, infoHintOffset);
				}
				if (embeddedHintOffset > 0L)
				{
					writer.AddDictEntry(PdfName.Std.B, embeddedHintOffset);
				}
				writer.EndStream(hintStream, null, null, true, EncryptionStreamType.Default, false);
				writer.EndObj();
				hintStreamLength = writer.GetPosition() - hintStreamPosition;
			}
			// The file's total length is read at the end of the stream and written into L. Then H,
			// O, E and T are overwritten at their placeholder positions.
			writer.Seek(0L, SeekOrigin.End);
			long fileLength = writer.GetPosition();
			writer.Seek(lengthPlaceholder, SeekOrigin.Begin);
			writer.Write(fileLength.ToString());
			writer.Seek(hintOffsetPlaceholder, SeekOrigin.Begin);
			writer.Write(hintStreamPosition.ToString());
			writer.Seek(hintLengthPlaceholder, SeekOrigin.Begin);
			writer.Write(hintStreamLength.ToString());
			if (firstPagePlaceholder > 0L)
			{
				writer.Seek(firstPagePlaceholder, SeekOrigin.Begin);
				// O receives the first page's new number, not the number it was written with.
				writer.Write(newNumbers[firstPage.ObjID.ID].ToString());
			}
			if (endOfFirstPagePlaceholder > 0L)
			{
				writer.Seek(endOfFirstPagePlaceholder, SeekOrigin.Begin);
				writer.Write(endOfFirstPage.ToString());
			}
			writer.Seek(mainXrefPlaceholder, SeekOrigin.Begin);
			writer.Write(mainXrefPosition.ToString());
			// Every written object header and every recorded reference is overwritten with the new
			// number from newNumbers, held to the fixed width of the header or reference token.
			for (int w = 1; w < CrossReferenceTable.Size; w++)
			{
				int newNumber = newNumbers[w];
				CrossReferenceTableState.XrefItemInfo itemInfo = CrossReferenceTable.GetItemInfo(w);
				if (itemInfo.HeaderPosition > 0L)
				{
					writer.Seek(itemInfo.HeaderPosition, SeekOrigin.Begin);
					writer.Write(string.Format("{0} 0 obj\r\n", newNumber), PdfDocStreamWriter.ObjHeaderBytes.Length);
				}
				if (itemInfo.ReferencePositions != null)
				{
					string reference = string.Format("{0} 0 R", newNumber);
					for (int x = 0; x < itemInfo.ReferencePositions.Count; x++)
					{
						writer.Seek(itemInfo.ReferencePositions[x], SeekOrigin.Begin);
						writer.Write(reference, PdfDocStreamWriter.RefTrailerBytes.Length);
					}
				}
			}
			// Leaves the writer at the end of the file once patching is done.
			writer.Seek(fileLength, SeekOrigin.Begin);
			EmbeddedFiles2 = null;
		}

		/// <summary>
		/// Reports the flag set by IncrementalSource.Parse during Load.
		/// </summary>
		public bool Linearized
		{
			get
			{
				return this.IsLinearizing;
			}
		}

		/// <summary>
		/// Returns -1 when there is no writer or when the writer uses a different stream from the
		/// loaded source. SetStreamPosition ignores -1, so the two can save and restore the source
		/// position around a write.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		internal long GetStreamPosition()
		{
			if (this.Writer == null || this.IncrementalSource.Stream != this.Writer.Stream)
			{
				return -1L;
			}
			return this.IncrementalSource.Position;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		internal void SetStreamPosition(long position)
		{
			if (position != -1L)
			{
				this.IncrementalSource.Position = position;
			}
		}

		/// <summary>
		/// Returns null when the table has no XrefEntry for the id. Otherwise the entry resolves
		/// its object.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		internal IPdfObject GetObjectById(PdfObjID id)
		{
			XrefEntry entry = this.ObjectTable.Find(id) as XrefEntry;
			if (entry == null)
			{
				return null;
			}
			return entry.Resolve();
		}

		/// <summary>
		/// Same as GetObjectById, but looks the entry up by object number alone.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		internal IPdfObject GetObjectByNumber(int number)
		{
			XrefEntry entry = this.ObjectTable.FindByNumber(number) as XrefEntry;
			if (entry == null)
			{
				return null;
			}
			return entry.Resolve();
		}

		/// <summary>
		/// Only an indirect object with a non-empty id gets its slot rebound; any other object
		/// leaves the table unchanged.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		internal void ReplaceIndirectObject(IPdfObject oldObject, IPdfObject newObject)
		{
			if (oldObject.Indirect)
			{
				PdfObjID objID = oldObject.ObjID;
				if (!objID.IsEmpty())
				{
					this.BindObjectId(objID, newObject);
				}
			}
		}

		/// <summary>
		/// The id must already be in ObjectTable, since the entry is used without a null check. The
		/// object takes the id unless it generated its own, and if the entry has a Source, the
		/// Source's id wins.
		/// </summary>
		internal void BindObjectId(PdfObjID id, IPdfObject obj)
		{
			if (!obj.ObjIDGenerated)
			{
				obj.ObjID = id;
			}
			XrefEntry item = this.ObjectTable.Find(id) as XrefEntry;
			item.Value = obj;
			if (item.Source != null)
			{
				obj.ObjID = item.Source.ObjID;
			}
		}

		/// <summary>
		/// Unlike GetObjectById, returns the entry's current Value without resolving it.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		internal IPdfObject TryGetObject(PdfObjID id)
		{
			XrefEntry entry = this.ObjectTable.Find(id) as XrefEntry;
			if (entry == null)
			{
				return null;
			}
			return entry.Value;
		}

		/// <summary>
		/// Clears the document, then parses the stream through a new IncrementalInfo. If anything
		/// throws, flag stays false and the finally block clears again, so a failed load leaves no
		/// partial state.
		/// </summary>
		public void Load(Stream stream, DecryptionOptions decryptionOptions)
		{
			bool flag = false;
			try
			{
				Clear();
				this.IncrementalSource = new IncrementalInfo(this, stream);
				IPdfDict infoDict;
				IPdfDict catalogDict;
				IPdfDict pagesDict;
				this.IncrementalSource.Parse(decryptionOptions, out catalogDict, out infoDict, out pagesDict, out this.IsLinearizing, out this.Catalog.HasXfa);
				if (infoDict != null)
				{
					this.documentInfo = GrapeCity.Documents.OpenType.PdfResolveHelpers.ResolveObject<DocumentInfo, IPdfDict>(this, infoDict, null, new Func<EldeRaDocument, IPdfDict, DocumentInfo>(DocumentInfo.Create));
				}
				else
				{
					this.documentInfo = null;
				}
				// The parsed pages dictionary is set into the catalog dictionary before
				// Catalog.Initialize reads it.
				IPdfDictExt.Set(catalogDict, PdfName.Std.Pages, pagesDict);
				this.Catalog.Initialize(catalogDict);
				this.RevisionCount = this.ObjectTable.Revision;
				this.PreviousXrefOffset = this.IncrementalSource.XrefOffset;
				flag = true;
			}
			catch (PdfException pdfException)
			{
				if (ParserLog != null)
				{
					ParserLog.AddItem(new LogEntryException(pdfException));
					if (ParserLog.OperationStack.Count > 0)
					{
						pdfException.Operations = ParserLog.OperationStack.ToArray();
					}
				}
				throw pdfException;
			}
			catch (Exception exception)
			{
				PdfException wrappedException = new PdfException(string.Format(Strings.CouldntParseDocument, exception.Message), exception);
				if (ParserLog != null)
				{
					ParserLog.AddItem(new LogEntryException(wrappedException));
					if (ParserLog.OperationStack.Count > 0)
					{
						wrappedException.Operations = ParserLog.OperationStack.ToArray();
					}
				}
				throw wrappedException;
			}
			finally
			{
				if (!flag)
				{
					Clear();
				}
			}
		}

		/// <summary>
		/// Wraps the byte password in DecryptionOptions and loads with it.
		/// </summary>
		public void Load(Stream stream, byte[] password)
		{
			DecryptionOptions decryptionOption = new DecryptionOptions();
			decryptionOption.BytesPassword = password;
			this.Load(stream, decryptionOption);
		}

		/// <summary>
		/// Wraps the string password, null by default, in DecryptionOptions.
		/// </summary>
		public void Load(Stream stream, string password = null)
		{
			DecryptionOptions decryptionOption = new DecryptionOptions();
			decryptionOption.StringPassword = password;
			this.Load(stream, decryptionOption);
		}

		/// <summary>
		/// Looks up only generation 0. Returns null when nothing is loaded, the number is unknown,
		/// or the object is not a stream. decode chooses DetachStream2 over OpenStream(true).
		/// </summary>
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		public Stream GetStreamObjectData(int objID, bool decode = true)
		{
			if (this.IncrementalSource == null)
			{
				return null;
			}
			XrefEntry item = this.ObjectTable.Find(new PdfObjID(objID, 0)) as XrefEntry;
			if (item == null)
			{
				return null;
			}
			PdfStreamObjectBase pdfStreamObjectBase = item.Resolve() as PdfStreamObjectBase;
			if (pdfStreamObjectBase == null)
			{
				return null;
			}
			if (decode)
			{
				return pdfStreamObjectBase.DetachStream2();
			}
			return pdfStreamObjectBase.OpenStream(true);
		}

		/// <summary>
		/// Throws on null; otherwise returns the id the object table assigns on registration.
		/// </summary>
		public PdfObjID RegisterPdfObject(IPdfObject ipo)
		{
			if (ipo == null)
			{
				throw new ArgumentNullException("ipo");
			}
			return this.ObjectTable.Register(ipo).ObjID;
		}

		/// <summary>
		/// Null until Load has created an IncrementalSource; after that, the stream the document
		/// was loaded from.
		/// </summary>
		public Stream LoadStream
		{
			get
			{
				IncrementalInfo source = this.IncrementalSource;
				if (source == null)
				{
					return null;
				}
				return source.Stream;
			}
		}
	}
}

/*
 * Reads and writes the endnote and footnote parts of a Word package, along with the reference
 * marks and separator marks that appear inside note bodies, and applies run-property elements to
 * font objects. Import is two-phase. While the main body is read, each endnote or footnote
 * reference creates a note object and registers it in the store's NotesById under its XML id.
 * Later, Import(End|Foot)notes reads the notes part and fills bodies only for ids already
 * registered, replacing separator entries with SeparatorNote objects. It then deletes any
 * registered normal note whose id never turned up in the part. Writing creates a part only when
 * NotesById has entries and emits separators before normal notes.
 */
using DocumentFormat.OpenXml;
using DW = DocumentFormat.OpenXml.Wordprocessing;
using DocumentFormat.OpenXml.Packaging;
using GrapeCity.Documents.Word;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace GrapeCity.Documents.Core
{
    internal partial class BuiltInEquationBuilder
    {
        #region endnotes

        private void ImportEndnotes(EndnotesPart endnotesPart, string relId, DocumentBase document)
        {
            // These lines set the shared currentSection and currentPart fields for the reads
            // below. currentSection is cleared and currentPart points at the endnotes part while
            // ReadBodyElements fills each note body.
            currentSection = null;
            currentPart = endnotesPart;

            // Stores the relationship id of this part so that WriteEndnotes can pass it to
            // AddNewPart and recreate the part under the same id.
            document.EndnoteStore.Label = relId;

            CollectPartImages(endnotesPart, document.EndnoteStore.NamedParts, document.EndnoteStore.NameValues, false);

            if (endnotesPart.Endnotes != null)
            {
                var endnoteDic = document.EndnoteStore.NotesById;
                foreach (DW.Endnote endnoteXml in endnotesPart.Endnotes)
                {
                    // An entry without an id cannot be matched to a registered note, so it is
                    // skipped.
                    if (endnoteXml.Id == null)
                        continue;

                    var id = endnoteXml.Id.Value;
                    // Only ids that are already keys in NotesById are read, and this applies to
                    // separator entries as well. For example, if references registered ids 1 and 2
                    // and the part holds ids 0, 1, 2 and 7, id 0 is read only if it is a key, and
                    // 7 is always ignored.
                    if (endnoteDic.ContainsKey(id) == false)
                        continue;

                    // An absent type attribute means a normal note, which matches WriteEndnote
                    // omitting the attribute for normal notes.
                    var type = DW.FootnoteEndnoteValues.Normal;
                    if (endnoteXml.Type != null)
                        type = endnoteXml.Type.Value;
                    switch (type)
                    {
                        case DW.FootnoteEndnoteValues.Normal:
                            // The registered entry is expected to be the Endnote created by
                            // ReadEndnoteReference. Setting IsCopied marks it as found in the
                            // part, so the cleanup loop below keeps it.
                            var endnote = endnoteDic[id] as Endnote;
                            endnote.IsCopied = true;
                            ReadBodyElements(endnoteXml, endnote.Body);
                            break;
                        case DW.FootnoteEndnoteValues.Separator:
                            // For each separator kind, a new SeparatorNote replaces whatever was
                            // registered under this id and becomes the store's body for that kind
                            // before its content is read.
                            var endSep = new SeparatorNote(document, id, BodyType.EndnoteSeparator);
                            document.EndnoteStore.SeparatorBody = endSep;
                            endSep.IsInitialized = true;
                            endnoteDic[id] = endSep;
                            ReadBodyElements(endnoteXml, endSep.Body);
                            break;
                        case DW.FootnoteEndnoteValues.ContinuationSeparator:
                            var conSep = new SeparatorNote(document, id, BodyType.EndnoteContinuationSeparator);
                            document.EndnoteStore.ContinuationSeparatorBody = conSep;
                            conSep.IsInitialized = true;
                            endnoteDic[id] = conSep;
                            ReadBodyElements(endnoteXml, conSep.Body);
                            break;
                        case DW.FootnoteEndnoteValues.ContinuationNotice:
                            var conNot = new SeparatorNote(document, id, BodyType.EndnoteContinuationNotice);
                            document.EndnoteStore.ContinuationNoticeBody = conNot;
                            conNot.IsInitialized = true;
                            endnoteDic[id] = conNot;
                            ReadBodyElements(endnoteXml, conNot.Body);
                            break;
                    }
                }

                // Remove unused endnotes
                foreach (var endNote in endnoteDic.Values.ToArray())
                {
                    // ToArray above snapshots the values, so Delete can change the dictionary
                    // during the loop. Null values are tolerated.
                    if (endNote == null)
                        continue;
                    var footNote = endNote as Endnote;
                    if (footNote != null)
                    {
                        // SeparatorNote entries are not Endnote and are never deleted here, but a
                        // referenced endnote whose id had no entry in the part is.
                        if (footNote.IsCopied == false)
                            footNote.Delete();
                    }
                }
            }

            // Drops the part from pendingParts once its content has been read.
            pendingParts.Remove(endnotesPart);
        }

        private void WriteEndnotes(OpenXmlPart mainDocumentPart, DocumentBase document)
        {
            // A document with no registered notes or separators gets no endnotes part at all.
            if (document.EndnoteStore.NotesById.Count == 0)
                return;

            // Passes the stored relationship id. If no label was stored, the id the package gave
            // the new part is read back into Label below.
            var endnotesPart = mainDocumentPart.AddNewPart<EndnotesPart>(document.EndnoteStore.Label);
            currentPart = endnotesPart;
            // Image parts gathered by CollectPartImages on import are written into the new part
            // before any note body is serialized.
            WriteImageParts(endnotesPart, document.EndnoteStore.NamedParts);

            if (document.EndnoteStore.Label == null)
                document.EndnoteStore.Label = mainDocumentPart.GetIdOfPart(endnotesPart);


            var endnotesXml = endnotesPart.Endnotes = new DW.Endnotes();
            AddRootNamespaces(endnotesXml);


            // Separators are written first, and each call returns without writing when its body is
            // null. AllEndnotes is snapshotted with ToArray before the normal notes follow.
            WriteEndnote(endnotesXml, document.EndnoteStore.SeparatorBody, DW.FootnoteEndnoteValues.Separator);
            WriteEndnote(endnotesXml, document.EndnoteStore.ContinuationSeparatorBody, DW.FootnoteEndnoteValues.ContinuationSeparator);
            WriteEndnote(endnotesXml, document.EndnoteStore.ContinuationNoticeBody, DW.FootnoteEndnoteValues.ContinuationNotice);

            foreach (var endnote in document.AllEndnotes.ToArray())
                WriteEndnote(endnotesXml, endnote, DW.FootnoteEndnoteValues.Normal);

            endnotesXml.Save();
        }

        private DW.Endnote WriteEndnote(DW.Endnotes endnotesXml, NoteEntry endnote, DW.FootnoteEndnoteValues noteType)
        {
            // A null note writes nothing and returns null, which lets the caller pass absent
            // separator bodies unchecked.
            if (endnote == null)
                return null;

            var endnoteXml = endnotesXml.AppendChild(new DW.Endnote() { Id = endnote.ID });
            // The type attribute is written only for separator kinds, and ImportEndnotes reads its
            // absence back as Normal.
            if (noteType != DW.FootnoteEndnoteValues.Normal)
                endnoteXml.Type = noteType;

            WriteBodyContent(endnoteXml, endnote.Body, int.MaxValue);
            return endnoteXml;
        }

        private Endnote ReadEndnoteReference(DW.EndnoteReference endnoteReference, ContentObject parent, Body ownerBody,
            InsertLocation? insertLocationOverride = null)
        {
            // A reference without an id creates nothing and returns null, so nothing is inserted
            // or registered.
            if (endnoteReference.Id == null)
                return null;
            var result = new Endnote(ownerBody, endnoteReference.Id);
            // When the attribute is absent, IsAuto keeps the value the constructor gave it. When
            // it is present, IsAuto is its negation, so customMarkFollows=true gives IsAuto false.
            if (endnoteReference.CustomMarkFollows != null)
                result.IsAuto = endnoteReference.CustomMarkFollows.Value == false;
            result.Insert(parent, insertLocationOverride);
            // This registration is what lets ImportEndnotes read the note body later. A second
            // reference with the same id overwrites the earlier entry.
            result.Document.EndnoteStore.NotesById[result.ID] = result;
            return result;
        }

        private DW.EndnoteReference WriteEndnoteReference(OpenXmlElement parent, Endnote endnote)
        {
            var endnoteXml = parent.AppendChild(new DW.EndnoteReference());
            endnoteXml.Id = endnote.ID;
            // The attribute is written only for non-auto notes, and then always as true. An auto
            // note therefore round-trips with no attribute and a non-auto one with
            // customMarkFollows=true.
            if (!endnote.IsAuto)
                endnoteXml.CustomMarkFollows = !endnote.IsAuto;
            return endnoteXml;
        }

        private EndnoteReferenceMark ReadEndnoteReferenceMark(DW.EndnoteReferenceMark endnoteRefMarkXml, ContentObject parent, Body ownerBody,
            InsertLocation? insertLocationOverride = null)
        {
            // The XML element carries no data used here. Only an EndnoteReferenceMark is created
            // and inserted at the parent or the override location.
            var result = new EndnoteReferenceMark(ownerBody);
            result.Insert(parent, insertLocationOverride);
            return result;
        }

        private DW.EndnoteReferenceMark WriteEndnoteReferenceMark(OpenXmlElement parent, EndnoteReferenceMark endnote)
        {
            // Writes an empty endnoteRef element, since the mark object has no properties to
            // serialize.
            return parent.AppendChild(new DW.EndnoteReferenceMark());
        }

        #endregion

        #region footnotes

        private void ImportMainFootnotes(MainDocumentPart mainDocumentPart, BrabeVelDocument document)
        {
            // Without a footnotes part there is nothing to import, and FootnoteStore is left
            // untouched.
            if (mainDocumentPart.FootnotesPart == null)
                return;
            // The relationship id is taken from the main document part so that WriteFootnotes can
            // recreate the part under the same id.
            ImportFootnotes(
                mainDocumentPart.FootnotesPart,
                mainDocumentPart.GetIdOfPart(mainDocumentPart.FootnotesPart),
                document);
        }

        private void ImportGlossaryFootnotes(GlossaryDocumentPart glossaryPart, GlossaryDocument document)
        {
            // The same flow as for the main document, using the glossary part's own footnotes part
            // and relationship id.
            if (glossaryPart.FootnotesPart == null)
                return;
            ImportFootnotes(
                glossaryPart.FootnotesPart,
                glossaryPart.GetIdOfPart(glossaryPart.FootnotesPart),
                document);
        }


        /// <summary>
        /// Follows the same steps as ImportEndnotes, but uses FootnoteStore, whose id is kept in
        /// Tag and whose collected images go to StyleSets and Aliases, and marks found notes with
        /// IsAttached.
        /// </summary>
        private void ImportFootnotes(FootnotesPart footnotesPart, string relId, DocumentBase document)
        {
            currentSection = null;
            currentPart = footnotesPart;

            document.FootnoteStore.Tag = relId;

            CollectPartImages(footnotesPart, document.FootnoteStore.StyleSets, document.FootnoteStore.Aliases, false);

            if (footnotesPart.Footnotes != null)
            {
                var footnoteDic = document.FootnoteStore.NotesById;
                foreach (DW.Footnote footnoteXml in footnotesPart.Footnotes)
                {
                    if (footnoteXml.Id == null)
                        continue;

                    var id = footnoteXml.Id.Value;
                    // As with endnotes, only ids already registered by ReadFootnoteReference or
                    // otherwise present in NotesById are read. All other entries in the part are
                    // ignored.
                    if (footnoteDic.ContainsKey(id) == false)
                        continue;

                    var type = DW.FootnoteEndnoteValues.Normal;
                    if (footnoteXml.Type != null)
                        type = footnoteXml.Type.Value;
                    switch (type)
                    {
                        case DW.FootnoteEndnoteValues.Normal:
                            // IsAttached is the flag the cleanup loop checks. A registered
                            // Footnote that never gets it is deleted.
                            var footnote = footnoteDic[id] as Footnote;
                            footnote.IsAttached = true;
                            ReadBodyElements(footnoteXml, footnote.Body);
                            break;
                        case DW.FootnoteEndnoteValues.Separator:
                            // Each separator kind replaces the dictionary entry with a new
                            // SeparatorNote and becomes the matching FootnoteStore body.
                            var footSep = new SeparatorNote(document, id, BodyType.FootnoteSeparator);
                            document.FootnoteStore.Separator = footSep;
                            footSep.IsInitialized = true;
                            footnoteDic[id] = footSep;
                            ReadBodyElements(footnoteXml, footSep.Body);
                            break;
                        case DW.FootnoteEndnoteValues.ContinuationSeparator:
                            var conSep = new SeparatorNote(document, id, BodyType.FootnoteContinuationSeparator);
                            document.FootnoteStore.ContinuationSeparator = conSep;
                            conSep.IsInitialized = true;
                            footnoteDic[id] = conSep;
                            ReadBodyElements(footnoteXml, conSep.Body);
                            break;
                        case DW.FootnoteEndnoteValues.ContinuationNotice:
                            var conNot = new SeparatorNote(document, id, BodyType.FootnoteContinuationNotice);
                            document.FootnoteStore.ContinuationNotice = conNot;
                            conNot.IsInitialized = true;
                            footnoteDic[id] = conNot;
                            ReadBodyElements(footnoteXml, conNot.Body);
                            break;
                    }
                }

                // Remove unused footnotes
                foreach (var footNote in footnoteDic.Values.ToArray())
                {
                    if (footNote == null)
                        continue;
                    // Only Footnote instances are candidates for deletion, and SeparatorNote
                    // entries always survive.
                    var footNote2 = footNote as Footnote;
                    if (footNote2 != null)
                    {
                        if (footNote2.IsAttached == false)
                            footNote2.Delete();
                    }
                }
            }

            // Marks the footnotes part as handled by removing it from pendingParts.
            pendingParts.Remove(footnotesPart);
        }

        private void WriteFootnotes(OpenXmlPart mainDocumentPart, DocumentBase document)
        {
            // The part is created only when NotesById has at least one entry.
            if (document.FootnoteStore.NotesById.Count == 0)
                return;

            var footnotesPart = mainDocumentPart.AddNewPart<FootnotesPart>(document.FootnoteStore.Tag);
            currentPart = footnotesPart;
            WriteImageParts(footnotesPart, document.FootnoteStore.StyleSets);

            // If import never stored an id, the one given to the new part is kept so later writes
            // reuse it.
            if (document.FootnoteStore.Tag == null)
                document.FootnoteStore.Tag = mainDocumentPart.GetIdOfPart(footnotesPart);


            var footnotesXml = footnotesPart.Footnotes = new DW.Footnotes();
            AddRootNamespaces(footnotesXml);


            // Separators are emitted before normal footnotes. Null separator bodies are skipped
            // inside WriteFootnote.
            WriteFootnote(footnotesXml, document.FootnoteStore.Separator, DW.FootnoteEndnoteValues.Separator);
            WriteFootnote(footnotesXml, document.FootnoteStore.ContinuationSeparator, DW.FootnoteEndnoteValues.ContinuationSeparator);
            WriteFootnote(footnotesXml, document.FootnoteStore.ContinuationNotice, DW.FootnoteEndnoteValues.ContinuationNotice);

            foreach (var footnote in document.AllFootnotes.ToArray())
                WriteFootnote(footnotesXml, footnote, DW.FootnoteEndnoteValues.Normal);

            footnotesXml.Save();
        }

        private DW.Footnote WriteFootnote(DW.Footnotes footnotesXml, NoteEntry footnote, DW.FootnoteEndnoteValues noteType)
        {
            if (footnote == null)
                return null;

            var footnoteXml = footnotesXml.AppendChild(new DW.Footnote() { Id = footnote.ID });
            // Leaving the type off for normal notes keeps the output matching what ImportFootnotes
            // treats as the default.
            if (noteType != DW.FootnoteEndnoteValues.Normal)
                footnoteXml.Type = noteType;

            WriteBodyContent(footnoteXml, footnote.Body, int.MaxValue);
            return footnoteXml;
        }

        private Footnote ReadFootnoteReference(DW.FootnoteReference footnoteReference, ContentObject parent, Body ownerBody,
            InsertLocation? insertLocationOverride = null)
        {
            if (footnoteReference.Id == null)
                return null;
            // The new Footnote is inserted into the parent and then registered by id, so the later
            // footnotes-part import can fill its body.
            var result = new Footnote(ownerBody, footnoteReference.Id);
            // customMarkFollows=true maps to IsAuto false. A missing attribute leaves the
            // constructor's value.
            if (footnoteReference.CustomMarkFollows != null)
                result.IsAuto = footnoteReference.CustomMarkFollows.Value == false;
            result.Insert(parent, insertLocationOverride);
            result.Document.FootnoteStore.NotesById[result.ID] = result;
            return result;
        }

        private DW.FootnoteReference WriteFootnoteReference(OpenXmlElement parent, Footnote footnote)
        {
            var footnoteXml = parent.AppendChild(new DW.FootnoteReference());
            footnoteXml.Id = footnote.ID;
            // The attribute is written only when IsAuto is false, and its value is then true.
            if (!footnote.IsAuto)
                footnoteXml.CustomMarkFollows = !footnote.IsAuto;
            return footnoteXml;
        }

        private FootnoteReferenceMark ReadFootnoteReferenceMark(DW.FootnoteReferenceMark footnoteRefMarkXml, ContentObject parent, Body ownerBody,
            InsertLocation? insertLocationOverride = null)
        {
            // Only the mark's position matters, since nothing from the XML element is copied onto
            // the new object.
            var result = new FootnoteReferenceMark(ownerBody);
            result.Insert(parent, insertLocationOverride);
            return result;
        }

        private DW.FootnoteReferenceMark WriteFootnoteReferenceMark(OpenXmlElement parent, FootnoteReferenceMark footnote)
        {
            return parent.AppendChild(new DW.FootnoteReferenceMark());
        }

        #endregion

        #region Separators

        private SeparatorMark ReadSeparatorMark(DW.SeparatorMark sepMarkXml, ContentObject parent, Body ownerBody,
            InsertLocation? insertLocationOverride = null)
        {
            // Creates the mark that a separator note body uses in place of text, inserting it at
            // the parent or the override location.
            var result = new SeparatorMark(ownerBody);
            result.Insert(parent, insertLocationOverride);
            return result;
        }

        private DW.SeparatorMark WriteSeparatorMark(OpenXmlElement parent, SeparatorMark sepMark)
        {
            // Separator marks serialize as empty elements.
            return parent.AppendChild(new DW.SeparatorMark());
        }


        private ContinuationSeparatorMark ReadContinuationSeparatorMark(DW.ContinuationSeparatorMark sepMarkXml, ContentObject parent, Body ownerBody,
            InsertLocation? insertLocationOverride = null)
        {
            // Works like ReadSeparatorMark, but for the mark used in continuation separator
            // bodies.
            var result = new ContinuationSeparatorMark(ownerBody);
            result.Insert(parent, insertLocationOverride);
            return result;
        }

        private DW.ContinuationSeparatorMark WriteContinuationSeparatorMark(OpenXmlElement parent, ContinuationSeparatorMark sepMark)
        {
            return parent.AppendChild(new DW.ContinuationSeparatorMark());
        }

        #endregion

        private void ReadRunProperties(DW.RunProperties nsRunProperties, IStyleFormatting context)
        {
            // A missing rPr leaves the context's font unchanged.
            if (nsRunProperties == null)
                return;
            // Each child of rPr is applied in document order to the context's Font. The context is
            // passed along as well, so a later child can override an earlier one.
            var font = context.Font;
            foreach (var child in nsRunProperties.Elements())
                ApplyRunPropertyToFont(child, font, context);
        }

        private void ReadChildElements(OpenXmlElement parent, Font font)
        {
            // Unlike ReadRunProperties, this passes no formatting context, so each child is
            // applied to the given Font alone.
            foreach (var child in parent.Elements())
                ApplyRunPropertyToFont(child, font, null);
        }

        private void ReadFontElements(OpenXmlCompositeElement parent, FontBase font)
        {
            // A null parent is allowed and applies nothing. Otherwise each child goes through
            // ApplyRunPropertyToFontBase rather than the Font overload.
            if (parent == null)
                return;
            foreach (var child in parent.Elements())
                ApplyRunPropertyToFontBase(child, font);
        }
    }
}

/*
 * Supports copying Word content into a fresh document and notifying renderers around each copied
 * object. CopyOptions carries an enabled flag and a PartKind mode through the callbacks.
 * HandlerRegistry hands out two callbacks through its constructor and keeps per-renderer PartKind
 * flags for each ContentKind. On each callback it calls every renderer whose flags for that
 * content's kind include the current mode. RangeCopier picks a container for the range's common
 * content, builds it in a new document and copies the range into it. StructUpdateHandler acts
 * after a move and ElementValidator before one.
 */
using System;
using System.Collections.Generic;
using GrapeCity.Documents.Core;
namespace GrapeCity.Documents.Core {
    /// <summary>
    /// Immutable and passed by value to each handler call; its default has Enabled false and a zero
    /// Mode.
    /// </summary>
    internal struct CopyOptions {
        private readonly bool enabled;
        private readonly PartKind mode;

        public CopyOptions(bool enabled, PartKind mode) {
            this.enabled = enabled;
            this.mode = mode;
        }

        public bool Enabled {
            get {
                return enabled;
            }
        }

        public PartKind Mode {
            get {
                return mode;
            }
        }
    }
}
namespace GrapeCity.Documents.Core {
    internal class HandlerRegistry {
        private Dictionary<IContentRenderer, Registration> registrations;

        /// <summary>
        /// Both delegates are bound to this instance and returned through out parameters, so the
        /// caller must hand them to whatever raises format and copy events; the registry never
        /// subscribes them itself.
        /// </summary>
        internal HandlerRegistry(out Word.CopyService.ContentFormatHandler formatHandler, out Word.CopyService.ContentCopiedHandler copiedHandler) {
            formatHandler = new Word.CopyService.ContentFormatHandler(OnContentFormatted);
            copiedHandler = new Word.CopyService.ContentCopiedHandler(OnContentCopied);
            registrations = new Dictionary<IContentRenderer, Registration>();
        }

        public void Register(IContentRenderer handler, ContentKind kind, PartKind flags) {
            Registration registration;

            // Registering a handler again ORs the new flags into its existing ones instead of
            // replacing them, so A and then B for the same kind leaves A|B.
            if (registrations.TryGetValue(handler, out registration)) {
                registration.AddFlags(kind, flags);

                return;
            }

            registrations[handler] = new Registration(handler, kind, flags);
        }

        public void ClearFlags(IContentRenderer handler, ContentKind kind, PartKind flags) {
            // The indexer throws KeyNotFoundException for a handler never registered; only the
            // given bits are cleared, so the kind's entry stays even when its flags reach zero.
            registrations[handler].ClearKindFlags(kind, flags);
        }

        public void RemoveChange(IContentRenderer handler, ContentKind kind) {
            // Unlike ClearFlags this drops the kind's entry entirely; it also throws
            // KeyNotFoundException for an unknown handler.
            registrations[handler].RemoveKind(kind);
        }

        public bool Unregister(IContentRenderer handler) {
            return registrations.Remove(handler);
        }

        public void ClearAll() {
            registrations.Clear();
        }

        private void OnContentCopied(Word.ContentObject oldContent, Word.ContentObject newContent, CopyOptions state) {
            // Dispatch is keyed on the new object's kind, while both the old and new objects are
            // passed on to each renderer.
            Dispatch(newContent, state.Mode, (kind, handler) => handler.AfterMove(kind, oldContent, newContent, state));
        }

        private void OnContentFormatted(Word.ContentObject content, CopyOptions state) {
            Dispatch(content, state.Mode, (kind, handler) => handler.BeforeMove(kind, content, state));
        }

        /// <summary>
        /// Each registration is checked on its own, and handlers run in the dictionary's
        /// enumeration order, which is not defined.
        /// </summary>
        private void Dispatch(Word.ContentObject content, PartKind flags, Action<ContentKind, IContentRenderer> action) {
            ContentKind kind = content.ContentKind;

            // Adding a new handler, unregistering or clearing from inside a callback changes the
            // dictionary being enumerated and throws InvalidOperationException.
            foreach (var registration in registrations.Values) {
                // HasFlag needs every bit of the mode: with A|B registered, mode A fires and mode
                // A|C does not. A zero mode matches any registration with an entry for the kind,
                // even a zero entry, so ClearFlags alone does not stop those calls.
                if (registration.Flags.TryGetValue(kind, out PartKind registered) && registered.HasFlag(flags)) {
                    action.Invoke(kind, registration.Handler);
                }
            }
        }

        private class Registration {
            private readonly IContentRenderer handler;
            private Dictionary<ContentKind, PartKind> flags = new Dictionary<ContentKind, PartKind>();

            public Registration(IContentRenderer handler, ContentKind kind, PartKind flags) {
                this.handler = handler;
                this.AddFlags(kind, flags);
            }

            public void AddFlags(ContentKind kind, PartKind value) {
                if (flags.ContainsKey(kind)) {
                    flags[kind] |= value;

                    return;
                }

                flags[kind] = value;
            }

            public void RemoveKind(ContentKind kind) {
                flags.Remove(kind);
            }

            public void ClearKindFlags(ContentKind kind, PartKind value) {
                if (flags.ContainsKey(kind)) {
                    flags[kind] &= ~value;
                }
            }

            public IContentRenderer Handler {
                get {
                    return handler;
                }
            }

            public IReadOnlyDictionary<ContentKind, PartKind> Flags {
                get {
                    return flags;
                }
            }
        }
    }
}
namespace GrapeCity.Documents.Core {
    internal class RangeCopier {
        public Word.Range CurrentRange {
            get;
            private set;
        }

        public void CopyContent(Word.RangeBase range, Word.FormattingCopyStrategy strategy) {
            // Every call replaces the previous document, so earlier CurrentRange and container
            // fields point into the discarded one. This must run before PrepareTarget builds into
            // the new document.
            CreateDocument();

            Word.CopyService copyService = new Word.CopyService(strategy);
            // The range's common content decides which container is built, so the copied content
            // lands in a parent that can hold it.
            InsertTarget target = GetInsertTarget(copyService.FindCommonContent(range));
            PrepareTarget(target);

            copyService.CopyTo(range, CurrentRange, Word.InsertLocation.End);
        }

        public void Save(string path) {
            // The document field is never null here, because the field initializer creates one
            // before any CopyContent call.
            document.Save(path, Word.DocumentType.Document);
        }

        private void CreateDocument() {
            document = new Word.BrabeVelDocument("YOUR-LICENSE-KEY");
        }

        /// <summary>
        /// Only the container built for this target is stored; the other container fields keep
        /// values from earlier calls.
        /// </summary>
        private void PrepareTarget(InsertTarget target) {
            switch (target) {
            case InsertTarget.Table:
                table = document.Body.Tables.Add();
                CurrentRange = table.GetRange();

                break;

            case InsertTarget.Paragraph:
                paragraph = document.Body.Paragraphs.Add();
                CurrentRange = paragraph.GetRange();

                break;

            case InsertTarget.Body:
                body = document.Body;
                // The body target spans the whole body, from its Start to its End.
                CurrentRange = document.Body.GetPersistentRange(body.Start, body.End);

                break;

            case InsertTarget.Row:
                row = document.Body.Tables.Add().Rows.Add();
                CurrentRange = row.GetRange();

                break;

            case InsertTarget.Run:
                run = document.Body.Paragraphs.Add().GetRange().Runs.Add();
                CurrentRange = run.GetRange();

                break;

            // A shape needs a paragraph, a run inside it and a shape inside the run; CurrentRange
            // is the shape's range.
            case InsertTarget.Shape:
                paragraph = document.Body.Paragraphs.Add();
                CurrentRange = paragraph.GetRange().Runs.Add().GetRange().Shapes.Add().GetRange();

                break;

            case InsertTarget.OMath:
                paragraph = document.Body.Paragraphs.Add();
                CurrentRange = paragraph.GetRange().OMaths.Add().GetRange();

                break;

            // Both math struct targets build an OMath in a new paragraph and add a struct of the
            // requested type, whose range then takes the math elements.
            case InsertTarget.Subscript:
                paragraph = document.Body.Paragraphs.Add();
                CurrentRange = paragraph.GetRange().OMaths.Add().GetRange().OMathStructs.Add(Word.OMathStructType.Subscript).GetRange();

                break;

            case InsertTarget.Delimiter:
                paragraph = document.Body.Paragraphs.Add();
                CurrentRange = paragraph.GetRange().OMaths.Add().GetRange().OMathStructs.Add(Word.OMathStructType.Delimiter).GetRange();

                break;

            default:
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Maps content to a container one level up: Row goes to Table, Cell to Row and Text to
        /// Run. Block content such as tables, paragraphs and content controls goes to Body, and so
        /// does null, meaning there is no common content. Checks run in order and the first match
        /// wins; any unlisted type throws NotSupportedException.
        /// </summary>
        private InsertTarget GetInsertTarget(Word.ContentObject content) {
            if (content == null) {
                return InsertTarget.Body;
            }

            if (content is Word.Table) {
                return InsertTarget.Body;
            }

            if (content is Word.Row) {
                return InsertTarget.Table;
            }

            if (content is Word.Paragraph) {
                return InsertTarget.Body;
            }

            if (content is Word.Run) {
                return InsertTarget.Paragraph;
            }

            if (content is Word.Text) {
                return InsertTarget.Run;
            }

            if (content is Word.ContentControl) {
                return InsertTarget.Body;
            }

            if (content is Word.Picture) {
                return InsertTarget.Run;
            }

            if (content is Word.Shape) {
                return InsertTarget.Run;
            }

            if (content is Word.ContentMark) {
                return InsertTarget.Paragraph;
            }

            if (content is Word.Cell) {
                return InsertTarget.Row;
            }

            if (content is Word.TextFrame) {
                return InsertTarget.Shape;
            }

            if (content is Word.OMathElement element) {
                // An Item element is placed under a Delimiter struct; every other element type is
                // placed under a Subscript struct.
                if (element.ElementType == Word.OMathElementType.Item) {
                    return InsertTarget.Delimiter;
                }

                return InsertTarget.Subscript;
            }

            if (content is Word.OMathParagraph) {
                return InsertTarget.Body;
            }

            if (content is Word.OMath) {
                return InsertTarget.Paragraph;
            }

            if (content is Word.OMathStruct) {
                return InsertTarget.OMath;
            }

            throw new NotSupportedException();
        }

        private Word.BrabeVelDocument document = new Word.BrabeVelDocument("YOUR-LICENSE-KEY");
        private Word.Table table;
        private Word.Paragraph paragraph;
        private Word.Row row;
        private Word.Body body;
        private Word.Run run;

        private enum InsertTarget {
            Table,
            Paragraph,
            Row,
            Body,
            Run,
            Shape,
            Delimiter,
            Subscript,
            OMath
        }
    }
}
namespace GrapeCity.Documents.Core {
    internal class StructUpdateHandler : IContentRenderer {
        void IContentRenderer.AfterMove(ContentKind kind, Word.ContentObject oldContent, Word.ContentObject newContent, CopyOptions options) {
            // Any kind other than Structure throws InvalidOperationException; past that, only
            // Notes mode with an OMathStruct result does anything, reloading the copied
            // structure's children.
            if (kind != ContentKind.Structure) {
                throw new InvalidOperationException();
            }

            if (options.Mode != PartKind.Notes) {
                return;
            }

            if (!(newContent is Word.OMathStruct structure)) {
                return;
            }

            structure.LoadChildren();
        }

        /// <summary>
        /// Left empty: this renderer only reacts after the copy.
        /// </summary>
        void IContentRenderer.BeforeMove(ContentKind kind, Word.ContentObject content, CopyOptions options) {
        }
    }
}
namespace GrapeCity.Documents.Core {
    internal class ElementValidator : IContentRenderer {
        void IContentRenderer.AfterMove(ContentKind kind, Word.ContentObject oldContent, Word.ContentObject newContent, CopyOptions options) {
        }

        void IContentRenderer.BeforeMove(ContentKind kind, Word.ContentObject content, CopyOptions options) {
            // Only kind at is accepted and others throw. The check runs only when Mode is zero. A
            // non-OMathElement or an Item element passes, and any other element throws with the
            // localized message unless Enabled is set.
            if (kind != ContentKind.at) {
                throw new InvalidOperationException();
            }

            if (options.Mode != default(PartKind)) {
                return;
            }

            if (!(content is Word.OMathElement element)) {
                return;
            }

            if (element.ElementType == Word.OMathElementType.Item) {
                return;
            }

            if (options.Enabled) {
                return;
            }

            throw new InvalidOperationException(LocalizedMessages.FormatOMathMessage);
        }
    }
}
namespace GrapeCity.Documents.Word {
    /// <summary>
    /// Carries only a message, passed unchanged to the base Exception.
    /// </summary>
    public class ComplexFieldCopyException : Exception {
        public ComplexFieldCopyException(string message) : base(message) {
        }
    }
}

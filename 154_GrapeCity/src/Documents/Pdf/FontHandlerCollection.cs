using System;
using System.Collections.ObjectModel;
using System.Linq;
using GrapeCity.Documents.Text;
using GrapeCity.Documents.Pdf.Localization;

namespace GrapeCity.Documents.Pdf
{
    /// <summary>
    /// Represents a collection of <see cref="FontHandler"/>.
    /// </summary>
    public class FontHandlerCollection : KeyedCollection<Font, FontHandler>
    {
        private EldeRaDocument _document;

        internal FontHandlerCollection(EldeRaDocument document)
        {
            _document = document;
        }

        /// <summary>
        /// See <see cref="KeyedCollection{TKey, TItem}.GetKeyForItem" />.
        /// </summary>
        protected override Font GetKeyForItem(FontHandler item)
        {
            return item.Font;
        }

        /// <summary>
        /// See <see cref="Collection{T}.ClearItems" />.
        /// </summary>
        protected override void ClearItems()
        {
            // Clearing is refused once writing has begun and any handler already has a writer,
            // because pages written so far refer to those fonts by name.
            if (Doc.CurrentWriteState != 0 && HasUsedFonts)
                throw new InvalidOperationException(Strings.FontCollectionCanNotBeCleared);
            // Detach every handler before the base clear, so each one can later be added to
            // another collection without tripping the owner check in InsertItem.
            foreach (var item in this)
            {
                item.Owner = null;
            }
            base.ClearItems();
        }

        /// <summary>
        /// See <see cref="KeyedCollection{TKey, TItem}.InsertItem" />.
        /// </summary>
        protected override void InsertItem(int index, FontHandler item)
        {
            // A handler belongs to one collection at a time; one still attached elsewhere must be
            // removed there first.
            if (item.Owner != null)
                throw new ArgumentException(
                    string.Format(Strings.ItemBelongsToDifferentDocument, nameof(FontHandler)));

            // Drop any writer built for the previous owner, since its format and embed mode were
            // resolved against that document's settings.
            item.ClearWriter();
            item.Owner = this;
            base.InsertItem(index, item);
        }

        /// <summary>
        /// See <see cref="KeyedCollection{TKey, TItem}.RemoveItem" />.
        /// </summary>
        protected override void RemoveItem(int index)
        {
            // A handler whose writer exists has already been referenced from content, so removing
            // it would leave those references dangling.
            if (this[index].UsedInDocument)
                throw new InvalidOperationException(
                    string.Format(Strings.CanNotRemoveUsedFont, this[index].Font.FullFontName));
            this[index].Owner = null;
            base.RemoveItem(index);
        }

        /// <summary>
        /// See <see cref="KeyedCollection{TKey, TItem}.SetItem" />.
        /// </summary>
        protected override void SetItem(int index, FontHandler item)
        {
            // Replacing a slot follows the same rules as removing the old item and inserting the
            // new one.
            if (this[index].UsedInDocument)
                throw new InvalidOperationException(
                    string.Format(Strings.CanNotRemoveUsedFont, this[index].Font.FullFontName));

            if (item.Owner != null)
                throw new ArgumentException(
                    string.Format(Strings.ItemBelongsToDifferentDocument, nameof(FontHandler)));

            // The old item is detached only after both checks pass, so a rejected replacement
            // leaves the collection unchanged.
            this[index].Owner = null;
            item.ClearWriter();
            item.Owner = this;
            base.SetItem(index, item);
        }

        /// <summary>
        /// Returns the font handler that matches the specified font, or null if the corresponding font handler does not exist.
        /// </summary>
        /// <param name="font">The font for which getting font handler.</param>
        /// <param name="pdfFont">The font handler that matches the specified font, or null if the corresponding font handler does not exist.</param>
        public bool TryGetFontHandler(Font font, out FontHandler pdfFont)
        {
            // KeyedCollection creates its lookup dictionary lazily on the first add, so it is null
            // while the collection is empty.
            if (Dictionary == null)
            {
                pdfFont = null;
                return false;
            }
            return Dictionary.TryGetValue(font, out pdfFont);
        }

        /// <summary>
        /// Creates a new <see cref="FontHandler"/> and adds it into the collection if the <see cref="FontHandler"/> does not exist.Then returns the font handler that matches the specified font.
        /// </summary>
        /// <param name="font">The font for which to create <see cref="FontHandler"/>.</param>
        /// <returns>The font handler that matches the specified font.</returns>
        /// <seealso cref="EldeRaDocument"/>
        public FontHandler GetFontHandler(Font font)
        {
            // The dictionary is null until the first add; in that case a handler is always
            // created.
            if (Dictionary == null || !Dictionary.TryGetValue(font, out var fontHandler))
            {
                fontHandler = new FontHandler(font);
                Add(fontHandler);
            }
            return fontHandler;
        }

        /// <summary>
        /// Has any <see cref="FontHandler"/> used in the document.
        /// </summary>
        public bool HasUsedFonts => this.FirstOrDefault(item => item.UsedInDocument) != null;

        /// <summary>
        /// The document.
        /// </summary>
        public EldeRaDocument Doc => _document;
    }
}

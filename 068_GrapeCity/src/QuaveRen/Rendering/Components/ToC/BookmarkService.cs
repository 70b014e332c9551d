namespace GrapeCity.QuaveRen.Rendering.Components.ToC
{
    using System;

    using GrapeCity.QuaveRen.Core.Rendering.Interactivity;
    using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
    using GrapeCity.QuaveRen.Rendering.Components.ToC;

    using IBookmarkService = Extensibility.Rendering.Components.ToC.IBookmarkService;

    /// <summary>
    /// Provides page numbers for resolvin bookmarks in TOC.
    /// </summary>
    public sealed class BookmarkService : IBookmarkService
    {
        #region Fields

        private readonly IMetadataDictionary _metadata;

        private readonly int _startPageNumber;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="BookmarkService"/> class.
        /// </summary>
        /// <param name="metadata">
        /// Report metadata.
        /// </param>
        /// <param name="startPageNumber">
        /// A value differs from the default one when subreports with the bookmarks are rendered.
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// The <paramref name="metadata"/> is null.
        /// </exception>
        public BookmarkService(IMetadataDictionary metadata, int startPageNumber = 1)
        {
            if (metadata == null)
            {
                throw new ArgumentNullException(nameof(metadata));
            }

            this._metadata = metadata;
            _startPageNumber = startPageNumber;
        }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// Resolves the specified bookmark to its page number.
        /// </summary>
        /// <param name="bookmark">
        /// Bookmark ID.
        /// </param>
        /// <returns>
        /// Page number on which a bookmark was discovered; otherwise null.
        /// </returns>
        public int? ResolvePageNumber(string bookmark)
        {
            IMetadataDictionaryEntry entry = FindBookmark(this._metadata, bookmark);
            var pageNumber = default(int?);
            if (entry?.LayoutArea?.Page != null)
            {
                // Page numbers inside the metadata start at 1, so the offset is startPageNumber
                // minus one; with startPageNumber 5, a bookmark on local page 3 resolves to page
                // 7. With the default of 1 nothing is added.
                pageNumber = entry.LayoutArea.Page.PageNumber + (_startPageNumber - 1);
            }

            return pageNumber;
        }

        #endregion

        #region Methods

        private static IMetadataDictionaryEntry FindBookmark(IMetadataDictionary metadata, string bookmark)
        {
            // Reads lock on the same metadata object that RegisterBookmark locks, so a lookup
            // never sees the bookmark list while it is being created or extended.
            lock (metadata)
            {
                // All bookmarks live in a child dictionary named ".Bookmarks"; if it is absent, no
                // bookmark has been registered yet and the lookup yields null.
                var reference = metadata[".Bookmarks"] as IMetadataDictionary;
                return reference?[bookmark];
            }
        }

        /// <summary>
        /// Returns false when there is no metadata or the name is already taken, so the first
        /// registration of a name wins and later ones are ignored.
        /// </summary>
        internal static bool RegisterBookmark(IMetadataDictionary metadata, string bookmark, GrapeCity.QuaveRen.Extensibility.Layout.ILayoutArea area)
        {
            if (metadata == null)
            {
                return false;
            }

            if (string.IsNullOrEmpty(bookmark))
            {
                throw new ArgumentNullException(nameof(bookmark));
            }

            // Creating the ".Bookmarks" dictionary, checking for a duplicate and adding must
            // happen under one lock, or two callers could each create the dictionary or add the
            // same name.
            lock (metadata)
            {
                var reference = metadata[".Bookmarks"] as IMetadataDictionary;
                if (reference == null)
                {
                    reference = new MetadataDictionary(".Bookmarks", null);
                    metadata.Add(reference);
                }

                if (reference[bookmark] != null)
                {
                    return false;
                }

                // The bookmark name serves as both the entry ID and its contents.
                reference.Add(new Core.Rendering.Interactivity.BookmarkEntry(area, bookmark, bookmark));
            }

            return true;
        }

        #endregion
    }
}

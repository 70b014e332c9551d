using System;
using GrapeCity.Documents.Core;
using DF = DocumentFormat;

namespace GrapeCity.Documents.Word
{
    /// <summary>
    /// Specifies a header or footer.
    /// </summary>
    public class HeaderFooter
    {
        /// <summary>
        /// Created only by the section's HeaderFooterCollection, which keys each instance by its
        /// type, so one section never holds two of the same type.
        /// </summary>
        internal HeaderFooter(Section section, HeaderFooterStory data, HeaderFooterType type)
        {
            Type = type;
            this.Story = data;
            Section = section;
        }


        /// <summary>
        /// Holds the body content of a header or footer; the HeaderFooter wraps it with the section
        /// and type it belongs to.
        /// </summary>
        internal class HeaderFooterStory
        {
            public HeaderFooterStory(BrabeVelDocument document, bool isHeader, string key)
            {
                Key = key;
                Document = document;
                IsHeader = isHeader;
                // The body type follows isHeader, so a story created as a header always has a
                // header body.
                Body = new Body(document, isHeader ? BodyType.Header : BodyType.Footer);
            }

            public string Key { get; set; }

            public Body Body { get; private set; }

            public BrabeVelDocument Document { get; private set; }

            public bool IsHeader { get; private set; }
        }

        private Section section;

        /// <summary>
        /// Gets the header or footer's section.
        /// </summary>
        [Navigation]
        public Section Section
        {
            get => section;
            private set => section = value;
        }

        private HeaderFooterType type;

        /// <summary>
        /// Gets the header or footer's type.
        /// </summary>
        public HeaderFooterType Type
        {
            get => type;
            private set => type = value;
        }

        private bool linkToPrevious;

        /// <summary>
        /// Gets or sets a value indicating whether the header or footer links to the corresponding 
        /// header or footer in the previous section.
        /// </summary>
        public bool LinkToPrevious
        {
            get => linkToPrevious;
            set => linkToPrevious = value;
        }

        /// <summary>
        /// The Document where the header or footer belongs to.
        /// </summary>
        [Navigation]
        public BrabeVelDocument Document => Story.Document;

        /// <summary>
        /// True if header.
        /// </summary>
        public bool IsHeader => Story.IsHeader;

        /// <summary>
        /// Gets the Body object of the header or the footer.
        /// </summary>
        [Navigation]
        public Body Body => GetHeaderFooter().Story.Body;

        /// <summary>
        /// True if the header or footer exists in the section's page setup.
        /// </summary>
        public bool Exists
        {
            get
            {
                // Even-page and first-page headers apply only when the page setup turns on those
                // options; the odd/default kind always exists.
                switch (this.Type)
                {
                    case HeaderFooterType.EvenPages:
                        return this.Section.HasPageSetup
                            && this.Section.PageSetup.OddAndEvenPagesHeaderFooter;
                    case HeaderFooterType.FirstPage:
                        return this.Section.HasPageSetup
                            && this.Section.PageSetup.DifferentFirstPageHeaderFooter; ;
                    default:
                        return true;
                }
            }
        }

        /// <summary>
        /// A linked header or footer counts as having content only in the first section, since in
        /// any later section its text comes from the previous one. An empty body never counts.
        /// </summary>
        internal bool HasContent =>
            (!LinkToPrevious || Document.Body.Sections.First == this.Section)
            && !Story.Body.IsEmpty;

        private HeaderFooterStory story;

        internal HeaderFooterStory Story
        {
            get => story;
            set => story = value;
        }

        private HeaderFooter GetHeaderFooter() => GetHeaderFooter(this.Section, this.Type);

        /// <summary>
        /// Follows LinkToPrevious back through earlier sections until it finds an entry that is not
        /// linked or reaches the first section. If no section has an entry of this type, a new
        /// unlinked entry is added to the first section, so the body getter always returns a real
        /// body.
        /// </summary>
        private HeaderFooter GetHeaderFooter(Section section, HeaderFooterType type)
        {
            var collection = IsHeader
                ? section.Headers
                : section.Footers;

            if (collection.Entries.ContainsKey(type))
            {
                var hf = collection.Entries[type];
                // A linked entry in the first section has nothing before it, so its own story is
                // used.
                if (!hf.LinkToPrevious || section.Previous == null)
                {
                    return hf;
                }

                return GetHeaderFooter(section.Previous, type);
            }
            else
            {
                // A missing entry acts like a linked one and defers to the previous section.
                if (section.Previous != null)
                {
                    return GetHeaderFooter(section.Previous, type);
                }

                // Only the first section reaches this point, so the created entry stays unlinked
                // and ends the chain for later sections.
                return collection.Add(new HeaderFooter.HeaderFooterStory(section.Document.Document, IsHeader, null), type);
            }
        }
    }
}

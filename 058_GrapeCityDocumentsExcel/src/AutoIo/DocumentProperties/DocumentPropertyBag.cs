/*
 * Stores a document's descriptive properties, such as title, author, dates and revision, as plain
 * strings, together with a NumericValueSet and a NamedValueSet for grouped values. Every member is
 * a get/set pair over a private field with no parsing, trimming or checks, so whatever a caller
 * assigns, including null or an empty string, reads back unchanged. A new bag starts with every
 * member null, so a reader of the bag has to treat each one as optional.
 */
namespace GrapeCity.Documents.Excel.AutoIo.DocumentProperties
{
    internal class DocumentPropertyBag
    {
        public string Title
        {
            get
            {
                return this.title;
            }
            set
            {
                this.title = value;
            }
        }
        public string Subject
        {
            get
            {
                return this.subject;
            }
            set
            {
                this.subject = value;
            }
        }
        public string Author
        {
            get
            {
                return this.author;
            }
            set
            {
                this.author = value;
            }
        }
        public string Keywords
        {
            get
            {
                return this.keywords;
            }
            set
            {
                this.keywords = value;
            }
        }
        /// <summary>
        /// Comments and the members after it access their fields without this., which behaves the
        /// same as the this.-qualified members above.
        /// </summary>
        public string Comments
        {
            get
            {
                return comments;
            }
            set
            {
                comments = value;
            }
        }
        public string Category
        {
            get
            {
                return category;
            }
            set
            {
                category = value;
            }
        }
        public string Manager
        {
            get
            {
                return manager;
            }
            set
            {
                manager = value;
            }
        }
        public string Company
        {
            get
            {
                return company;
            }
            set
            {
                company = value;
            }
        }
        /// <summary>
        /// Created is a string, not a date: no date parsing happens in this class, so text that is
        /// not a valid date is stored just the same.
        /// </summary>
        public string Created
        {
            get
            {
                return created;
            }
            set
            {
                created = value;
            }
        }
        /// <summary>
        /// Modified follows Created: free text, never checked to be a date or to come after
        /// Created.
        /// </summary>
        public string Modified
        {
            get
            {
                return modified;
            }
            set
            {
                modified = value;
            }
        }
        public string LastModifiedBy
        {
            get
            {
                return lastModifiedBy;
            }
            set
            {
                lastModifiedBy = value;
            }
        }
        /// <summary>
        /// Revision is held as text too, so a value such as "3" is not a number here and is never
        /// incremented by this class.
        /// </summary>
        public string Revision
        {
            get
            {
                return revision;
            }
            set
            {
                revision = value;
            }
        }
        public string Application
        {
            get
            {
                return application;
            }
            set
            {
                application = value;
            }
        }
        /// <summary>
        /// Version is a separate string from Revision; the bag does not relate the two or check
        /// either.
        /// </summary>
        public string Version
        {
            get
            {
                return version;
            }
            set
            {
                version = value;
            }
        }
        public string Template
        {
            get
            {
                return template;
            }
            set
            {
                template = value;
            }
        }
        public string Status
        {
            get
            {
                return status;
            }
            set
            {
                status = value;
            }
        }
        public string ContentType
        {
            get
            {
                return contentType;
            }
            set
            {
                contentType = value;
            }
        }
        /// <summary>
        /// Language and Locale are separate fields; setting one leaves the other untouched, so the
        /// two can disagree.
        /// </summary>
        public string Language
        {
            get
            {
                return language;
            }
            set
            {
                language = value;
            }
        }
        public string Identifier
        {
            get
            {
                return identifier;
            }
            set
            {
                identifier = value;
            }
        }
        /// <summary>
        /// Description is independent of Comments; the bag keeps both and never copies one into the
        /// other.
        /// </summary>
        public string Description
        {
            get
            {
                return description;
            }
            set
            {
                description = value;
            }
        }
        public string Source
        {
            get
            {
                return source;
            }
            set
            {
                source = value;
            }
        }
        public string Generator
        {
            get
            {
                return generator;
            }
            set
            {
                generator = value;
            }
        }
        public string Rights
        {
            get
            {
                return rights;
            }
            set
            {
                rights = value;
            }
        }
        public string Locale
        {
            get
            {
                return locale;
            }
            set
            {
                locale = value;
            }
        }
        /// <summary>
        /// Numeric holds one NumericValueSet, itself a nullable value, a format string and a list
        /// of LabelEntry items; it is null until assigned, so callers must check it before reading
        /// its members.
        /// </summary>
        public NumericValueSet Numeric
        {
            get
            {
                return numeric;
            }
            set
            {
                numeric = value;
            }
        }
        /// <summary>
        /// Named holds a NamedValueSet with an amount, a format and a read-only list of names; like
        /// Numeric it starts null and is stored by reference, not copied, when assigned.
        /// </summary>
        public NamedValueSet Named
        {
            get
            {
                return named;
            }
            set
            {
                named = value;
            }
        }

        /// <summary>
        /// The string fields below back the properties above one to one, in the same order.
        /// </summary>
        private string title;

        private string subject;

        private string author;

        private string keywords;

        private string comments;

        private string category;

        private string manager;

        private string company;

        private string created;

        private string modified;

        private string lastModifiedBy;

        private string revision;

        private string application;

        private string version;

        private string template;

        private string status;

        private string contentType;

        private string language;

        private string identifier;

        private string description;

        private string source;

        private string generator;

        private string rights;

        private string locale;

        private NumericValueSet numeric;

        private NamedValueSet named;
    }
}

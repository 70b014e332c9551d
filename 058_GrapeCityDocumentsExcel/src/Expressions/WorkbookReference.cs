using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GrapeCity.Documents.Excel.Resources;

// ReSharper disable CheckNamespace
// ReSharper disable ConvertPropertyToExpressionBody
namespace GrapeCity.Documents.Excel.Expressions
{
    /// <summary>
    /// Represents a workbook reference in a <see cref="Reference"/>.
    /// </summary>
    /// <remarks>
    /// <para>
    /// The reference to a workbook can be one of the following kinds and forms:
    /// <list type="bullet">
    /// <item>
    /// <term>Relative or absolute file path</term>
    /// <description>
    /// - Absolute: <c>c:\Work\[Book1.xlsx]</c>, <c>\\myserver\share\[Book1.xlsx]</c>, <c>/home/user/[Book1.xlsx]</c><br/>
    /// - Relative: <c>[Book1.xlsx]</c>, <c>..\..\Work\[Book1.xlsx]</c>
    /// </description>
    /// </item>
    /// <item>
    /// <term>Workbook name</term>
    /// <description>
    /// - <c>Book1</c>
    /// </description>
    /// </item>
    /// <item>
    /// <term>Absolute URI</term>
    /// <description>
    /// - File URI: <c>file:///c:/Work/[Book1.xlsx]</c>, <c>file://///myserver/[Book1.xlsx]</c>, <c>file:///home/user/[Book1.xlsx]</c><br/>
    /// - HTTP or other URI: <c>http://myserver/[Book1.xlsx]</c>
    /// </description>
    /// </item>
    /// </list>
    /// </para>
    /// <para>
    /// The name of the workbook should not include the <c>[</c> and <c>]</c> characters which
    /// are escape characters that are required in expression text to avoid ambiguity with subtraction
    /// expressions.
    /// </para>
    /// </remarks>
    public sealed class WorkbookReference : IEquatable<WorkbookReference>
    {
        /// <summary>
        /// While false, FromId falls back to FromName and GetSheetPrefix never formats external
        /// links by index.
        /// </summary>
        internal static readonly bool UseIndexes = false;

        private string _baseDirectory;
        private string _baseUri;
        private string _name;
        /// <summary>
        /// Set to -1 by FromFilePath and FromName; FromAbsoluteUri leaves it at 0, so a URI and a
        /// name reference never compare equal by Id alone.
        /// </summary>
        private int _id;

        private WorkbookReference()
        {
        }

        /// <summary>
        /// Gets the base directory of the workbook.
        /// </summary>
        public string BaseDirectory
        {
            get { return _baseDirectory; }
            private set { _baseDirectory = value; }
        }

        /// <summary>
        /// Gets the base URI of the workbook.
        /// </summary>
        public string BaseUri
        {
            get { return _baseUri; }
            private set { _baseUri = value; }
        }

        /// <summary>
        /// Gets the name of the workbook.
        /// </summary>
        public string Name
        {
            get { return _name; }
            private set { _name = value; }
        }

        /// <summary>
        /// Gets the ID of the workbook for calling external function.
        /// </summary>
        internal int Id
        {
            get { return _id; }
            private set { _id = value; }
        }

        /// <summary>
        /// Creates a <see cref="WorkbookReference"/> from a workbook file path.
        /// </summary>
        /// <param name="workbookFullPath">
        /// The full workbook path name, such as "<c>C:\Work\Book1.xlsx</c>", "<c>\\myserver\Folder\Book1.xlsx</c>",
        /// or "<c>/home/work/Book1.xlsx</c>".
        /// </param>
        /// <returns>The created <see cref="WorkbookReference"/>.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="workbookFullPath"/> is empty or <see langword="null"/>.</exception>
        /// <exception cref="ArgumentException">
        /// <para><paramref name="workbookFullPath"/> is a root directory.</para>
        /// <para>- or -</para>
        /// <para><paramref name="workbookFullPath"/> has no file name.</para>
        /// </exception>
        public static WorkbookReference FromFilePath(string workbookFullPath)
        {
            if (string.IsNullOrEmpty(workbookFullPath))
                throw new ArgumentNullException(nameof(workbookFullPath));

            // Path.GetDirectoryName returns null for a root or null path and an empty string when
            // the path has no directory part.
            string baseDirectory = Path.GetDirectoryName(workbookFullPath);
            // A bare root such as "\Book1.xlsx" yields a single separator, which is treated like
            // having no base directory.
            if (baseDirectory == null || (baseDirectory == new string(Path.DirectorySeparatorChar, 1)))
                baseDirectory = string.Empty;
            else if (baseDirectory.Length == 0)
                throw new ArgumentException(ResourceStrings.ExceptionPathNoDir2);

            string name = Path.GetFileName(workbookFullPath);
            if (string.IsNullOrEmpty(name))
                throw new ArgumentException(ResourceStrings.ExceptionPathNoFile2);

            return new WorkbookReference
            {
                BaseDirectory = baseDirectory,
                Name = name,
                Id = -1
            };
        }

        /// <summary>
        /// Creates a <see cref="WorkbookReference"/> from a workbook URI.
        /// </summary>
        /// <param name="uri">
        /// The workbook URI, such as "<c>http://www.mysite.com/Book.xlsx</c>".
        /// </param>
        /// <returns>The created <see cref="WorkbookReference"/>.</returns>
        /// <exception cref="UriFormatException">
        /// <para>The URI in <paramref name="uri"/> is empty.</para>
        /// <para>- or -</para>
        /// <para>The URI in <paramref name="uri"/> contains only the authority
        /// component.</para>
        /// </exception>
        /// <exception cref="ArgumentException">
        /// <para>A file URI.</para>
        /// <para>- or -</para>
        /// <para>A URI with no host, for example, "<c>mailto:someone@contoso</c>".</para>
        /// <para>- or -</para>
        /// <para>A URI with no file name.</para>
        /// </exception>
        /// <exception cref="ArgumentNullException"><paramref name="uri"/> is <see langword="null"/>.</exception>
        public static WorkbookReference FromUri(string uri)
        {
            // Throws UriFormatException for relative or malformed text and ArgumentNullException
            // for null.
            Uri u = new Uri(uri, UriKind.Absolute);

            // File URIs are refused here; callers must use FromFilePath for local or UNC files.
            if (u.IsFile)
                throw new ArgumentException(ResourceStrings.WorkbookReferenceFileUriNotSupported2 + uri);

            if (string.IsNullOrEmpty(u.Host))
                throw new ArgumentException(ResourceStrings.ExceptionInvalidDataFieldText + uri);

            return FromAbsoluteUri(u);
        }

        internal static WorkbookReference FromAbsoluteUri(Uri u)
        {
            string scheme = u.Scheme;
            string absoluteUri = u.AbsoluteUri;

            int index = absoluteUri.LastIndexOf('/');
            if (index < scheme.Length + 3 || index == absoluteUri.Length - 1)
                throw new ArgumentException(ResourceStrings.WorkbookReferenceUriNoFileName2 + u.OriginalString);

            string baseUri = absoluteUri.Substring(0, index);
            string name = absoluteUri.Substring(index + 1);

            return new WorkbookReference
            {
                BaseUri = baseUri,
                Name = name
            };
        }

        /// <summary>
        /// Creates a <see cref="WorkbookReference"/> from a workbook name.
        /// </summary>
        /// <param name="name">The name of the workbook, such as "<c>Book1</c>".</param>
        /// <returns>The created <see cref="WorkbookReference"/>.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="name"/> is <see langword="null"/> or empty.</exception>
        public static WorkbookReference FromName(string name)
        {
            if (string.IsNullOrEmpty(name))
                throw new ArgumentNullException(nameof(name));

            return new WorkbookReference
            {
                Name = name,
                Id = -1
            };
        }

        /// <summary>
        /// With indexes disabled the numeric id becomes a plain name, so 3 is stored as the name
        /// "3" with Id -1.
        /// </summary>
        internal static WorkbookReference FromId(int id)
        {
            if (UseIndexes)
            {
                if (id < 0)
                    throw new ArgumentOutOfRangeException(nameof(id), ResourceStrings.ExceptionIdLessThan02);

                return new WorkbookReference
                {
                    Id = id
                };
            }
            else
            {
                return FromName(id.ToString());
            }
        }

        /// <summary>
        /// See also <see cref="M:object.Equals(object)"/>
        /// </summary>
        public override bool Equals(object obj)
        {
            return Equals(obj as WorkbookReference);
        }

        /// <summary>
        /// Determines whether the specified <see cref="WorkbookReference"/> is equal to the current <see cref="WorkbookReference"/>.
        /// </summary>
        /// <param name="other">
        /// The <see cref="WorkbookReference"/> to compare with the current <see cref="WorkbookReference"/>.
        /// </param>
        /// <returns>
        /// <see langword="true"/> if the specified <see cref="WorkbookReference"/> is equal to the current <see cref="WorkbookReference"/>;
        /// otherwise, <see langword="false"/>.
        /// </returns>
        public bool Equals(WorkbookReference other)
        {
            // All four fields take part, so the same file given as a path and as a name are
            // different references.
            return other != null &&
                   BaseUri == other.BaseUri &&
                   BaseDirectory == other.BaseDirectory &&
                   Name == other.Name &&
                   Id == other.Id;
        }

        /// <summary>
        /// See also <see cref="M:object.GetHashCode()"/>
        /// </summary>
        public override int GetHashCode()
        {
            // Must combine the same fields as Equals so that equal references hash alike.
            int hash = -1989078015;
            hash = hash * -1521134295 + EqualityComparer<string>.Default.GetHashCode(BaseDirectory);
            hash = hash * -1521134295 + EqualityComparer<string>.Default.GetHashCode(BaseUri);
            hash = hash * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Name);
            hash = hash * -1521134295 + Id.GetHashCode();
            return hash;
        }

        /// <summary>
        /// See also <see cref="M:object.ToString()"/>
        /// </summary>
        public override string ToString()
        {
            // Only index-based references have no name; they print as "[id]".
            if (Name == null)
                return "[" + Id + "]";

            // URI parts are kept escaped and are unescaped only for display, e.g. "My%20Book.xlsx"
            // prints as "[My Book.xlsx]".
            if (BaseUri != null)
                return Uri.UnescapeDataString(BaseUri) + "/" + "[" + Uri.UnescapeDataString(Name) + "]";

            if (BaseDirectory == null)
                return "[" + Name + "]";

            string basedir = BaseDirectory;
            // Adds a trailing separator so "C:\Work" and "C:\Work\" both print as
            // "C:\Work\[Book1.xlsx]".
            if (!basedir.EndsWith(new string(Path.DirectorySeparatorChar, 1), StringComparison.Ordinal))
                basedir = basedir + Path.DirectorySeparatorChar;
            return basedir + "[" + Name + "]";
        }
    }
}

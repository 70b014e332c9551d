using GrapeCity.Documents.Pdf.Layers;
using GrapeCity.Documents.Text;
using System.Text.RegularExpressions;

namespace GrapeCity.Documents.Pdf
{
    /// <summary>
    /// Represents input parameters of text searching.
    /// </summary>
    public class FindTextParams
    {
        string text;

        bool wholeWord;

        bool matchCase;

        ViewState viewState;

        /// <summary>
        /// Default to 72 in both constructors, which is one unit per PDF point.
        /// </summary>
        float dpiX, dpiY;

        bool ignoreErrors;

        bool regex;

        /// <summary>
        /// Initializes a new instance of the <see cref="FindTextParams"/> class.
        /// </summary>
        /// <param name="text">The search text.</param>
        /// <param name="wholeWord">Determines whether a successful match must occur at a word boundary. If true, matches occur only at word boundaries.</param>
        /// <param name="matchCase">Specifies case-sensitive comparisons.</param>
        /// <param name="viewState">Specifies ViewState for text search.</param>
        /// <param name="dpiX">Horizontal dots per inch during search (if edited visibility of PDF objects with regard to viewState), default value is 72.</param>
        /// <param name="dpiY">Vertical dots per inch during search (if edited visibility of PDF objects with regard to viewState), default value is 72.</param>
        /// <param name="ignoreErrors">Determines whether searching is continued if a recoverable error occurs.</param>
        /// <param name="regex">Determines whether to use regular expressions. If true, pattern encoding must comply with rules of the <see cref="GrapeCity.Documents.Pdf.FindTextParams.Text">Text</see> property.</param>
        public FindTextParams(string text, bool wholeWord, bool matchCase, ViewState viewState, float dpiX = 72, float dpiY = 72, bool ignoreErrors = true, bool regex = false)
        {
            this.text = text;
            this.wholeWord = wholeWord;
            this.matchCase = matchCase;
            this.viewState = viewState;
            this.dpiX = dpiX;
            this.dpiY = dpiY;
            this.ignoreErrors = ignoreErrors;
            this.regex = regex;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FindTextParams"/> class.
        /// </summary>
        /// <param name="text">The search text.</param>
        /// <param name="wholeWord">Determines whether a successful match must occur at a word boundary. If true, matches occur only at word boundaries.</param>
        /// <param name="matchCase">Specifies case-sensitive comparisons.</param>
        /// <param name="dpiX">Horizontal dots per inch during search (if edited visibility of PDF objects with regard to viewState), default value is 72.</param>
        /// <param name="dpiY">Vertical dots per inch during search (if edited visibility of PDF objects with regard to viewState), default value is 72.</param>
        /// <param name="ignoreErrors">Determines whether searching is continued if a recoverable error occurs.</param>
        /// <param name="regex">Determines whether to use regular expressions. If true, pattern encoding must comply with rules of the <see cref="GrapeCity.Documents.Pdf.FindTextParams.Text">Text</see> property.</param>
        public FindTextParams(string text, bool wholeWord, bool matchCase,
            float dpiX = 72, float dpiY = 72, bool ignoreErrors = true, bool regex = false) :
            this(text, wholeWord, matchCase, null, dpiX, dpiY, ignoreErrors, regex)
        {
        }

        /// <summary>
        /// Search ViewState.
        /// </summary>
        public ViewState ViewState { get => viewState; }

        /// <summary>
        /// Determines whether to use regular expressions. If true, pattern encoding must comply with rules of the <see cref="GrapeCity.Documents.Pdf.FindTextParams.Text">Text</see> property.
        /// <para>Default is false.</para>
        /// </summary>
        public bool Regex { get => regex; }

        /// <summary>
        /// Determines whether searching is continued if a recoverable error occurs.
        /// <para>
        /// It does not necessarily mean that searching will finish successfully if it is set to true because an error may
        /// occur outside <see cref="GrapeCity.Documents.Pdf.TextSearch"/>.
        /// </para>
        /// <para>
        /// Default is true.
        /// </para>
        /// </summary>
        public bool IgnoreErrors { get => ignoreErrors; }

        /// <summary>
        /// The search text or regex (defined by <see cref="GrapeCity.Documents.Pdf.FindTextParams.Regex"/>).
        /// <para>Specifically, Perl 5 pattern syntax for regular expressions (https://perldoc.perl.org/perlre) is used in PDF.Text.
        /// The pattern is compared against the unicode string obtained from text extraction.
        /// The specific rules are all implemented as outlined in the links below.
        /// </para>
        /// <para>
        /// Implemented <see cref="Regex"/> parameter features:
        /// </para>
        /// <list type="bullet">
        /// <item>Characters (\n, \r, \d, \s, \S, \w and \W);</item>
        /// <item>Quantifiers (*?+{});</item>
        /// <item>Groups and capturing ();</item>
        /// <item>Anchors (\b, ^, $, \A, and \Z).</item>
        /// </list>
        /// </summary>
        public string Text { get => text; }

        /// <summary>
        /// Determines whether a successful match must occur at a word boundary.
        /// </summary>
        public bool WholeWord { get => wholeWord; }

        /// <summary>
        /// Determines whether search is case sensitive.
        /// </summary>
        public bool MatchCase { get => matchCase; }

        /// <summary>
        /// Horizontal dpi for search results.
        /// </summary>
        public float DpiX { get => dpiX; }

        /// <summary>
        /// Vertical dpi for search results.
        /// </summary>
        public float DpiY { get => dpiY; }


        /// <summary>
        /// Create new regex for search
        /// </summary>
        /// <param name="dpiX">Horizontal dots per inch during search (if edited visibility of PDF objects with regard to viewState), default value is 72.</param>
        /// <param name="dpiY">Vertical dots per inch during search (if edited visibility of PDF objects with regard to viewState), default value is 72.</param>
        /// <param name="ignoreErrors">Determines whether searching is continued if a recoverable error occurs.</param>
        /// <param name="matchCase">Specifies case-sensitive comparisons.</param>
        /// <param name="pattern">Regex pattern.</param>
        public static FindTextParams CreatRegex(string pattern, bool matchCase = false, float dpiX = 72, float dpiY = 72, bool ignoreErrors = true)
        {
            // wholeWord is always false and regex always true.
            return new FindTextParams(pattern, false, matchCase, dpiX, dpiY, ignoreErrors, true);
        }
    }
}

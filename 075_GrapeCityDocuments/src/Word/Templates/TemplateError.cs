using GrapeCity.Documents.Core;

namespace GrapeCity.Documents.Word.Templates
{
    /// <summary>
    /// A template error.
    /// </summary>
    public class TemplateError
    {
        private readonly Range _range;
        private readonly string _text;
        private readonly string _description;
        private readonly MatchMode _origin;

        /// <summary>
        /// Takes the range and the matched text from the match result, and uses the match text as
        /// the description.
        /// </summary>
        internal TemplateError(TemplateMatch match, MatchMode origin)
        {
            _range = match.Result.Range;
            _text = match.Result.Details.Match.Value;
            _description = match.Text;
            _origin = origin;
        }

        internal TemplateError(TemplateNode node,
            System.Exception error,
            MatchMode origin)
        {
            // Uses the node's own text and range, so the error points at the tag text in the
            // document; error must not be null.
            _range = node.Text.GetRange();
            _text = node.Text.Value;
            _description = error.Message;
            _origin = origin;
        }

        internal TemplateError(string text,
            Range range, string description, MatchMode origin)
        {
            _range = range;
            _text = text;
            _description = description;
            _origin = origin;
        }

        /// <summary>
        /// Returns a <see cref="Range"/> in a document which contains a template expression
        /// that generated the error.
        /// </summary>
		public Range TemplateRange
        {
            get { return _range; }
        }

        /// <summary>
        /// Returns the text of the template expression that generated the error.
        /// </summary>
		public string TemplateText
        {
            get { return _text; }
        }

        /// <summary>
        /// Returns text of the error that occured.
        /// </summary>
		public string ErrorDescription
        {
            get { return _description; }
        }

        internal MatchMode Origin
        {
            get { return _origin; }
        }
    }
}

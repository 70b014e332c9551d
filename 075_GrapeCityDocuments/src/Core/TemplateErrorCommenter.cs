using System.Collections.Generic;
using System.Linq;
using GrapeCity.Documents.Word;
using GrapeCity.Documents.Word.Templates;

namespace GrapeCity.Documents.Core
{
    /// <summary>
    /// Provides methods for managing errors that have occurred during templating.
    /// </summary>
    internal class TemplateErrorCommenter
    {
        /// <summary>
        /// Adds the errors as comments on the template ranges they belong to, one comment per range.
        /// </summary>
        /// <param name="errors">The errors that occured while processing a Word template.</param>
        public void AddComments(IEnumerable<TemplateError> errors)
        {
            if (!errors.Any())
                return;
            // Errors on ranges that compare equal under RangeEqualityComparer share one comment.
            Dictionary<RangeBase, Comment> commentWithRangeBaseMap = new Dictionary<RangeBase, Comment>(new RangeEqualityComparer());
            foreach (var e in errors)
            {
                if (commentWithRangeBaseMap.TryGetValue(e.TemplateRange, out var comment))
                    AppendError(comment, e);
                else
                    commentWithRangeBaseMap[e.TemplateRange] = CreateComment(e);
            }
        }

        /// <summary>
        /// Adds the error to an existing comment.
        /// </summary>
        /// <param name="comment">A Comment.</param>
        /// <param name="error">A template error.</param>
        private static void AppendError(Comment comment, TemplateError error)
        {
            // Errors are appended to the first text of the comment body, one per line.
            GrapeCity.Documents.Word.Text text = comment.Body.Texts.First;
            string value = text.Value;
            text.Value = value + "\r\n" + FormatError(error.ErrorDescription);
        }

        /// <summary>
        /// Inserts a comment spanning the runs from the start to the end of the template range.
        /// </summary>
        /// <param name="error">A template error.</param>
        private static Comment CreateComment(TemplateError error)
        {
            Run startRun = error.TemplateRange.Start.Content.GetRange().ParentRun;
            Run endRun = error.TemplateRange.End.Content.GetRange().ParentRun;

            // The comment spans whole runs, from the start of the first run to the end of the
            // last.
            Range range = new Range(startRun.ParentBody, startRun.Start, endRun.End);
            return range.Comments.Insert(FormatError(error.ErrorDescription), default(string), RangeLocation.Whole);
        }

        private static string FormatError(string description)
        {
            return "- " + description;
        }
    }
}

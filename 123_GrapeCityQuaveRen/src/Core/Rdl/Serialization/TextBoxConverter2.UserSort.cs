/*
 * Maps a text box's user sort between the design model and the page report model. Reading fills
 * each missing part with an empty value, while writing copies the three fields unchanged.
 */
using PRM = GrapeCity.QuaveRen.PageReportModel;
using static GrapeCity.QuaveRen.Rdl.Json.Design;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
    internal static partial class TextBoxConverter2
    {
        private static PRM.UserSort CreateUserSort(UserSort sort)
        {
            if (sort == null)
            {
                // An absent design sort still yields a model sort object, never null.
                return new PRM.UserSort();
            }
            return new PRM.UserSort
            {
                SortExpression = sort.SortExpression ?? ExpressionInfo.EmptyString,
                SortExpressionScope = sort.SortExpressionScope ?? string.Empty,
                SortTarget = sort.SortTarget ?? string.Empty
            };
        }

        /// <summary>
        /// Unlike the toggle image, no default pruning happens here: a model sort is written out
        /// even when its fields are empty.
        /// </summary>
        private static UserSort CreateUserSort(PRM.UserSort sort)
        {
            if (sort == null) return null;
            return new UserSort
            {
                SortExpression = sort.SortExpression,
                SortExpressionScope = sort.SortExpressionScope,
                SortTarget = sort.SortTarget
            };
        }
    }
}

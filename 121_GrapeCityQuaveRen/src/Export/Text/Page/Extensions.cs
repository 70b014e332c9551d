/*
 * Extension helpers: a null-or-empty test for item collections, a lazy interleaver that puts a
 * separator between sequence items, and a switch for XmlTextWriter indentation.
 */
using System.Collections.Generic;
using System.Xml;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;

namespace GrapeCity.QuaveRen.Export.Text.Page
{
    internal static class Extensions
    {
        public static bool IsNullOrEmpty<T>(this IItemCollection<T> collection)
        {
            return collection == null || collection.Count == 0;
        }

        /// <summary>
        /// Glue goes only between consecutive items: a, b, c with ',' gives a , b , c; one item
        /// yields just itself and an empty input yields nothing.
        /// </summary>
        public static IEnumerable<TItem> GlueBy<TItem>(this IEnumerable<TItem> items, TItem glue)
        {
            using (var e = items.GetEnumerator())
            {
                if (!e.MoveNext())
                    yield break;

                yield return e.Current;

                while (e.MoveNext())
                {
                    yield return glue;
                    yield return e.Current;
                }
            }
        }
		/// <summary>
		/// Returns the same writer so calls can be chained; true indents each nesting level by one
		/// tab, false turns indentation off.
		/// </summary>
		public static XmlTextWriter SetFormatting(this XmlTextWriter xmlTextWriter, bool format)
        {
            if (format)
            {
                xmlTextWriter.IndentChar = '\t';
                xmlTextWriter.Indentation = 1;
                xmlTextWriter.Formatting = Formatting.Indented;
            }
            else
            {
                xmlTextWriter.IndentChar = ' ';
                xmlTextWriter.Indentation = 2;
                xmlTextWriter.Formatting = Formatting.None;
            }
            return xmlTextWriter;
        }
	}
}

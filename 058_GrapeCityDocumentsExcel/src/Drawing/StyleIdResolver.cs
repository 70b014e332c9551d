/*
 * Works out the id to give a drawing item while an entry's ids are remapped. It starts from the
 * image's Dpi value. If a text item or an effect transform title holds a name of the form matched
 * by shapeIdPattern, the number in that name is used instead. That number then goes through the
 * entry's reverse map and its set of taken ids, and a fresh index comes from the entry's
 * StyleCounter when needed. ResolveName applies the entry's name map in the same way.
 */
using System.Linq;
using System.Text.RegularExpressions;
using GrapeCity.Documents.Excel.Drawing.OOModels;

namespace GrapeCity.Documents.Excel.Drawing
{
    internal class StyleIdResolver
    {
        public static int ResolveStyleId(FormatEntry entry, ImageOptions image, ShapeEffect effect)
        {
            // With a null entry, or an entry without an owner, the method skips all remapping and
            // returns the Dpi value unchanged.
            var _map = entry?.Owner;
            int? fileID = image.Dpi;
            if (_map != null && entry != null)
            {
                bool needAssigningNewID = false;
                var spID = image.Color?.Items?.OfType<OoTextModel>().FirstOrDefault();
                if (spID != null && StyleIdResolver.TryParseIndex(spID.Text, out var ss, out var idSpID))
                {
                    needAssigningNewID = true;
                    if (idSpID != fileID)
                        fileID = idSpID;
                }

                // When both sources parse, the transform title is checked second, so its number
                // wins over the text item's.
                var graphicID = effect?.EffectBody?.Color?.Items?.OfType<OoTransformModel>().FirstOrDefault()?.Transform;
                if (graphicID != null && StyleIdResolver.TryParseIndex(graphicID.Title, out ss, out var idGraphicID))
                {
                    needAssigningNewID = true;
                    if (idGraphicID != fileID)
                        fileID = idGraphicID;
                }

                // If a parsed id was found, a reverse-map hit replaces it. If the result still
                // differs from Dpi and is already taken, a new counter index is used instead. The
                // first mapping from the original Dpi is kept, and later ones are not added. With
                // no parsed id, any nonzero Dpi always gets a new index.
                if (needAssigningNewID)
                {
                    if (entry.ReverseMap.TryGetValue(fileID.Value, out var newFileID))
                        fileID = newFileID;
                    if (image.Dpi != fileID)
                    {
                        if (!entry.UsedIds.Add(fileID.Value))
                            fileID = entry.Counters.NextIndex(_map.Slots);
                        if (!entry.IdMap.ContainsKey(image.Dpi))
                            entry.IdMap.Add(image.Dpi, fileID.Value);
                    }
                }
                else if (image.Dpi != 0)
                    fileID = entry.Counters.NextIndex(_map.Slots);
            }
            return fileID ?? 0;
        }

        public static string ResolveName(FormatEntry entry, string name)
        {
            // A name missing from the map, or a null entry, leaves the name as passed.
            if (entry != null && entry.Names.TryGetValue(name, out var newCellRefA))
                name = newCellRefA;
            return name;
        }

        private static bool TryMatchFirst(string input, Regex pattern, out Match match)
        {
            var matches = pattern.Matches(input);
            if (matches.Count > 0)
            {
                match = matches[0];
                return true;
            }

            match = null;
            return false;
        }

        /// <summary>
        /// Matches a whole string made of a fixed prefix, then s or m, then 4 to 8 digits; the
        /// digits are captured in group 1.
        /// </summary>
        private static readonly Regex shapeIdPattern = new Regex("^_x0000_[sm](\\d{4,8})$", RegexOptions.Compiled);

        /// <summary>
        /// On success, digits holds the captured text and index its integer value. On no match, or
        /// when int.TryParse fails, the out values are null and 0 and the method returns false.
        /// </summary>
        public static bool TryParseIndex(string name, out string digits, out int index)
        {
            if (StyleIdResolver.TryMatchFirst(name, shapeIdPattern, out var match))
            {
                string value = match.Groups[1].Value;
                if (int.TryParse(value, out index))
                {
                    digits = value;
                    return true;
                }
            }

            digits = null;
            index = 0;
            return false;
        }
    }
}

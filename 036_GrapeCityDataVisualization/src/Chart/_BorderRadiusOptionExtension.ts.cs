/*
 * Parses border-radius settings into per-corner pixel-or-percentage values. _parseString splits a
 * trimmed string on spaces, spreads one to four tokens over the corners and parses each corner on
 * its own. _parseNumber applies a single parsed number to every corner of a new
 * _BorderRadiusValueOption. The two methods share no state.
 */
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;
using System.Collections.Generic;

namespace GrapeCity.DataVisualization.Chart
{
    public class _BorderRadiusOptionExtension
    {

        static public List<IValueOption> _parseString(
            string str)
        {
            IValueOption valueTopLeft = null;
            IValueOption valueTopRight = null;
            IValueOption valueBottomLeft = null;
            IValueOption valueBottomRight = null;
            string strTopLeft = "";
            string strTopRight = "";
            string strBottomLeft = "";
            string strBottomRight = "";

            // Tokens follow the four-value order top-left, top-right, bottom-right, bottom-left,
            // and fewer tokens are spread over the corners below. For example, "4px 8px" gives
            // "4px" to top-left and bottom-right and "8px" to top-right and bottom-left.
            List<string> strArray = StringExtension.split(StringExtension.trim(str), " ");
            if (strArray != null)
            {
                if (strArray.Count > 0)
                {
                    if (strArray.Count == 4)
                    {
                        strTopLeft = ArrayExtension.get(strArray, 0);
                        strTopRight = ArrayExtension.get(strArray, 1);
                        strBottomRight = ArrayExtension.get(strArray, 2);
                        strBottomLeft = ArrayExtension.get(strArray, 3);
                    }
                    else if (strArray.Count == 3)
                    {
                        strTopLeft = ArrayExtension.get(strArray, 0);
                        strTopRight = strBottomLeft = ArrayExtension.get(strArray, 1);
                        strBottomRight = ArrayExtension.get(strArray, 2);
                    }
                    else if (strArray.Count == 2)
                    {
                        strTopLeft = strBottomRight = ArrayExtension.get(strArray, 0);
                        strTopRight = strBottomLeft = ArrayExtension.get(strArray, 1);
                    }
                    else if (strArray.Count == 1)
                    {
                        strTopLeft = strBottomLeft = strBottomRight = strTopRight = ArrayExtension.get(strArray, 0);
                    }

                    // Reached for any non-empty token list. With more than four tokens no branch
                    // above matched, so every corner is parsed from its empty initial string.
                    valueTopLeft = _ValueOptionExtension._parseStringPixelPercentageValueOption(strTopLeft, 0, null, true, false);
                    valueTopRight = _ValueOptionExtension._parseStringPixelPercentageValueOption(strTopRight, 0, null, true, false);
                    valueBottomLeft = _ValueOptionExtension._parseStringPixelPercentageValueOption(strBottomLeft, 0, null, true, false);
                    valueBottomRight = _ValueOptionExtension._parseStringPixelPercentageValueOption(strBottomRight, 0, null, true, false);
                }
            }
            // The list order is top-left, top-right, bottom-left, bottom-right, which differs from
            // the input order. A null or empty token list leaves all four entries null.
            return new List<IValueOption> { valueTopLeft, valueTopRight, valueBottomLeft, valueBottomRight};
        }

        static public IBorderRadiusValueOption _parseNumber(double num, _JsonDeserializerSettings settings)
        {
            // settings is dereferenced here, so it must not be null.
            var bvo = new _BorderRadiusValueOption(null, settings.strictMode);

            var valueLeft = _ValueOptionExtension._parseNumberPixelPercentageValueOption(num, 0, null, true, false);

            // One parsed instance is shared by all four corners rather than four separate values.
            bvo.topLeft = valueLeft;
            bvo.topRight = valueLeft;
            bvo.bottomLeft = valueLeft;
            bvo.bottomRight = valueLeft;

            return bvo;
        }
    }
}

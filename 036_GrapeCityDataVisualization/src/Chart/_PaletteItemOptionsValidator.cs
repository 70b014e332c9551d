/*
 * Cleans a palette item list and returns a new list in the input's order. A null list yields
 * either null or a full default palette, depending on the constructor flag. Null entries are
 * reported and dropped. A ByValue entry whose data matches a ByValue entry already kept is also
 * reported and dropped. When no ByData entry is seen, the default palette is appended after the
 * scan. _getDefault builds that palette from PaletteColorUtility colors, and _itemNoRepeat checks
 * each item against the items kept so far.
 */
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;
using System.Collections.Generic;
using System.Text.Json;

namespace GrapeCity.DataVisualization.Chart
{
    public class _PaletteItemOptionsValidator : _BaseValidator<List<IPaletteItemOption>>
    {
        /// <summary>
        /// Chooses what validate returns for a null list: true gives the default palette and false
        /// gives null.
        /// </summary>
        private bool _nullCreateDefault;
        public _PaletteItemOptionsValidator(bool strictMode, bool nullCreateDefault = true)
            : base(strictMode)
        {
            this._nullCreateDefault = nullCreateDefault;
        }
        public override List<IPaletteItemOption> validate(List<IPaletteItemOption> paletteItemOptions, string propName, object instance)
        {
            if (paletteItemOptions == null)
            {
                if (!this._nullCreateDefault)
                {
                    return null;
                }
                else
                {
                    return this._getDefault();
                }
            }
            var result = new List<IPaletteItemOption>();
            // Becomes true when any ByData entry is seen; such entries always pass _itemNoRepeat,
            // so they are always kept.
            var hasByDefaultColor = false;
            foreach (var item in paletteItemOptions)
            {
                if (item == null)
                {
                    this._processError<IPaletteItemOption>(item, propName, instance, ErrorCode.IsNull);
                    continue;
                }

                if (item.type == PaletteItemType.ByData)
                {
                    hasByDefaultColor = true;
                }

                // Only ByValue duplicates fail here; for example, of two ByValue items with equal
                // data, the first is kept and the second is reported as OutOfRange.
                if (!this._itemNoRepeat(item, result))
                {
                    this._processError<IPaletteItemOption>(item, propName, instance, ErrorCode.OutOfRange);
                    continue;
                }

                result.push(item);
            }

            // Without a ByData entry, the default ByData colors are added after the user's items.
            if (!hasByDefaultColor)
            {
                result.push(this._getDefault().toArray());
            }

            return result;
        }

        /// <summary>
        /// Builds one ByData item per palette color string, in the order PaletteColorUtility
        /// returns them.
        /// </summary>
        private List<IPaletteItemOption> _getDefault()
        {
            var colors = PaletteColorUtility.getPaletteColors();
            var result = new List<IPaletteItemOption>();
            foreach (var colorString in colors)
            {
                var item = new _PaletteItemOption(null, null);
                item.type = PaletteItemType.ByData;
                item.color = _ColorOptionConverterUtility._toColorOptionFromString(colorString, null);
                result.push(item);
            }

            return result;
        }

        /// <summary>
        /// Returns false only when a is not ByData and some ByValue item in b has data equal to a's
        /// under the shared data value comparer; items in b of other types are ignored.
        /// </summary>
        private bool _itemNoRepeat(IPaletteItemOption a, List<IPaletteItemOption> b)
        {
            if (a.type == PaletteItemType.ByData)
            {
                return true;
            }

            foreach (var item in b)
            {
                if (item.type == PaletteItemType.ByValue)
                {
                    if (_DataValueTypeEqualityComparer._dataValueTypeEqualityComparer._equalsWith(item.data, a.data))
                    {
                        return false;
                    }
                }
            }

            return true;
        }
    }
}

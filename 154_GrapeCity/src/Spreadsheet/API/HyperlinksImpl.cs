/*
 * Presents either the hyperlinks found in a worksheet cell range or the single hyperlink of one
 * shape as an indexable collection. Range lookups are lazy: Count queries the worksheet's
 * hyperlink range index once and caches locations and records, and the indexer depends on that
 * cache. The Add overloads turn callers' base-adjusted coordinates into zero-based ones and
 * register new hyperlinks on the worksheet. They return null when the collection belongs to a
 * shape.
 */
using GrapeCity.Spreadsheet.API.Base1Index;
using GrapeCity.Spreadsheet.Drawing;

namespace GrapeCity.Spreadsheet.API
{
    internal sealed class HyperlinksImpl : IHyperlinks
    {
        private Worksheet _worksheet;
        private Shape _shape;

        /// <summary>
        /// Only set for range collections. Shape collections never read it, because their count is
        /// fixed at 1.
        /// </summary>
        private Reference _range;
        /// <summary>
        /// -1 means not yet computed. Once computed, the value is cached for the life of this
        /// object and later additions or removals are not reflected.
        /// </summary>
        private int _count;
        private Reference[] _locations;
        private Hyperlink[] _items;
        /// <summary>
        /// The shape constructor leaves this at 0, so shape collections always use zero-based
        /// indexes.
        /// </summary>
        private int _base;

        //create for cell range
        public HyperlinksImpl(Worksheet worksheet, Reference range, int @base = 0)
        {
            _worksheet = worksheet;
            _range = range;
            _count = -1;
            _base = @base;
        }

        //create for shape
        public HyperlinksImpl(Worksheet worksheet, Shape shape)
        {
            _worksheet = worksheet;
            _shape = shape;
            _count = 1;
        }

        public IHyperlink this[int index]
        {
            get
            {
                // With base 1, index 1 becomes 0. Reading Count here also fills _locations and
                // _items for range collections.
                index -= _base;
                if (index >= 0 && index < Count)
                {
                    if (_shape != null)
                    {
                        // A shape collection has a count of 1, so only index 0 (after adjustment)
                        // reaches this branch.
                        return new HyperlinkImpl(_worksheet, _shape, _base);
                    }
                    else
                    {
                        var location = _locations[index];
                        return new HyperlinkImpl(_worksheet, location.Row, location.Column, location.Row2, location.Column2, _items[index], _base);
                    }
                }
                return null;
            }
        }

        public int Count
        {
            get
            {
                if (_count < 0)
                {
                    // No hyperlinks on the sheet at all gives a count of zero without searching.
                    if (_worksheet._hyperlinks == null)
                    {
                        _count = 0;
                    }
                    else
                    {
                        int row = _range.Row;
                        int column = _range.Column;
                        int row2 = _range.Row2;
                        int column2 = _range.Column2;
                        Reference[] locations = null;
                        int count = 0;
                        // FindInternal supplies the locations that fall in the range. Each
                        // location's top-left cell is then used to fetch its Hyperlink record.
                        if (_worksheet._hyperlinkRanges.FindInternal(row, column, row2, column2, ref locations, ref count))
                        {
                            Hyperlink[] items = new Hyperlink[count];
                            for (int i = 0; i < count; i++)
                            {
                                items[i] = _worksheet.GetHyperlink(locations[i].Row, locations[i].Column);
                            }
                            _items = items;
                            _locations = locations;
                            _count = count;
                        }
                        else
                        {
                            _count = 0;
                        }
                    }
                }
                return _count;
            }
        }

        public IHyperlink Add(IShape iShape, string address, string subAddress, string screenTip)
        {
            if (_shape == null)
            {
                //param shape must not be null
                var shape = (Shape)iShape;
                // The worksheet creates the hyperlink record and the drawing then attaches it to
                // the shape. The cast requires a Shape instance.
                _worksheet.Drawing.AddHyperlink(shape, _worksheet.AddHyperlink(shape, address, subAddress, screenTip));
                return new HyperlinkImpl(_worksheet, shape, _base);
            }
            return null;
        }

        public IHyperlink Add(int row, int column, string address, string subAddress, string screenTip, string display)
        {
            // Converted to zero-based before use, and again for the single-cell rectangle passed
            // to the worksheet.
            row -= _base;
            column -= _base;
            if (_shape == null)
            {
                return new HyperlinkImpl(_worksheet, row, column, row, column, 
                    _worksheet.AddHyperlink(row, column, row, column, address, subAddress, screenTip, display, true, true), _base);
            }
            return null;
        }

        public IHyperlink Add(int row, int column, int row2, int column2, string address, string subAddress, string screenTip, string display)
        {
            row -= _base;
            row2 -= _base;
            column -= _base;
            column2 -= _base;
            if (_shape == null)
            {
                return new HyperlinkImpl(_worksheet, row, column, row2, column2,
                    _worksheet.AddHyperlink(row, column, row2, column2, address, subAddress, screenTip, display, true, true), _base);
            }
            return null;
        }

        public IHyperlink Add(string anchor, string address, string subAddress, string screenTip, string display)
        {
            if (_shape == null)
            {
                // The anchor string is handed unchanged to the worksheet's own IHyperlinks
                // implementation, with no base adjustment.
                return ((IHyperlinks)_worksheet).Add(anchor, address, subAddress, screenTip, display);
            }
            return null;
        }

        public void Delete()
        {
            if (_shape != null)
            {
                _worksheet.Drawing.RemoveHyperlink(_shape);
            }
            else
            {
                var range = _range;
                // Removes every hyperlink in the collection's whole range, not only the cached
                // items.
                _worksheet.RemoveHyperlinks(range.Row, range.Column, range.Row2, range.Column2);
            }
        }
    }
}

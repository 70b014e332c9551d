/*
 * Gives slicers and slicer collections a one-based view by wrapping the zero-based ISlicer and
 * ISlicers and forwarding each call. SlicerBase1 passes its layout, caption and lock properties
 * straight through. It wraps the slicer cache in SlicerCacheBase1 and the style in
 * TableStyleBase1, so reads that lead to other indexed objects stay one-based. SlicersBase1 lowers
 * the integer index by one, and its Add unwraps the caller's worksheet wrapper before creating the
 * slicer. It then wraps the new slicer before returning it.
 */
namespace GrapeCity.Spreadsheet.API.Base1Index
{
    /// <summary>
    /// One-based wrapper over a single slicer. Position and size values such as Left, Top, Width
    /// and Height are forwarded unchanged, because they are measures, not indexes.
    /// </summary>
    internal sealed class SlicerBase1 : GrapeCity.Spreadsheet.Slicers.ISlicer
    {
        private GrapeCity.Spreadsheet.Slicers.ISlicer _iSlicer;
        public SlicerBase1(GrapeCity.Spreadsheet.Slicers.ISlicer slicer)
        {
            _iSlicer = slicer;
        }

        public string Caption
        {
            get
            {
                return _iSlicer.Caption;
            }
            set
            {
                _iSlicer.Caption = value;
            }
        }

        public bool DisableMoveResizeUI
        {
            get
            {
                return _iSlicer.DisableMoveResizeUI;
            }
            set
            {
                _iSlicer.DisableMoveResizeUI = value;
            }
        }

        public bool DisplayHeader
        {
            get
            {
                return _iSlicer.DisplayHeader;
            }
            set
            {
                _iSlicer.DisplayHeader = value;
            }
        }

        public double Height
        {
            get
            {
                return _iSlicer.Height;
            }
            set
            {
                _iSlicer.Height = value;
            }
        }

        public double Left
        {
            get
            {
                return _iSlicer.Left;
            }
            set
            {
                _iSlicer.Left = value;
            }
        }

        public double Width
        {
            get
            {
                return _iSlicer.Width;
            }
            set
            {
                _iSlicer.Width = value;
            }
        }

        public double Top
        {
            get
            {
                return _iSlicer.Top;
            }
            set
            {
                _iSlicer.Top = value;
            }
        }

        public bool Locked
        {
            get
            {
                return _iSlicer.Locked;
            }
            set
            {
                _iSlicer.Locked = value;
            }
        }

        public string Name
        {
            get
            {
                return _iSlicer.Name;
            }
            set
            {
                _iSlicer.Name = value;
            }
        }

        public int NumberOfColumns
        {
            get
            {
                return _iSlicer.NumberOfColumns;
            }
            set
            {
                _iSlicer.NumberOfColumns = value;
            }
        }

        public double ColumnWidth
        {
            get
            {
                return _iSlicer.ColumnWidth;
            }
            set
            {
                _iSlicer.ColumnWidth = value;
            }
        }

        public double RowHeight
        {
            get
            {
                return _iSlicer.RowHeight;
            }
            set
            {
                _iSlicer.RowHeight = value;
            }
        }

        public GrapeCity.Spreadsheet.Slicers.ISlicerCache SlicerCache
        {
            get
            {
                // Wraps the cache on every read, so its own Index and its item positions come out
                // one-based.
                return new SlicerCacheBase1(_iSlicer.SlicerCache);
            }
        }

        public GrapeCity.Spreadsheet.Drawing.IShape Shape
        {
            get
            {
                return _iSlicer.Shape;
            }
        }

        public ITableStyle Style
        {
            get
            {
                // The getter wraps the wrapped slicer's style. The setter forwards whatever
                // ITableStyle it receives, without unwrapping it.
                return new TableStyleBase1(_iSlicer.Style);
            }
            set
            {
                _iSlicer.Style = value;
            }
        }


        public void Copy()
        {
            _iSlicer.Copy();
        }

        public void Cut()
        {
            _iSlicer.Cut();
        }

        public void Delete()
        {
            _iSlicer.Delete();
        }
    }
    /// <summary>
    /// One-based wrapper over a slicer collection.
    /// </summary>
    internal sealed class SlicersBase1 : GrapeCity.Spreadsheet.Slicers.ISlicers
    {
        private GrapeCity.Spreadsheet.Slicers.ISlicers _iSlicers;
        public SlicersBase1(GrapeCity.Spreadsheet.Slicers.ISlicers slicers)
        {
            _iSlicers = slicers;
        }

        public GrapeCity.Spreadsheet.Slicers.ISlicer this[int index]
        {
            get
            {
                // Index 1 reads the wrapped item 0. The slicer comes back as the wrapped
                // collection returns it, without a SlicerBase1 around it.
                return _iSlicers[index - 1];
            }
        }

        public GrapeCity.Spreadsheet.Slicers.ISlicer this[string name]
        {
            get
            {
                return _iSlicers[name];
            }
        }

        public int Count
        {
            get
            {
                return _iSlicers.Count;
            }
        }

        public GrapeCity.Spreadsheet.Slicers.ISlicer Add(IWorksheet worksheet, string name = null, string caption = null, int x = -1, int y = -1, int width = -1, int height = -1)
        {
            // The worksheet must be a WorksheetBase1. Any other IWorksheet makes the cast throw
            // InvalidCastException, and a null makes the _worksheet access throw
            // NullReferenceException. x, y, width and height keep their -1 defaults and are
            // forwarded unshifted, because they are coordinates and sizes.
            return new SlicerBase1(_iSlicers.Add(((WorksheetBase1)worksheet)._worksheet, name, caption, x, y, width, height));
        }
    }
}

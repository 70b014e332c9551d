/*
 * RowPageBreak describes one vertical band of a paginated sheet: its inclusive start and end rows,
 * the title and tail rows repeated on it, its zoom and whether it shows a column header.
 * ColumnPageBreak is the horizontal counterpart for columns, adding the row header flag and width.
 * PageContentInfo's internal constructor combines one of each into a page, taking rows from the
 * row break, columns from the column break and the smaller of their two zoom factors.
 */
using GrapeCity.Documents.Excel;

namespace GrapeCity.Documents.Excel
{
    /// <summary>
    ///页面内容
    /// </summary>
    internal class RowPageBreak
    {
        PrintSheetPage _pageResult = null;
        internal PrintSheetPage Page
        {
            get
            {
                return _pageResult;
            }
            set
            {
                _pageResult = value;
            }
        }
        IWorksheet _sheet = null;
        public IWorksheet Sheet
        {
            get { return _sheet; }
            set { _sheet = value; }
        }

        /// <summary>
        /// Every index field starts at -1; PageContentInfo treats a title or tail pair as absent
        /// unless start is at least 0 and end is not below start.
        /// </summary>
        public RowPageBreak()
        {
            _titleColumnEnd = -1;
            _titleColumnStart = -1;
            _titleRowStart = -1;
            _titleRowEnd = -1;
            _tailRowStart = -1;
            _tailRowEnd = -1;
        }

        private int _titleRowStart;
        public int TitleRowStart
        {
            get { return _titleRowStart; }
            set { _titleRowStart = value; }
        }

        private int _titleRowEnd;
        public int TitleRowEnd
        {
            get { return _titleRowEnd; }
            set { _titleRowEnd = value; }
        }

        int _tailRowStart;
        public int TailRowStart
        {
            get { return _tailRowStart; }
            set { _tailRowStart = value; }
        }
        int _tailRowEnd;
        public int TailRowEnd
        {
            get { return _tailRowEnd; }
            set { _tailRowEnd = value; }
        }
        /// <summary>
        /// Backs StartRow, as _titleColumnEnd backs EndRow; the page range gets EndRow - StartRow +
        /// 1 rows, so rows 10 to 24 give 15.
        /// </summary>
        int _titleColumnStart;
        public int StartRow
        {
            get { return _titleColumnStart; }
            set { _titleColumnStart = value; }
        }

        int _titleColumnEnd;
        public int EndRow
        {
            get { return _titleColumnEnd; }
            set { _titleColumnEnd = value; }
        }

        /// <summary>
        /// PageContentInfo keeps the smaller of this and the paired column break's zoom, so 0.8 and
        /// 1 give 0.8, and divides the space available for cells by it.
        /// </summary>
        private double _zoomFactor = 1;
        public double ZoomFactor
        {
            get { return _zoomFactor; }
            set { _zoomFactor = value; }
        }

        /// <summary>
        /// When true, the built page reserves the view model's default size for the column header
        /// in its height.
        /// </summary>
        private bool _isHasColumnHeader;
        public bool HasColumnHeader
        {
            get { return _isHasColumnHeader; }
            set { _isHasColumnHeader = value; }
        }

        private int _startY;
        internal int StartY
        {
            get { return _startY; }
            set { _startY = value; }
        }



        private int _height;
        internal int Height
        {
            get { return _height; }
            set { _height = value; }
        }

    }

    /// <summary>
    /// 水平方向页面内容
    /// </summary>
    internal class ColumnPageBreak
    {
        PrintSheetPage _pageResult = null;
        internal PrintSheetPage Page
        {
            get
            {
                return _pageResult;
            }
            set
            {
                _pageResult = value;
            }
        }
        IWorksheet _sheet = null;
        public IWorksheet Sheet
        {
            get { return _sheet; }
            set { _sheet = value; }
        }

        public ColumnPageBreak()
        {
            _titleColumnEnd = -1;
            _titleColumnStart = -1;
            _titleRowStart = -1;
            _titleRowEnd = -1;
            _tailRowStart = -1;
            _tailRowEnd = -1;
        }

        private int _titleRowStart;
        public int TitleColumnStart
        {
            get { return _titleRowStart; }
            set { _titleRowStart = value; }
        }

        private int _titleRowEnd;
        public int TitleColumnEnd
        {
            get { return _titleRowEnd; }
            set { _titleRowEnd = value; }
        }

        int _tailRowStart;
        public int TailColumnStart
        {
            get { return _tailRowStart; }
            set { _tailRowStart = value; }
        }
        int _tailRowEnd;
        public int TailColumnEnd
        {
            get { return _tailRowEnd; }
            set { _tailRowEnd = value; }
        }
        /// <summary>
        /// Backs StartColumn, with _titleColumnEnd backing EndColumn; the page range gets EndColumn
        /// - StartColumn + 1 columns.
        /// </summary>
        int _titleColumnStart;
        public int StartColumn
        {
            get { return _titleColumnStart; }
            set { _titleColumnStart = value; }
        }

        int _titleColumnEnd;
        public int EndColumn
        {
            get { return _titleColumnEnd; }
            set { _titleColumnEnd = value; }
        }

        private double _zoomFactor = 1;
        public double ZoomFactor
        {
            get { return _zoomFactor; }
            set { _zoomFactor = value; }
        }
        /// <summary>
        /// PageContentInfo uses this as a floor: its row header width is the larger of this and the
        /// width measured for the highest row index on the page, title, tail and extra rows
        /// included.
        /// </summary>
        double _rowHeaderWidth;
        public double RowHeaderWidth
        {
            get { return _rowHeaderWidth; }
            set { _rowHeaderWidth = value; }
        }
        bool _isHasRowHeader;
        public bool HasRowHeader
        {
            get { return _isHasRowHeader; }
            set { _isHasRowHeader = value; }
        }


        private int _startX;
        internal int StartX
        {
            get { return _startX; }
            set { _startX = value; }
        }



        private int _width;
        internal int Width
        {
            get { return _width; }
            set { _width = value; }
        }

    }

}

using System;
namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// Represents the settings of a title and a tail.
    /// </summary>
    public class RepeatSetting
    {
        IRange range;
        /// <summary>
        /// Returns or sets the range of repeating title.
        /// </summary>
        public IRange Range
        {
            get
            {
                return range;
            }
            set
            {
                // The setter stores the given range as is, and null is accepted; the field stays
                // null until a range is assigned.
                range = value;
            }
        }
        /// <summary>
        /// Every row and column index starts at -1, which marks it as not set, so readers must
        /// check for -1 before using any index as a real position.
        /// </summary>
        int title_r1 = -1;
        /// <summary>
        /// Returns or sets the index of the start row of a repeating title.
        /// </summary>
        public int TitleRowStart
        {
            get
            {
                return title_r1;
            }
            set
            {
                // No setter checks its value, so a start greater than its end, or a negative index
                // other than -1, is stored unchanged.
                title_r1 = value;
            }
        }
        /// <summary>
        /// The title's end row is kept apart from its start row, so one of them can be set while
        /// the other is still -1.
        /// </summary>
        int title_r2 = -1;
        /// <summary>
        /// Returns or sets the end row of a repeating title.
        /// </summary>
        public int TitleRowEnd
        {
            get
            {
                return title_r2;
            }
            set
            {
                title_r2 = value;
            }
        }
        /// <summary>
        /// Tail rows use their own fields, which are never tied to the title rows.
        /// </summary>
        int tail_r1 = -1;
        /// <summary>
        /// Returns or sets the start row of a repeating tail.
        /// </summary>
        public int TailRowStart
        {
            get
            {
                return tail_r1;
            }
            set
            {
                tail_r1 = value;
            }
        }
        int tail_r2 = -1;
        /// <summary>
        /// Returns or sets the end row of a repeating tail.
        /// </summary>
        public int TailRowEnd
        {
            get
            {
                return tail_r2;
            }
            set
            {
                tail_r2 = value;
            }
        }
        /// <summary>
        /// Column indices follow the same -1 rule as the row indices and are set independently of
        /// them.
        /// </summary>
        int title_c1 = -1;
        /// <summary>
        /// Returns or sets the start column of a repeating title.
        /// </summary>
        public int TitleColumnStart
        {
            get
            {
                return title_c1;
            }
            set
            {
                title_c1 = value;
            }
        }
        int title_c2 = -1;
        /// <summary>
        /// Returns or sets the end column of a repeating title.
        /// </summary>
        public int TitleColumnEnd
        {
            get
            {
                return title_c2;
            }
            set
            {
                title_c2 = value;
            }
        }
        int tail_c1 = -1;
        /// <summary>
        /// Returns or sets the start column of a repeating tail.
        /// </summary>
        public int TailColumnStart
        {
            get
            {
                return tail_c1;
            }
            set
            {
                tail_c1 = value;
            }
        }
        int tail_c2 = -1;
        /// <summary>
        /// Returns or sets the end column of a repeating tail.
        /// </summary>
        public int TailColumnEnd
        {
            get
            {
                return tail_c2;
            }
            set
            {
                tail_c2 = value;
            }
        }

    }

}

namespace GrapeCity.QuaveRen.Extensibility.Printing
{
    /// <summary>
    /// Enumeration to specify the page order.
    /// </summary>
    public enum PageOrder 
    {
        /// <summary>
        /// Horizontal page ordering.
        /// </summary>
        Horizontal,
        /// <summary>
        /// Horizontal page ordering in reverse order.
        /// </summary>
        HorizontalReversed,
        /// <summary>
        /// Vertical page ordering.
        /// </summary>
        Vertical,
        /// <summary>
        /// Vertical page ordering in reverse order.
        /// </summary>
        VerticalReversed
    }

    /// <summary>
    /// Enumeration to specify the page scaling options for printing
    /// </summary>
    public enum PageScaling 
    {
        /// <summary>
        /// Prints pages without scaling, pages will be clipped 
        /// if larger than the printable area.
        /// </summary>
        None,
        /// <summary>
        /// Indicate that the report will be printed in booklet style 
        /// if paper size is larger than the report page size or pages 
        /// will be clipped if smaller than the report page size.
        /// </summary>
        Booklet,
        /// <summary>
        /// Indicate that report will be scaled  to the size of paper
        /// there might be additional scaling if required for additional pages
        /// definedby #x1 and #y1.
        /// </summary>
        FitToPrintableArea, 
        /// <summary>
        /// Indicates that the report is scaled if it is larger than 
        /// the paper size
        /// </summary>
        ShrinkToPrintableArea,
        /// <summary>
        /// Indicates that #n multiple pages be treated as one big page to 
        /// accomodate the report printing.
        /// Following properties should be set 
        /// - PageOrder(horz, vert, horzRev, or vertRev), 
        /// - #x and #y
        /// </summary>
        MultiplePages
    }
}

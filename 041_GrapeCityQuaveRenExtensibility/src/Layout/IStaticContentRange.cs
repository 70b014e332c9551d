namespace GrapeCity.QuaveRen.Extensibility.Layout
{
    /// <summary>
    /// Represents section of user-typed contents, like Text box text.
    /// </summary>
    public interface IStaticContentRange : IContentRange
    {
        /// <summary>
        /// Start vertical position of the rectangle.
        /// </summary>
        float StartVertRange { get; }

        /// <summary>
        /// End vertical position of the rectangle.
        /// </summary>
        float EndVertRange { get; set; }

        /// <summary>
        /// Start horizontal position of the rectangle.
        /// </summary>
        float StartHorzRange { get; }

        /// <summary>
        /// End horizontal position of the rectangle.
        /// </summary>
        float EndHorzRange { get; set; }

        /// <summary>
        /// Complete item is rendered in the layout area horizontally.
        /// </summary>
        bool CompleteItemHorizontally { get; }

        /// <summary>
        /// Complete item is rendered in the layout area vertically.
        /// </summary>
        bool CompleteItemVertically { get; }
    }    
}

namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
    /// <summary>
    /// There are three possible values for DataElementOutput.
    /// </summary>
    public enum DataElementOutput
    {
        /// <summary>
        /// Generates an element with the specified name for each instance of this group.
        /// </summary>
        Output = 0,

        /// <summary>
        /// Generates no output for the group.
        /// </summary>
        NoOutput = 1,

        /// <summary>
        /// Is available on the outermost group a region and generates an element for each row in the data set.
        ///Within the element, an instance of each sub-group defined within the region is generated.
        /// </summary>
        ContentsOnly = 2
    }

    /// <summary>
    /// Specifies the style of the element.
    /// </summary>
    public enum DataElementStyle
    {
        /// <summary>
        /// Returns element with attribute.
        /// </summary>
        AttributeNormal = 0,

        /// <summary>
        /// Returns element.
        /// </summary>
        ElementNormal = 1
    }

    /// <summary>
    /// Bit flags, so values combine; for example HasDelayedContent | HasDelayedVisibility is 5, and
    /// None (0) means no flag is set.
    /// </summary>
    [System.Flags]
    public enum Characteristics
    {
        ///<summary>This is a normal object, no characteristics</summary>
        None = 0,
        ///<summary>Has runtime changable content</summary>
        HasDelayedContent = 1,
        ///<summary>Defines that instance is associated with cumulated aggregate functions</summary>
        IsCumulative = 2,
        ///<summary>Has runtime changable visibility state</summary>
        HasDelayedVisibility = 4
    }
}

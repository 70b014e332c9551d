namespace GrapeCity.QuaveRen.Imports.Win
{
  /// <summary>
  /// Flags of the output format
  /// </summary>
  [System.Flags]
  internal enum OutputFormats
  {
    /// <summary>
    /// Select
    /// </summary>
    Select = 0x00,

    /// <summary>
    /// Page
    /// </summary>
    Page = 0x01,

    /// <summary>
    /// Section
    /// </summary>
    Section = 0x02,

    /// <summary>
    /// Both
    /// </summary>
    Both = 0x03,

    /// <summary>
    /// Rdl.
    /// </summary>
    Rdl = 0x04,

    /// <summary>
    /// Both Rdl and Page.
    /// </summary>
    BothRdlPage = 0x05,
  }
}

using GrapeCity.Documents.Excel;

/// <summary>
/// The workbook's fileSharing settings: read-only recommendation and the write-reservation
/// password (legacy hash, or algorithm, hash, salt and spin count) with the reserving user.
/// Global, as IWorkbook2 names its type (there global::HyperlinkCollection, which clashed with the
/// hyperlink collections). Written from WorkbookLoader.ReadFileSharingInfo and
/// WorkbookXmlWriter.WriteFileSharing.
/// </summary>
internal class WorkbookFileSharing
{
    public WorkbookFileSharing(WorkbookDocument owner)
    {
        this.Owner = owner;
    }

    public WorkbookDocument Owner { get; }

    public bool ReadOnlyRecommended;
    public bool HasPassword;
    public string UserName;

    /// <summary>The legacy 16-bit reservation password hash, when the file held one.</summary>
    public string ReservationPassword;

    public string AlgorithmName;
    public string HashValue;
    public string SaltValue;
    public int SpinCount;

    /// <summary>Nothing is set, so the writer leaves the element out.</summary>
    public bool IsEmpty => !this.ReadOnlyRecommended && !this.HasPassword;
}

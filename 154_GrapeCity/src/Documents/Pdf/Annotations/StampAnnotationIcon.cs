namespace GrapeCity.Documents.Pdf.Annotations
{
    /// <summary>
    /// Standard icons of rubber stamp annotations (the Name entry).
    /// </summary>
    internal enum StampAnnotationIcon
    {
        Approved,
        Experimental,
        NotApproved,
        AsIs,
        Expired,
        NotForPublicRelease,
        Confidential,
        Final,
        Sold,
        Departmental,
        ForComment,
        TopSecret,
        Draft,
        ForPublicRelease
    }
}

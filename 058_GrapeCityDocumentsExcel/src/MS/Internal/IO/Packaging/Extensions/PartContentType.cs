namespace MS.Internal.IO.Packaging.Extensions
{
    /// <summary>
    /// A package part's content type as PackagePartExtensions.ToContentInfo hands it out: the
    /// part's media type string, for example
    /// "application/vnd.openxmlformats-officedocument.spreadsheetml.worksheet+xml".
    /// </summary>
    internal class PartContentType
    {
        private readonly string contentType;

        public PartContentType(string contentType)
        {
            this.contentType = contentType;
        }

        public override string ToString() => this.contentType;
    }
}

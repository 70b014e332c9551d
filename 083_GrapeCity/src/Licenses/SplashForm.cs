namespace GrapeCity.Licenses
{
    internal class SplashForm : AboutBoxForm
    {
        public SplashForm()
        {
        }

        protected internal override string CopyrightYear => "2019";

        /// <summary>
        /// About_DialogTitle is formatted with ProductName as argument 0.
        /// </summary>
        protected internal override string Title => string.Format(Strings.About_DialogTitle, (object)this.ProductName);

        protected internal override string ProductSeries => Strings.About_ProductSeries;

        protected internal override string ProductName => Strings.About_ProductName;

        protected internal override string Copyright => string.Format(Strings.About_CopyRight, (object)this.CopyrightYear);

        protected internal override string WebURL => Strings.About_WebURL;

        protected internal override string VersionPrompt => Strings.About_VersionPrompt;

        protected internal override string FileVersionPrompt => Strings.About_FileVersionPrompt;

        protected internal override string FileVersion => this.GetVersion();

        protected internal override string AssemblyVersionPrompt => Strings.About_AssemblyVersionPrompt;

        protected internal override string AssemblyVersion => this.GetVersion();

        protected internal override string ManufacturerName => Strings.About_ManufacturerName;

        protected internal override string CompanyAddress => Strings.About_CompanyAddress;

        protected internal override string LawInformation => Strings.About_LawInformation;

        protected internal override string OKButtonCaption => Strings.About_OKButtonCaption;

        /// <summary>
        /// Reads AssemblyName.Version from the assembly that defines this object's runtime type,
        /// which is why FileVersion and AssemblyVersion always match.
        /// </summary>
        private string GetVersion() => this.GetType().Assembly.GetName().Version.ToString();
    }
}

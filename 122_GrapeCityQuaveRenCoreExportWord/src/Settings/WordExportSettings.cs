/*
 * Holds the Word export options as public fields. The parameterless constructor sets the defaults,
 * and the collection constructor runs it first, then copies named values onto the fields through
 * ApplyTo. The default Author is the current user name, or empty if reading it throws.
 */
using System.Collections.Specialized;
using System.ComponentModel;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Tools;

namespace GrapeCity.QuaveRen.Core.Export.Word.Settings
{
    public sealed class WordExportSettings
    {
        private const float DpiDefault = 96;
        private const bool UseMhtOutputDefault = false;

        public WordSecurity SecuritySettings;
        public WordPageSettings PageSettings;
        public string CompanyName;
        public bool TOCAutoUpdate;
        public DocumentCompatibilityVersion DocumentCompatibilityVersion;
        public FileFormat FileFormat;
        internal bool FixedPageLayout;
        public string Title;
        public string Categories;
        public string PageWidth;
        public string PageHeight;
        public string BaseUrl;
        public bool UseMhtOutput;


        /// <summary>
        /// The attribute only records metadata; the constructors set the value themselves.
        /// </summary>
        [DefaultValue(TargetDeviceKind.Export)]
        internal TargetDeviceKind Target;

        public WordExportSettings(NameValueCollection settings) : this()
        {
            // A null collection is replaced by an empty one, so ApplyTo is never handed null.
            settings = settings ?? new NameValueCollection();

            // Because this() ran first, the defaults and the nested Page and Security settings
            // already exist when ApplyTo overwrites any of them.
            settings.ApplyTo(this, true, true);
        }


        public float DpiX = DpiDefault;
        public float DpiY = DpiDefault;
        /// <summary>
        /// Static fields are initialized before any instance is created, so AuthorDefault and
        /// GeneratorDefault are ready here even though they are declared further down.
        /// </summary>
        public string Author = AuthorDefault;
        public string Generator = GeneratorDefault;

        private static string UserName
        {
            get
            {
                try
                {
                    return System.Environment.UserName;
                }
                catch
                {
                }
                // Reached only when reading the environment user name throws.
                return string.Empty;
            }
        }


        public WordExportSettings()
        {
            this.Target = TargetDeviceKind.Export; // the built TargetDeviceKind has no Html: export, as the other exports' settings

            this.DocumentCompatibilityVersion = DocumentCompatibilityVersion.Word2013;
            PageSettings = new WordPageSettings();
            SecuritySettings = new WordSecurity();
        }

        /// <summary>
        /// True only for the OOXML format.
        /// </summary>
        internal bool IsDocx => this.FileFormat == FileFormat.OOXML;

        private static readonly string AuthorDefault = UserName;
        private static readonly string GeneratorDefault = "AR.RtfResources.CreatedBy"; 
    }
}

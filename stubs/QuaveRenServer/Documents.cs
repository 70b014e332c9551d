// Stand-in for the report server's document types (QuaveRen.Server.Documents), the JSON documents
// that it keeps in the TeslaDb store: only the members the REST API uses.
using System;
using TeslaDb.Common;

namespace QuaveRen.Server.Documents
{
    public abstract class Document
    {
        public string Name { get; set; }
    }

    public class Tag : Document
    {
        public string Description { get; set; }
        public bool IsSystem { get; set; }
        public bool IsFavorites { get; set; }
        /// <summary>The tags under this one; the tag tree is kept only here.</summary>
        public DocumentId[] ChildTags { get; set; }
    }

    /// <summary>The tags that the users of one role (-1: all roles) gave one document.</summary>
    public class DocumentTag : Document
    {
        public DocumentId DocumentId { get; set; }
        public int UserRoleId { get; set; }
        public DocumentId[] Tags { get; set; }
        public DocumentId[] DocumentTags { get; set; }
    }

    /// <summary>The tag under which the users of a role see the tag tree.</summary>
    public class RoleRootTag : Document
    {
        public string Role { get; set; }
        public DocumentId RootTagId { get; set; }
    }

    public class Report : Document
    {
        public ReportType Type { get; set; }
        public string Description { get; set; }
        public int ModelVersion { get; set; }
        public DocumentId ThemeId { get; set; }
        public bool IsParametrized { get; set; }
        public bool IsMaster { get; set; }
        public string Orientation { get; set; }
        public DocumentId MasterReportId { get; set; }
        public DocumentId StyleSheetId { get; set; }
        public DocumentId[] ImageIds { get; set; }
        /// <summary>A code-based report's assembly (a resource) and its class there.</summary>
        public string AssemblyResourceId { get; set; }
        public string ClassName { get; set; }
        public bool HasEmbeddedDataSource { get; set; }
        public bool IsTemplate { get; set; }
        public bool IsCpl { get; set; }
        public string ModelId { get; set; }
        public DocumentId[] SubreportIds { get; set; }
        public DocumentId[] DataSourceIds { get; set; }
        public DocumentId[] DataSetIds { get; set; }
    }

    /// <summary>
    /// The kinds of report. The handlers name each kind in several ways: a semantic report (bound to
    /// a model) Invoice or Semantic, a page report RDLE, Rdlx or PageReport, a section report Rpx,
    /// a code-based report CodeBase or CodeBasedReport.
    /// </summary>
    public enum ReportType
    {
        Invoice,
        RDLE,
        Rpx,
        CodeBase,
        Semantic = Invoice,
        ActiveReport = Invoice,
        Rdlx = RDLE,
        PageReport = RDLE,
        CodeBasedReport = CodeBase
    }


    /// <summary>A semantic model.</summary>
    public class Model : Document
    {
        /// <summary>The id the model file gives itself, which reports bind to.</summary>
        public string Id { get; set; }
        public string Description { get; set; }
    }

    public class ReportStyle : Document
    {
        public string Description { get; set; }
        /// <summary>The kinds of report item the style is for.</summary>
        public string[] TargetTypes { get; set; }
    }

    public class Theme : Document
    {
        public string Description { get; set; }
    }

    /// <summary>A style sheet for reports (.rdlx-styles); its content is the file.</summary>
    public class StyleSheet : Document
    {
        public string Description { get; set; }
    }

    public class User : Document
    {
        public string Email { get; set; }
        public string Comment { get; set; }
        public string[] Roles { get; set; }
        public bool IsApproved { get; set; }
        public bool IsLockedOut { get; set; }
        public string PasswordSalt { get; set; }
        public string PasswordHash { get; set; }
        public string PasswordRecoveryKey { get; set; }

        /// <summary>Keeps a salted hash of the password, never the password.</summary>
        public void UpdatePassword(string password)
        {
            var salt = new byte[16];
            using (var random = System.Security.Cryptography.RandomNumberGenerator.Create())
                random.GetBytes(salt);
            PasswordSalt = Convert.ToBase64String(salt);
            PasswordHash = HashPassword(password, PasswordSalt);
        }

        public bool CheckPassword(string password) => PasswordHash != null && PasswordHash == HashPassword(password, PasswordSalt);

        static string HashPassword(string password, string salt)
        {
            using (var hash = new System.Security.Cryptography.Rfc2898DeriveBytes(password, Convert.FromBase64String(salt), 10000))
                return Convert.ToBase64String(hash.GetBytes(32));
        }
    }

    /// <summary>A file kept for the sites and reports (an image, an assembly); its content is the file.</summary>
    public class Resource : Document
    {
        public string MimeType { get; set; }
        public string Description { get; set; }
    }

    /// <summary>The server's resource settings: the theme new reports get.</summary>
    public class ResourceSetting : Document
    {
        public DocumentId DefaultThemeId { get; set; }
    }

}

namespace QuaveRen.Server.Extensions
{
    /// <summary>An image kept for reports (its content is the picture). Its callers find it in this namespace.</summary>
    public class Image : QuaveRen.Server.Documents.Document
    {
        public string MimeType { get; set; }
        public string Description { get; set; }
    }
}

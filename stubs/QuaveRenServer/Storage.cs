// Stand-in for the report server's storage layer (QuaveRen.Server.Storage): the collections of its
// documents in the TeslaDb store, by the names the REST API uses.
using System.Linq;
using TeslaDb.Common;
using QuaveRen.Server.Documents;
using QuaveRen.Server.Extensions;

namespace QuaveRen.Server.Documents
{
    /// <summary>The names of the storage's collections (their callers find them beside the documents).</summary>
    public static class ArsCollections
    {
        public static readonly string Reports = Conventions.GetCollectionName<Report>();
        public static readonly string ReportSchedules = "reportschedules";
        public static readonly string Tags = Conventions.GetCollectionName<Tag>();
    }
}

namespace QuaveRen.Server.Storage
{
    public static class ArsDocumentCollections
    {
        public static IDocumentCollection<Report> Reports(this IDocumentSession session) => session.GetCollection<Report>();
        public static IDocumentCollection<Tag> Tags(this IDocumentSession session) => session.GetCollection<Tag>();
        public static IDocumentCollection<DocumentTag> DocumentTags(this IDocumentSession session) => session.GetCollection<DocumentTag>();
        public static IDocumentCollection<Role> Roles(this IDocumentSession session) => session.GetCollection<Role>();
        public static IDocumentCollection<Theme> Themes(this IDocumentSession session) => session.GetCollection<Theme>();
        /// <summary>The one settings document of the sites' look, or null.</summary>
        public static IDocumentEnvelope<UiSetting> UiSettings(this IDocumentSession session) => session.GetCollection<UiSetting>().Scan().FirstOrDefault();
        public static IDocumentCollection<Resource> Resources(this IDocumentSession session) => session.GetCollection<Resource>();
        public static IDocumentCollection<Image> Images(this IDocumentSession session) => session.GetCollection<Image>();
        public static IDocumentCollection<Model> Models(this IDocumentSession session) => session.GetCollection<Model>();
        public static IDocumentCollection<ReportStyle> Styles(this IDocumentSession session) => session.GetCollection<ReportStyle>();
        public static IDocumentCollection<StyleSheet> StyleSheets(this IDocumentSession session) => session.GetCollection<StyleSheet>();

        /// <summary>The model document whose model has this id (the id the reports bind to), or null.</summary>
        public static IDocumentEnvelope<Model> FindModel(this IDocumentSession session, string modelId) =>
            session.Models().Scan().FirstOrDefault(doc => doc.Value.Id == modelId);

        /// <summary>The reports bound to the model of this id.</summary>
        public static IDocumentEnvelope<Report>[] GetReportsByModelId(this IDocumentSession session, string modelId) =>
            session.Reports().Scan().Where(doc => doc.Value.ModelId == modelId).ToArray();

        /// <summary>The documents of all collections, as the storage's document index lists them.</summary>
        public static DocumentIndex Documents(this IDocumentSession session) => new DocumentIndex(session);

        /// <summary>Makes the theme the default one, in the one resource settings document.</summary>
        public static void UpdateDefaultTheme(this IDocumentSession session, DocumentId themeId)
        {
            var settings = session.GetCollection<ResourceSetting>();
            var current = settings.Scan().FirstOrDefault();
            if (current == null)
                settings.Add(new ResourceSetting { DefaultThemeId = themeId });
            else
            {
                current.Value.DefaultThemeId = themeId;
                settings.Update(current.Id, current.Value);
            }
        }
        public static IDocumentCollection<User> Users(this IDocumentSession session) => session.GetCollection<User>();
        public static IDocumentCollection<DataSource> SharedDataSources(this IDocumentSession session) => session.GetCollection<DataSource>();
        public static IDocumentCollection<DataSet> SharedDataSets(this IDocumentSession session) => session.GetCollection<DataSet>();
        public static IDocumentCollection<ScheduleTemplate> ScheduleTemplates(this IDocumentSession session) => session.GetCollection<ScheduleTemplate>();

        /// <summary>Whether the session's user may read the document.</summary>
        public static bool CanRead<T>(this IDocumentSession session, string id)
        {
            try
            {
                return session.GetCollection<T>().Get(id) != null;
            }
            catch (AccessDeniedException)
            {
                return false;
            }
        }
    }
}

namespace QuaveRen.Server.Storage
{
    public sealed class IndexedDocument
    {
        public DocumentId Id { get; set; }
        public string Collection { get; set; }
    }

    public sealed class DocumentIndex
    {
        readonly IDocumentSession _session;

        public DocumentIndex(IDocumentSession session)
        {
            _session = session;
        }

        public System.Collections.Generic.IEnumerable<IndexedDocument> Find(System.Func<IndexedDocument, bool> predicate)
        {
            return _session.GetCollections()
                .SelectMany(name => _session.GetCollection(name).Scan().Select(doc => new IndexedDocument { Id = doc.Id, Collection = name }))
                .Where(predicate).ToArray();
        }
    }
}

namespace QuaveRen.Server.Storage
{
    /// <summary>The kinds of storage documents a report links to ("server:///kind/id").</summary>
    public enum ResourceLinkType { Report, Theme, Stylesheet, Image, DataSet, DataSource }

    /// <summary>A link of a report to a storage document: "server:///kind/id".</summary>
    public struct ResourceLink
    {
        public bool IsValid { get; private set; }
        public ResourceLinkType Type { get; private set; }
        public string Id { get; private set; }

        /// <summary>The link the address names; not valid when it isn't a "server:" address of a known kind.</summary>
        public static ResourceLink Resolve(string address)
        {
            System.Uri uri;
            ResourceLinkType type;
            if (!System.Uri.TryCreate(address, System.UriKind.Absolute, out uri) || uri.Scheme != "server" || uri.Segments.Length != 3
                || !System.Enum.TryParse(uri.Segments[1].Trim('/'), true, out type))
                return new ResourceLink();
            return new ResourceLink { IsValid = true, Type = type, Id = uri.Segments[2] };
        }
    }
}

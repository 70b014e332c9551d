// Stand-in for the report server's storage layer (QuaveRen.Server.Storage): the collections of its
// documents in the TeslaDb store, by the names the REST API uses.
using TeslaDb.Common;
using QuaveRen.Server.Documents;

namespace QuaveRen.Server.Storage
{
    public static class ArsCollections
    {
        public static readonly string Reports = Conventions.GetCollectionName<Report>();
        public static readonly string ReportSchedules = "reportschedules";
        public static readonly string Tags = Conventions.GetCollectionName<Tag>();
    }

    public static class ArsDocumentCollections
    {
        public static IDocumentCollection<Report> Reports(this IDocumentSession session) => session.GetCollection<Report>();
        public static IDocumentCollection<Tag> Tags(this IDocumentSession session) => session.GetCollection<Tag>();
        public static IDocumentCollection<DocumentTag> DocumentTags(this IDocumentSession session) => session.GetCollection<DocumentTag>();
        public static IDocumentCollection<Role> Roles(this IDocumentSession session) => session.GetCollection<Role>();
        public static IDocumentCollection<Theme> Themes(this IDocumentSession session) => session.GetCollection<Theme>();
        public static IDocumentCollection<UiSetting> UiSettings(this IDocumentSession session) => session.GetCollection<UiSetting>();
        public static IDocumentCollection<User> Users(this IDocumentSession session) => session.GetCollection<User>();
    }
}

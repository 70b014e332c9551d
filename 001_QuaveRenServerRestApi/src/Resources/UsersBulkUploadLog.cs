namespace QuaveRen.Server.RestApi.Resources
{
    using System.Globalization;
    using System.Resources;

    /// <summary>
    /// The texts of the bulk user upload's log. Its resource's texts aren't in the sources, so
    /// each reads as its name; a key the resource lacks reads as null.
    /// </summary>
    internal static class UsersBulkUploadLog
    {
        static ResourceManager _resourceManager;

        internal static ResourceManager ResourceManager =>
            _resourceManager ?? (_resourceManager = new ResourceManager("QuaveRen.Server.RestApi.Resources.UsersBulkUploadLog", typeof(UsersBulkUploadLog).Assembly));

        internal static CultureInfo Culture { get; set; }

        internal static string FileName => ResourceManager.GetString("FileName", Culture);

        internal static string CreatedCount => ResourceManager.GetString("CreatedCount", Culture);

        internal static string DuplicatesCount => ResourceManager.GetString("DuplicatesCount", Culture);

        internal static string FailedCount => ResourceManager.GetString("FailedCount", Culture);

        internal static string UserCreatedMessage => ResourceManager.GetString("UserCreatedMessage", Culture);

        internal static string MessageFormat => ResourceManager.GetString("MessageFormat", Culture);

        internal static string Message => ResourceManager.GetString("Message", Culture);

        internal static string Warning => ResourceManager.GetString("Warning", Culture);

        internal static string Error => ResourceManager.GetString("Error", Culture);
    }
}

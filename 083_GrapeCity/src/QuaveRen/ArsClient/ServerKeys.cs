/*
 * Key name constants for server JSON objects; each class pairs its keys with a RequiredKeys
 * subset. Reports use the underscore names _id and _version, matching the JsonProperty names on
 * ArsDocument.Id and ArsReport.Version, while tags use plain Id, as ArsTag's override does.
 */
namespace GrapeCity.QuaveRen.ArsClient
{
	static class AccountsKeys
	{
		internal const string Token = "Token";
		internal readonly static string[] RequiredKeys = new string[] { Token };
	}

	static class TagsKeys 
	{
		internal const string Id = "Id";
		internal const string Name = "Name";
		internal const string IsFavorites = "IsFavorites";
		internal const string ChildTags = "ChildTags";
		internal readonly static string[] RequiredKeys = new string[] { Id, Name };
	}

	static class ReportsKeys 
	{
		internal const string Id = "_id";
		internal const string Name = "Name";
		internal const string Description = "Description";
		internal const string Type = "Type";
		internal const string Tags = "Tags";
		internal const string SubreportIds = "SubreportIds";
		internal const string IsParametrized = "IsParametrized";
		internal const string Version = "_version";
		internal readonly static string[] RequiredKeys = new string[] { 
			Id, 
			Name, 
			Type, 
			Version 
			};
	}

	static class MetadataKeys
	{
		internal const string Comment = "Comment";
		internal const string Modified = "Modified";
		internal const string ModifiedBy = "ModifiedBy";

		internal readonly static string[] RequiredKeys = new string[] { 
			Modified, 
			ModifiedBy 
			};

		/// <summary>
		/// Lists every metadata key: the two required ones plus the optional Comment.
		/// </summary>
		internal readonly static string[] AllKeys = new string[] { 
			Comment, 
			Modified,  
			ModifiedBy 
			};
	}
}

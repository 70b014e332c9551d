using System;
using GrapeCity.QuaveRen.ArsClient.Resources;

namespace GrapeCity.QuaveRen.ArsClient
{
	/// <summary>
	/// Represents QuaveRen Server folder unit.
	/// </summary>
	public sealed class ArsTag : ArsDocument
	{
		/// <summary>
		/// The QuaveRen tag identifier.
		/// </summary>
		[Newtonsoft.Json.JsonProperty("Id", Required = Newtonsoft.Json.Required.Always)]
		public override string Id {
		    // The override only changes the JSON key to "Id", where other documents use "_id". The
		    // write-once rule is the same.
		    get
		    {
		        return _id;   
		    }
		    set
		    {
		        if(!string.IsNullOrEmpty(_id)){
		            throw new Exception("Document identifier is already installed");
		        }
		        _id = value;
		    }
		}

		/// <summary>
		/// The tag display name.
		/// </summary>
		public string DisplayName { get { return IsFavorites ? ArsReportExplorer.MyFavorites : Name; } }

		/// <summary>
		/// Declares whether the current item represents a favorites folder.
		/// </summary>
		public bool IsFavorites { get; set; }

		/// <summary>
		/// Child tags.
		/// </summary>
		public string[] ChildTags { get; set; }

		/// <summary>
		/// Initializes the QuaveRen Server tag class, allowing one to create a tag unit.
		/// </summary>
        public ArsTag()
        {
            // Starts empty instead of null, so a tag built in code or read from JSON without
            // ChildTags can be enumerated directly.
            ChildTags = new string[0];
        }
	}
}

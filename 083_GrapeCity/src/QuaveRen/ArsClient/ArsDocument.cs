using System;
using System.ComponentModel;
using Newtonsoft.Json;

namespace GrapeCity.QuaveRen.ArsClient
{
	/// <summary>
	/// Represents a base QuaveRen Server document. 
	/// </summary>
	public abstract class ArsDocument
	{
		/// <summary>
		/// The document identifier. Can be specified only in ArsRestClient code.
		/// </summary>
		[JsonProperty("_id", Required = Required.Always)]
		public virtual string Id 
		{
            get
            {
                return _id;   
            }
            set
            {
                // Id can be written once. Null or empty can be replaced, but setting it again
                // after a non-empty value throws, including during deserialization onto a filled
                // object.
                if(!string.IsNullOrEmpty(_id)){
                    throw new Exception("Document identifier is already installed");
                }
                _id = value;
            }
		}
        /// <summary>
        /// Protected, so the ArsTag override shares this storage and the same write-once rule.
        /// </summary>
        protected string _id;

		/// <summary>
		/// The document name.
		/// </summary>
		[JsonProperty(Required = Required.Always)]
		public string Name { get; set; }

		/// <summary>
		/// The document description.
		/// </summary>
		public string Description { get; set; }

		/// <summary>
		/// The document contents.
		/// </summary>
		public string Content { get; set; }
	}

	/// <summary>
	/// The document metadata.
	/// The following properties cannot be specified by user:
	/// <list type="bullet">
	/// 	<item><description>Modified</description></item>
	/// 	<item><description>ModifiedBy</description></item>
	/// </list>
	/// </summary>
	public class Metadata
	{
		/// <summary>
		/// The date, when document was modified.
		/// </summary>
		[JsonProperty(Required = Required.Always)]
		public DateTime Modified { get; set; }

		/// <summary>
		/// The user, who was modified document.
		/// </summary>
		[JsonProperty(Required = Required.Always)]
		public string ModifiedBy { get; set; }

		/// <summary>
		/// The storage comment.
		/// </summary>
		public string Comment { get; set; }
	}
}

/*
 * JSON shape of a schedule template document. Its id and metadata use the stored names _id and
 * $metadata, distribution goes through DistributionMethodConverter, and schedule type is written
 * as its enum name.
 */
namespace QuaveRen.Server.RestApi.DataContracts
{
    using QuaveRen.Server.Caching;
    using QuaveRen.Server.Scheduling;

    using Newtonsoft.Json;
    using Newtonsoft.Json.Converters;

    internal class ScheduleTemplateContract
    {
        #region Public Properties

        [JsonProperty(PropertyName = "_id")]
        public string Id { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        [JsonConverter(typeof(DistributionMethodConverter))]
        public DistributionMethod Distribution { get; set; }

        public string DocumentFormat { get; set; }

        public RecurrenceSet RecurrenceSet { get; set; }

        public CachePolicy CachePolicy { get; set; }
        
        [JsonConverter(typeof(StringEnumConverter))]
        public ScheduleType ScheduleType { get; set; }

        /// <summary>
        /// Serialized under the property name PrinterOptions although its type is PrintingOptions.
        /// </summary>
        public PrintingOptions PrinterOptions { get; set; }

        [JsonProperty(PropertyName = "$metadata")]
        public DocumentMetadata Metadata { get; set; }

        #endregion

        /// <summary>
        /// Creation and last-change times and users, plus a comment, read from the $metadata
        /// object.
        /// </summary>
        internal class DocumentMetadata
        {
            #region Public Properties

            public System.DateTime Created { get; set; }

            public string CreatedBy { get; set; }

            public System.DateTime Modified { get; set; }

            public string ModifiedBy { get; set; }

            public string Comment { get; set; }

            #endregion
        }
    }
}

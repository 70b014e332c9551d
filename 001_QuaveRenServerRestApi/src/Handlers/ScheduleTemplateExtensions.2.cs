/*
 * Converts schedule template documents between their stored form and the REST contract. On the
 * read path, the private session helper loads the document envelope, gunzips its content stream
 * and deserializes it into SharedPolicyTemplateData. GetSheduleTemplateContract then merges the
 * envelope's name, description and audit fields with that data. The reverse overload splits a
 * contract back into an unsaved ScheduleTemplate and its data. The recurrence start date is moved
 * to universal time on the way out and to local time on the way in, so the two directions mirror
 * each other.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Json;
using QuaveRen.Server.Documents;
using QuaveRen.Server.Extensions;
using QuaveRen.Server.RestApi.DataContracts;
using QuaveRen.Server.RestApi.Resources;
using QuaveRen.Server.Serialization;
using QuaveRen.Server.Storage;
using Newtonsoft.Json.Linq;
using TeslaDb.Common;

namespace QuaveRen.Server.RestApi.Handlers
{
    internal static class ScheduleTemplateExtensions
    {
        /// <summary>
        /// Throws DocumentNotFoundException for an unknown id, and InvalidOperationException when
        /// the stored content deserializes to null; both come from the shared helper.
        /// </summary>
        internal static ScheduleTemplateContract GetSheduleTemplateContract(this IDocumentSession session, string id)
        {
            var template = session.GetSheduleTemplate(id);
            var doc = template.Item1.Value;
            var templateData = template.Item2;
            if (templateData.RecurrenceSet != null)
            {
                // Changes the freshly deserialized object in place, so the contract carries the
                // start date in universal time; the contract-to-document overload reverses this
                // with ToLocalTime.
                templateData.RecurrenceSet.StartDate = templateData.RecurrenceSet.StartDate.ToUniversalTime();
            }
            return new ScheduleTemplateContract
            {
                Id = id,
                Name = doc.Name,
                Description = doc.Description,
                Distribution = templateData.DistributionMethod,
                DocumentFormat = templateData.RenderingFormat,
                RecurrenceSet = templateData.RecurrenceSet,
                CachePolicy = templateData.CachePolicy,
                PrinterOptions = templateData.PrinterOptions,
                ScheduleType = templateData.ScheduleType,
                Metadata = new ScheduleTemplateContract.DocumentMetadata
                {
                    Created = template.Item1.Created,
                    CreatedBy = template.Item1.CreatedBy,
                    Modified = template.Item1.Modified,
                    ModifiedBy = template.Item1.ModifiedBy,
                    Comment = template.Item1.Comment
                }
            };
        }

        /// <summary>
        /// Reads the document the same way as GetSheduleTemplateContract and has the same failure
        /// cases, but returns only the deserialized data without the envelope metadata.
        /// </summary>
        internal static SharedPolicyTemplateData GetSheduleTemplateData(this IDocumentSession session, string id)
        {
            var template = session.GetSheduleTemplate(id);
            return template.Item2;
        }

        private static Tuple<IDocumentEnvelope<ScheduleTemplate>, SharedPolicyTemplateData> GetSheduleTemplate(this IDocumentSession session, string id)
        {
            // A null result means no document with this id exists; the error names the collection
            // from Conventions together with the id.
            var document = session.Get<ScheduleTemplate>(id);
            if (document == null)
            {
                throw new DocumentNotFoundException(Conventions.GetCollectionName<ScheduleTemplate>(), id);
            }

            // The content stream is disposed when the using block ends, whether it returns or
            // throws.
            using (var stream = session.GetCollection<ScheduleTemplate>()
                .OpenContentRead(document))
            {
                // The stored content is gzip-compressed, so the whole stream is read into memory
                // and decompressed before the serializer sees it.
                byte[] rawData = stream.ToByteArray().DecompressGZip();
                SharedPolicyTemplateData template = SharedPolicyTemplateDataSerializer.Deserialize(new MemoryStream(rawData));

                if (template == null)
                {
                    // A null deserialization result is treated as invalid stored data, and the id
                    // is put in the message.
                    throw new InvalidOperationException(string.Format(SR.ScheduleTemplateHasInvalidData, id));
                }

                return new Tuple<IDocumentEnvelope<ScheduleTemplate>, SharedPolicyTemplateData>(document, template);
            }
        }

        /// <summary>
        /// Builds the pair without touching any session; Id and audit metadata are not copied from
        /// the contract.
        /// </summary>
        internal static Tuple<ScheduleTemplate, SharedPolicyTemplateData> GetSheduleTemplate(this ScheduleTemplateContract scheduleTemplateContract)
        {
            ScheduleTemplate template = new ScheduleTemplate
            {
                Name = scheduleTemplateContract.Name,
                Description = scheduleTemplateContract.Description
            };
            SharedPolicyTemplateData data = new SharedPolicyTemplateData
            {
                DistributionMethod = scheduleTemplateContract.Distribution,
                RecurrenceSet = scheduleTemplateContract.RecurrenceSet,
                RenderingFormat = scheduleTemplateContract.DocumentFormat,
                CachePolicy = scheduleTemplateContract.CachePolicy,
                PrinterOptions = scheduleTemplateContract.PrinterOptions,
                ScheduleType = scheduleTemplateContract.ScheduleType
            };

            if (data.RecurrenceSet != null)
            {
                // RecurrenceSet is the same instance the contract holds, so this conversion also
                // changes the contract's start date.
                data.RecurrenceSet.StartDate = data.RecurrenceSet.StartDate.ToLocalTime();
            }

            return new Tuple<ScheduleTemplate, SharedPolicyTemplateData>(template, data);
        }
    }
}

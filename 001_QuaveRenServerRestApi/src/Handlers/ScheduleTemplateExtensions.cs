/*
 * Translates schedule templates between their stored form and the REST contract. A stored template
 * is a document envelope for the ScheduleTemplate value plus a separate content stream holding
 * GZip-compressed, serialized SharedPolicyTemplateData. The private session reader loads both
 * parts, and the two public session methods build on it. The contract overload works the other way
 * and produces an unsaved ScheduleTemplate with its data. The recurrence start date is shifted to
 * UTC on the way out and back to local time on the way in.
 */
using System;
using System.IO;
using QuaveRen.Server.Extensions;
using QuaveRen.Server.RestApi.DataContracts;
using QuaveRen.Server.RestApi.Resources;
using QuaveRen.Server.Serialization;
using QuaveRen.Server.Storage;
using TeslaDb.Common;

namespace QuaveRen.Server.RestApi.Handlers
{
    internal static class ScheduleTemplateExtensions
    {
        /// <summary>
        /// Name and description come from the envelope value, the schedule settings from the
        /// decoded content, and the audit metadata from the envelope itself.
        /// </summary>
        internal static ScheduleTemplateContract GetSheduleTemplateContract(this IDocumentSession session,
            string id)
        {
            var schedule = session.GetSheduleTemplate(id);
            var template = schedule.Item1.Value;
            var templateData = schedule.Item2;
            var documnet = schedule.Item1;
            // The data is deserialized fresh on each call, so converting its start date here
            // changes only this response; on a UTC+2 host a stored local 10:00 becomes 08:00 UTC.
            if (templateData.RecurrenceSet != null)
            {
                templateData.RecurrenceSet.StartDate = templateData.RecurrenceSet.StartDate.ToUniversalTime();
            }
            return new ScheduleTemplateContract
            {
                Id = id,
                Name = template.Name,
                Description = template.Description,

                Distribution = templateData.DistributionMethod,
                DocumentFormat = templateData.RenderingFormat,
                RecurrenceSet = templateData.RecurrenceSet,
                CachePolicy = templateData.CachePolicy,
                PrinterOptions = templateData.PrinterOptions,
                ScheduleType = templateData.ScheduleType,
                Metadata = new ScheduleTemplateContract.DocumentMetadata()
                {
                    Created = documnet.Created,
                    CreatedBy = documnet.CreatedBy,
                    Modified = documnet.Modified,
                    ModifiedBy = documnet.ModifiedBy,
                    Comment = documnet.Comment
                }
            };
        }

        /// <summary>
        /// Decodes the whole document but hands back only the content part; the update handler uses
        /// it as the previous state to compare against.
        /// </summary>
        internal static SharedPolicyTemplateData GetSheduleTemplateData(this IDocumentSession session,
            string id)
        {
            var schedule = session.GetSheduleTemplate(id);
            return schedule.Item2;
        }


        /// <summary>
        /// Throws DocumentNotFoundException when no document has this id, and
        /// InvalidOperationException when the content deserializes to null.
        /// </summary>
        static Tuple<IDocumentEnvelope<ScheduleTemplate>, SharedPolicyTemplateData> GetSheduleTemplate(this IDocumentSession session,
            string id)
        {
            var scheduleTemplate = session.Get<ScheduleTemplate>(id);
            if (scheduleTemplate == null)
            {
                throw new DocumentNotFoundException(Conventions.GetCollectionName<ScheduleTemplate>(), id);
            }

            // The content is read fully into a byte array and GZip-decompressed in memory, and
            // only then deserialized.
            using (var snapshotStream = session.GetCollection<ScheduleTemplate>().OpenContentRead(scheduleTemplate))
            {
                var memoryStrem = snapshotStream.ToByteArray();
                var templateData = SharedPolicyTemplateDataSerializer.Deserialize(
                    new MemoryStream(CompressionExtensions.DecompressGZip(memoryStrem)));
                if (templateData == null)
                {
                    throw new InvalidOperationException(string.Format(SR.ScheduleTemplateHasInvalidData, id));
                }
                return Tuple.Create(scheduleTemplate, templateData);
            }
        }

        /// <summary>
        /// The contract's Id and Metadata are not copied into either result.
        /// </summary>
        internal static Tuple<ScheduleTemplate, SharedPolicyTemplateData> GetSheduleTemplate(this ScheduleTemplateContract scheduleTemplateContract)
        {
            var template = new ScheduleTemplate()
            {
                Name = scheduleTemplateContract.Name,
                Description = scheduleTemplateContract.Description
            };

            var templateData = new SharedPolicyTemplateData()
            {
                DistributionMethod = scheduleTemplateContract.Distribution,
                RecurrenceSet = scheduleTemplateContract.RecurrenceSet,
                RenderingFormat = scheduleTemplateContract.DocumentFormat,
                CachePolicy = scheduleTemplateContract.CachePolicy,
                PrinterOptions = scheduleTemplateContract.PrinterOptions,
                ScheduleType = scheduleTemplateContract.ScheduleType
            };
     
            // This is the reverse of the UTC conversion applied when reading.
            if (templateData.RecurrenceSet != null)
            {
                templateData.RecurrenceSet.StartDate = templateData.RecurrenceSet.StartDate.ToLocalTime();
            }

            return Tuple.Create(template, templateData);
        }
    }
}

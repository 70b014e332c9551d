using System;
using System.IO;
using System.Text;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.Json.Design;
using ReportItem = GrapeCity.QuaveRen.PageReportModel.ReportItem;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
    /// <summary>
    /// Handles any element that has no dedicated mapper by carrying the whole element as base64
    /// encoded XML inside a stub.
    /// </summary>
    internal static class CalendarConverter
    {
        /// <summary>
        /// Gets the serializer provider to use for serialization.
        /// </summary>
        /// <returns>The provider.</returns>
        private static IComponentSerializationProvider GetSerializationProvider()
        {
            // A fresh provider is built on every call, so nothing is shared between conversions.
            return new DesignerSerializationProvider(() => new GrapeCity.QuaveRen.PageReportModel.Report());
        }

        /// <summary>
        /// Gets the serialization service to use for serialization.
        /// </summary>
        /// <param name="type">The type of the object being serialized.</param>
        /// <returns>An ISerializationService that serializes/deserializes objects of type <paramref name="type"/>.</returns>
        private static IComponentSerializationService GetSerializationService(Type type)
        {
            IComponentSerializationService serializationService = GetSerializationProvider().GetSerializer(type) as IComponentSerializationService;
            if (serializationService == null)
            {
                // Failing here stops the conversion instead of returning a stub or element with no
                // content.
                throw new Exception(string.Format("Cannot get serializer for {0}.", type.FullName));
            }

            return serializationService;
        }

        /// <summary>
        /// Base64 encodes the supplied value.
        /// </summary>
        /// <param name="valueToEncode">The value to encode.</param>
        /// <returns>The base64 encoded value.</returns>
        private static string EncodeBase64(string valueToEncode)
        {
            return System.Convert.ToBase64String(Encoding.UTF8.GetBytes(valueToEncode));
        }

        /// <summary>
        /// Base64 decodes the supplied value.
        /// </summary>
        /// <param name="valueToDecode">The value to decode.</param>
        /// <returns>The decoded value.</returns>
        private static byte[] DecodeBase64(string valueToDecode)
        {
            return System.Convert.FromBase64String(valueToDecode);
        }

        /// <summary>
        /// Gets the serialized (and <see cref="System.Convert.ToBase64String(byte[])"/> encoded) representation of the specified report item.
        /// </summary>
        /// <param name="reportItem">The report item to serialize.</param>
        /// <returns>The serialized base-64 encoded form of the specified report item.</returns>
        /// <exception cref="Exception">Thrown when the serialization fails.</exception>
        private static string SerializeReportItem(ReportItem reportItem)
        {
            Type reportItemType = reportItem.GetType();
            IComponentSerializationService serializationService = GetSerializationService(reportItemType);
            string xml = string.Empty;
            using (MemoryStream serializationStream = new MemoryStream())
            {
                serializationService.Serialize(reportItem, serializationStream);
                // The stream is read as UTF-8 and base64 encoding turns it back into UTF-8 bytes,
                // so the same encoding must be used on both sides for the data to survive the
                // round trip.
                xml = Encoding.UTF8.GetString(serializationStream.ToArray());
            }

            // Empty output counts as a failure, because a stub with no XML could not be read back.
            if (string.IsNullOrEmpty(xml))
            {
                throw new Exception(string.Format("Cannot serialize {0}.", reportItemType.FullName));
            }

            return EncodeBase64(xml);
        }

        /// <summary>
        /// Deserializes the supplied serialized data into the specified report item type.
        /// </summary>
        /// <param name="serializedData">The base64 encoded data that was serialized from the report item of type <paramref name="reportItemType"/>.</param>
        /// <param name="reportItemType">The type of the report item.</param>
        /// <returns>The deserialized report item.</returns>
        /// <exception cref="Exception">Thrown when the deserialization fails.</exception>
        private static ReportItem DeserializeReportItem(string serializedData, Type reportItemType)
        {
            // Checked before the base64 decode, which would otherwise fail on null with a less
            // helpful error.
            if (string.IsNullOrEmpty(serializedData))
            {
                throw new ArgumentException("Serialized data cannot be null or empty", "serializedData");
            }

            if (reportItemType == null)
            {
                throw new ArgumentNullException("reportItemType");
            }

            IComponentSerializationService serializationService = GetSerializationService(reportItemType);
            // The decoded bytes go to the serializer for the type recorded in the stub; a result
            // that is not a report item counts as a failure below.
            ReportItem reportItem = serializationService.Deserialize(new MemoryStream(DecodeBase64(serializedData))) as ReportItem;
            if (reportItem == null)
            {
                throw new Exception(string.Format("Cannot deserialize {0}.", reportItemType.FullName));
            }

            return reportItem;
        }

        /// <summary>
        /// Converts a <see cref="ReportItem"/> to a rdl.json <see cref="ReportItemStub"/>.
        /// </summary>
        /// <param name="reportItem">The report item to convert.</param>
        /// <returns>The rdl.json report item stub.</returns>
        public static ReportItemStub Convert(ReportItem reportItem)
        {
            if (reportItem == null)
            {
                throw new ArgumentNullException("reportItem");
            }

            // The designer type is stored with the XML because reading it back needs the type to
            // pick the serializer.
            ReportItemStub reportItemStub = new ReportItemStub(reportItem.GetDesignerType())
            {
                Xml = SerializeReportItem(reportItem)
            };

            // The common properties are copied on top of the serialized XML, so where the two hold
            // the same member the copied values are what the stub exposes.
            ReportConverter2.ConvertReportItem(reportItemStub, reportItem);

            return reportItemStub;
        }

        /// <summary>
        /// Converts a rdl.json <see cref="ReportItemStub"/> to a rom <see cref="ReportItem"/>.
        /// </summary>
        /// <param name="stub">The rdl.json report item stub to convert.</param>
        /// <returns>The converted report item.</returns>
        public static ReportItem Convert(ReportItemStub stub)
        {
            if (stub == null)
            {
                throw new ArgumentNullException("stub");
            }

            Type romType = stub.Type.GetRomSystemType();
            ReportItem reportItem = DeserializeReportItem(stub.Xml, romType);

            // Applied after deserializing, so the stub's common properties replace the matching
            // ones read from the XML.
            ReportConverter2.ConvertReportItem(reportItem, stub);
            return reportItem;
        }
    }
}

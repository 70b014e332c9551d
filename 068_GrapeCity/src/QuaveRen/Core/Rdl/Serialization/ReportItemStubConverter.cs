/*
 * Carries report items that have no dedicated designer form as opaque stubs. Going to the
 * designer, the item is serialized by the model's serialization service and Base64-encoded into
 * the stub's Xml, and the stub records the designer type. Coming back, the stub's type is mapped
 * to a model type, the Xml is decoded and deserialized, and the common report-item properties are
 * applied from the stub. A failure at any step throws an exception.
 */
using System;
using System.IO;
using System.Text;
using GCRom = GrapeCity.QuaveRen.PageReportModel;
using GCRdl = GrapeCity.QuaveRen.Rdl.Json.Design;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
    internal static class ReportItemStubConverter
    {
        /// <summary>
        /// A new provider with a factory for an empty Report is created on each call, so nothing is
        /// cached between conversions.
        /// </summary>
        private static GCRom.IComponentSerializationProvider GetSerializerProvider()
        {
            return new GCRom.DesignerSerializationProvider(() => new GCRom.Report());
        }

        private static GCRom.IComponentSerializationService GetSerializer(Type type)
        {
            if (GetSerializerProvider().GetSerializer(type) is GCRom.IComponentSerializationService serviceSerializer)
            {
                return serviceSerializer;
            }

            throw new Exception($"Cannot get serializer for {type.FullName}.");
        }

        /// <summary>
        /// Produces Base64 of the UTF-8 bytes. For example, "ab" becomes bytes 0x61 0x62, which
        /// encode to "YWI=".
        /// </summary>
        private static string EncodeValue(string valueToEncode)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(valueToEncode);
            return System.Convert.ToBase64String(bytes);
        }

        private static byte[] DecodeValue(string valueToDecode)
        {
            byte[] data = System.Convert.FromBase64String(valueToDecode);
            return data;
        }

        private static string SerializeReportItem(GCRom.ReportItem reportItem)
        {
            var type = reportItem.GetType();
            var serializationService = GetSerializer(type);
            string serializedData = string.Empty;
            using (var stream = new MemoryStream())
            {
                serializationService.Serialize(reportItem, stream);
                // The serialized stream is read back as UTF-8 text and then Base64-encoded, so it
                // travels as a plain string. An empty result counts as a failure and throws below.
                serializedData = Encoding.UTF8.GetString(stream.ToArray());
            }

            if (!string.IsNullOrEmpty(serializedData))
            {
                return EncodeValue(serializedData);
            }

            throw new Exception($"Cannot serialize {type.FullName}.");
        }

        private static GCRom.ReportItem DeserializeReportItem(string serializedData, Type reportItemType)
        {
            if (string.IsNullOrEmpty(serializedData))
                throw new ArgumentException("Serialized data cannot be null or empty", nameof(serializedData));

            if (reportItemType == null)
                throw new ArgumentNullException(nameof(reportItemType));

            // Decoding yields the UTF-8 bytes that SerializeReportItem encoded. A deserialized
            // object that is not a ReportItem throws.
            if ((GetSerializer(reportItemType).Deserialize(new MemoryStream(DecodeValue(serializedData))) is GCRom.ReportItem reportItem))
            {
                return reportItem;
            }

            throw new Exception($"Cannot deserialize {reportItemType.FullName}.");
        }

        public static GCRdl.ReportItemStub Convert(GCRom.ReportItem reportItem)
        {
            if (reportItem == null)
            {
                throw new ArgumentNullException(nameof(reportItem));
            }

            GCRdl.ReportItemStub designer = new GCRdl.ReportItemStub(ReportItemConverter.GetDesignerType(reportItem))
            {
                Xml = SerializeReportItem(reportItem)
            };

            ReportItemConverter.ConvertReportItem(designer, reportItem);
            return designer;
        }

        public static GCRom.ReportItem Convert(GCRdl.ReportItemStub stub)
        {
            if (stub == null)
            {
                throw new ArgumentNullException(nameof(stub));
            }

            // The common properties from the stub are applied after deserialization, so they
            // override the same values held in the serialized data.
            Type type = ReportItemConverter.GetRomSystemType(stub.Type);
            var result = DeserializeReportItem(stub.Xml, type);
            ReportItemConverter.ConvertReportItem(result, stub);
            return result;
        }
    }
}

/*
 * Maps report items generically by carrying the whole item as serialized text inside a designer
 * stub. Convert(ReportItem) serializes the item with the serializer the
 * DesignerSerializationProvider returns for its runtime type, stores the UTF-8 text as Base64 in
 * stub.Xml, and copies common properties through MapHelper. Convert(ReportItemStub) resolves the
 * model type from stub.Type, decodes the Base64, deserializes the item, and then applies the
 * stub's common properties to it.
 */
using GrapeCity.QuaveRen.PageReportModel;
using System;
using System.IO;
using System.Text;

namespace GrapeCity.QuaveRen.Rdl.Json.Mapper
{
    internal static class DefaultReportItemMapper
    {
        private static IComponentSerializationProvider GetSerializationProvider()
        {
            // A new provider, whose factory creates a fresh Report, is built on every lookup, so
            // nothing is cached between calls.
            return new DesignerSerializationProvider(() => new Report());
        }

        private static IComponentSerializationService GetSerializationService(Type type)
        {
            var serializationService = GetSerializationProvider().GetSerializer(type) as IComponentSerializationService;
            // The as-cast yields null when the returned serializer does not implement
            // IComponentSerializationService, and that case is reported the same way as no
            // serializer at all.
            if (serializationService == null)
            {
                throw new Exception(string.Format("Cannot get serializer for {0}.", type.FullName));
            }
            return serializationService;
        }

        private static string Encode(string valueToEncode)
        {
            // Example: the text "<a/>" is four UTF-8 bytes, which Base64 turns into an
            // eight-character string.
            return System.Convert.ToBase64String(Encoding.UTF8.GetBytes(valueToEncode));
        }

        private static byte[] Decode(string valueToDecode)
        {
            // Returns raw bytes rather than text because the serializer reads them from a
            // MemoryStream; malformed Base64 throws FormatException.
            return System.Convert.FromBase64String(valueToDecode);
        }

        private static string Serialize(ReportItem reportItem)
        {
            var reportItemType = reportItem.GetType();
            var serializationService = GetSerializationService(reportItemType);
            string serializedData = string.Empty;

            using (var memoryStream = new MemoryStream())
            {
                serializationService.Serialize(reportItem, memoryStream);
                // The stream's bytes are read back as UTF-8 text, and an empty result is treated
                // as a serialization failure.
                serializedData = Encoding.UTF8.GetString(memoryStream.ToArray());
            }
            if (string.IsNullOrEmpty(serializedData))
            {
                throw new Exception(string.Format("Cannot serialize {0}.", reportItemType.FullName));
            }
            return Encode(serializedData);
        }

        private static ReportItem Deserialize(string serializedData, Type reportItemType)
        {
            if (string.IsNullOrEmpty(serializedData))
            {
                throw new ArgumentException("Serialized data cannot be null or empty", nameof(serializedData));
            }
            if (reportItemType == null)
            {
                throw new ArgumentNullException(nameof(reportItemType));
            }
            // The type chooses the serializer that reads the data, and the result must be a
            // ReportItem or the call throws.
            var reportItem = GetSerializationService(reportItemType).Deserialize(new MemoryStream(Decode(serializedData))) as ReportItem;
			if (reportItem == null)
			{
				throw new Exception(string.Format("Cannot deserialize {0}.", reportItemType.FullName));
			}
			return reportItem;
        }

        public static Design.ReportItemStub Convert(ReportItem reportItem)
        {
            if (reportItem == null)
            {
                throw new ArgumentNullException(nameof(reportItem));
            }
            // The stub records the designer type, which the reverse conversion turns back into a
            // model type through MapHelper.GetRomSystemType.
            var stub = new Design.ReportItemStub(MapHelper.GetDesignerType(reportItem))
            {
				Xml = Serialize(reportItem),
			};
			MapHelper.ConvertReportItem(stub, reportItem);
			return stub;
        }

        public static ReportItem Convert(Design.ReportItemStub stub)
        {
            if (stub == null)
            {
                throw new ArgumentNullException(nameof(stub));
            }
            var reportItemType = MapHelper.GetRomSystemType(stub.Type);
            var reportItem = Deserialize(stub.Xml, reportItemType);
            // Runs after deserialization, so the stub's common properties are applied to the
            // already rebuilt item.
            MapHelper.ConvertReportItem(reportItem, stub);
            return reportItem;
        }

    }
}

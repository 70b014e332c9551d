/*
 * Converts any report item to and from a design-side stub that carries the whole item as
 * serialized, Base64-encoded text. Convert(ReportItem) serializes the item into the stub's Xml and
 * then copies the shared report item properties. Convert(ReportItemStub) resolves the runtime type
 * from the stub's Type, decodes and deserializes Xml, then copies the shared properties back onto
 * the result. Each serializer lookup builds a fresh provider.
 */
using GrapeCity.QuaveRen.Extensibility.Design;
using System;
using System.IO;
using System.Linq;


namespace GrapeCity.QuaveRen.PageReportModel.Json.Mapper
{
	internal static class DefaultReportItemMapper
	{
		#region Helper methods

		private static IComponentSerializationProvider GetSerializationProvider()
		{
			// A new PageReport and provider are created on every call, and nothing is cached
			// between lookups.
			return new DesignerSerializationProvider(new PageReport());
		}

		private static IComponentSerializationService GetSerializationService(System.Type type)
		{
			if (!(GetSerializationProvider().GetSerializer(type) is IComponentSerializationService result))
				throw new Exception($"Cannot get serializer for {type.FullName}.");

			return result;
		}

		private static string Encode(string valueToEncode)
		{
			// The text is encoded as UTF-8 and then Base64, so "ab" becomes bytes 0x61 0x62 and
			// then "YWI=". Decode reverses only the Base64 step.
			var bytes = System.Text.Encoding.UTF8.GetBytes(valueToEncode);
			return System.Convert.ToBase64String(bytes);
		}

		private static byte[] Decode(string valueToDecode)
		{
			return System.Convert.FromBase64String(valueToDecode);
		}

		private static string Serialize(ReportItem reportItem)
		{
			var type = reportItem.GetType();
			var serializationService = GetSerializationService(type);

			string xml = string.Empty;
			using (var stream = new MemoryStream())
			{
				serializationService.Serialize(reportItem, stream);
				// The written bytes are read back as UTF-8 text. An empty result means the
				// serializer wrote nothing, and that case throws below.
				xml = System.Text.Encoding.UTF8.GetString(stream.ToArray());
			}

			if (string.IsNullOrEmpty(xml))
				throw new Exception($"Cannot serialize {type.FullName}.");

			return Encode(xml);
		}

		private static ReportItem Deserialize(string serializedData, System.Type reportItemType)
		{
			if (string.IsNullOrEmpty(serializedData))
				throw new ArgumentException("Serialized data cannot be null or empty", nameof(serializedData));
			if (reportItemType == null)
				throw new ArgumentNullException(nameof(reportItemType));

			var serializationService = GetSerializationService(reportItemType);

			// The decoded bytes are the UTF-8 text that Serialize produced, and they are handed
			// straight to the serializer.
			if (!(serializationService.Deserialize(new MemoryStream(Decode(serializedData))) is ReportItem result))
				throw new Exception($"Cannot deserialize {reportItemType.FullName}.");

			return result;
		}

		#endregion

		public static Design.ReportItemStub Convert(ReportItem reportItem)
		{
			if(reportItem == null)
				throw new ArgumentNullException(nameof(reportItem));

			var designerType = MapHelper.GetDesignerType(reportItem);
			var result = new Design.ReportItemStub(designerType)
			{
				Xml = Serialize(reportItem),
			};

			MapHelper.ConvertReportItem(result, reportItem);
			return result;
		}

		public static ReportItem Convert(Design.ReportItemStub stub)
		{
			if(stub == null)
				throw new ArgumentNullException(nameof(stub));

			var type = MapHelper.GetRomSystemType(stub.Type);

			var item = Deserialize(stub.Xml, type);
			MapHelper.ConvertReportItem(item, stub);
			return item;
		}
	}
}

/*
 * Carries any report item through the design model as an opaque stub. Going to the design model,
 * the item is written with the model's component serializer, the output is read as UTF-8 text, and
 * that text is stored Base64-encoded in the stub's Xml. Going back, the text is decoded and read
 * by the serializer for the type the stub names. Shared report-item properties are copied
 * separately by ReportConverter.ConvertReportItem.
 */
using System;
using System.IO;
using System.Text;
using PageReportModel = GrapeCity.QuaveRen.PageReportModel;
using ReportDesignModel = GrapeCity.QuaveRen.Rdl.Json.Design;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
    internal static class ReportItemConverter
    {
        #region Serializer

        /// <summary>
        /// A new provider, whose factory produces a fresh Report, is built on every call, so
        /// nothing is cached here between conversions.
        /// </summary>
        private static PageReportModel.IComponentSerializationProvider GetSerializationProvider()
        {
            return new PageReportModel.DesignerSerializationProvider(() => new PageReportModel.Report());
        }

        private static PageReportModel.IComponentSerializationService GetSerializer(Type type)
        {
            var serializer = GetSerializationProvider().GetSerializer(type) as PageReportModel.IComponentSerializationService;
            // If the provider returns nothing, or an object that does not implement
            // IComponentSerializationService, the conversion ends with an exception naming the
            // type.
            if (serializer == null)
            {
                throw new Exception(string.Format("Cannot get serializer for {0}.", type.FullName));
            }
            return serializer;
        }

        private static string Encode(string normal)
        {
            // For example, the text "ab" becomes the bytes 0x61 0x62 and then "YWI="; Decode
            // reverses only the Base64 step and returns those UTF-8 bytes for the deserializer to
            // read.
            return System.Convert.ToBase64String(Encoding.UTF8.GetBytes(normal));
        }

        private static byte[] Decode(string encoded)
        {
            return System.Convert.FromBase64String(encoded);
        }

        private static string WriteReportItem(PageReportModel.ReportItem item)
        {
            var itemType = item.GetType();
            var serializer = GetSerializer(itemType);

            var serializedData = string.Empty;
            using (var stream = new MemoryStream())
            {
                serializer.Serialize(item, stream);
                // The serializer output is read back as UTF-8 text, and empty output is treated as
                // a failed serialization.
                serializedData = Encoding.UTF8.GetString(stream.ToArray());
            }
            if (string.IsNullOrEmpty(serializedData))
            {
                throw new Exception(string.Format("Cannot serialize {0}.", itemType.FullName));
            }
            return Encode(serializedData);
        }

        private static PageReportModel.ReportItem ReadReportItem(string serializedData, Type reportItemType)
        {
            if (string.IsNullOrEmpty(serializedData))
            {
                throw new ArgumentException("Serialized data cannot be null or empty", "serializedData");
            }
            if (reportItemType == null)
            {
                throw new ArgumentNullException("reportItemType");
            }

            var serializer = GetSerializer(reportItemType);
            // A result that is not a ReportItem is rejected with an exception instead of being
            // returned as null.
            var item = serializer.Deserialize(new MemoryStream(Decode(serializedData))) as PageReportModel.ReportItem;
            if (item == null)
            {
                throw new Exception(string.Format("Cannot deserialize {0}.", reportItemType.FullName));
            }
            return item;
        }

        #endregion

        #region Convert

        public static ReportDesignModel.ReportItemStub Convert(PageReportModel.ReportItem reportItem)
        {
            if (reportItem == null)
            {
                throw new ArgumentNullException("reportItem");
            }

            ReportDesignModel.ReportItemStub stub = new ReportDesignModel.ReportItemStub(ReportConverter.GetDesignerType(reportItem))
            {
                Xml = WriteReportItem(reportItem)
            };
            ReportConverter.ConvertReportItem(stub, reportItem);
            return stub;
        }

        public static PageReportModel.ReportItem Convert(ReportDesignModel.ReportItemStub stub)
        {
            if (stub == null)
            {
                throw new ArgumentNullException("stub");
            }

            var romSystemType = ReportConverter.GetRomSystemType(stub.Type);
            // ConvertReportItem runs after deserialization, so the serialized content does not
            // replace the values it sets on the item.
            var item = ReadReportItem(stub.Xml, romSystemType);
            ReportConverter.ConvertReportItem(item, stub);
            return item;
        }

        #endregion
    }
}

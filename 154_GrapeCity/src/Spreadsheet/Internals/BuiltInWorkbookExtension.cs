/*
 * Handles workbook-level OpenXML extension entries identified by GUID. Create maps a known key to
 * an extension type and falls back to General, and each instance then dispatches import and export
 * by that type. On import it adds calculation feature names to the import context, sets the
 * workbook's compatibility version, builds tabular slicer caches from related package parts, and
 * skips other entries. On export it writes a fixed list of calc features, the compatibility
 * version, and slicer cache references with one new package part per cache, advancing
 * StartRelationshipId so relationship ids continue across calls.
 */
using GrapeCity.CalcEngine;
using GrapeCity.IO.Packaging;
using GrapeCity.Spreadsheet.IO.Exchangeable;
using GrapeCity.Spreadsheet.IO.OpenXml;
using GrapeCity.Spreadsheet.IO.OpenXml.Readers;
using GrapeCity.Spreadsheet.IO.OpenXml.Writers;
using GrapeCity.Spreadsheet.Slicers;
using System;
using System.Xml;

namespace GrapeCity.Spreadsheet.Internals
{
    internal sealed class BuiltInWorkbookExtension : IExtension<Workbook>
    {
        private static readonly Guid PIVOT_CACHES_GUID = new Guid(0x876f7934, 0x8845, 0x4945, 0x97, 0x96, 0x88, 0xd5, 0x15, 0xc7, 0xaa, 0x90);
        internal static readonly Guid SLICER_CACHES_GUID = new Guid(0xbbe1a952, 0xaa13, 0x448e, 0xaa, 0xdc, 0x16, 0x4f, 0x8a, 0x28, 0xa9, 0x91);
        internal static readonly Guid SLICER_CACHES_2010_GUID = new Guid(0x46be6895, 0x7355, 0x4a93, 0xb0, 0x0e, 0x2c, 0x35, 0x13, 0x35, 0xb9, 0xc9);
        private static readonly Guid WORKBOOK_PR_GUID = new Guid(0x79f54976, 0x1da5, 0x4618, 0xb1, 0x47, 0xac, 0xde, 0x4b, 0x95, 0x3a, 0x38);
        private static readonly Guid PIVOT_CACHES_2_GUID = new Guid(0x841e416b, 0x1ef1, 0x43b6, 0xab, 0x56, 0x02, 0xd3, 0x71, 0x02, 0xcb, 0xd5);
        private static readonly Guid PIVOT_TABLE_REFERENCES_GUID = new Guid(0x983426d0, 0x5260, 0x488c, 0x97, 0x60, 0x48, 0xf4, 0xb6, 0xac, 0x55, 0xf4);
        private static readonly Guid TIMELINE_CACHE_PIVOT_CACHES_GUID = new Guid(0xa2cb5862, 0x8e78, 0x49c6, 0x8d, 0x9d, 0xaf, 0x26, 0xe2, 0x6a, 0xdb, 0x89);
        private static readonly Guid TIMELINE_CACHE_REFS_GUID = new Guid(0xd0ca8ca8, 0x9f24, 0x4464, 0xbf, 0x8e, 0x62, 0x21, 0x9d, 0xcf, 0x47, 0xf9);
        private static readonly Guid WORKBOOK_PR_2_GUID = new Guid(0x140a7094, 0x0e35, 0x4892, 0x84, 0x32, 0xc4, 0xd2, 0xe5, 0x7e, 0xde, 0xb5);
        private static readonly Guid DATA_MODEL_GUID = new Guid(0xfce2ad5d, 0xf65c, 0x4fa6, 0xa0, 0x56, 0x5c, 0x36, 0xa1, 0x76, 0x7c, 0x68);
        private static readonly Guid CALC_FEATURES_GUID = new Guid(0xb58b0392, 0x4f1f, 0x4190, 0xbb, 0x64, 0x5d, 0xf3, 0x57, 0x1d, 0xce, 0x5f);
        internal static readonly Guid BUILTIN_WORKBOOK_GUID = new Guid(0x68f71cd5, 0xc0cc, 0x4653, 0xb4, 0x58, 0x4f, 0x17, 0xe0, 0x03, 0x65, 0xfa);
        private static readonly Guid WORKBOOK_COMPATIBILITY_VERSION = new Guid(0xd14903ea, 0x33c4, 0x47f7, 0x8f, 5, 0x34, 0x74, 0xc5, 0x4b, 0xe1, 7);

        /// <summary>
        /// Fixed at construction; Key, IsAttachable, IsRequiredExport and both the import and
        /// export dispatch switch on it.
        /// </summary>
        private BuiltInWorkbookExtensions _extensionType;

        internal BuiltInWorkbookExtension(BuiltInWorkbookExtensions extensionType)
        {
            _extensionType = extensionType;
        }

        /// <summary>
        /// Compares the key against four known GUIDs. Any other key yields General, whose Key
        /// reports BUILTIN_WORKBOOK_GUID rather than the key that was passed in.
        /// </summary>
        public static BuiltInWorkbookExtension Create(Guid key)
        {
            if (key.Equals(CALC_FEATURES_GUID))
            {
                return new BuiltInWorkbookExtension(BuiltInWorkbookExtensions.CalcFeatures);
            }
            if (key.Equals(SLICER_CACHES_2010_GUID))
            {
                return new BuiltInWorkbookExtension(BuiltInWorkbookExtensions.SlicerCaches2010);
            }
            if (key.Equals(SLICER_CACHES_GUID))
            {
                return new BuiltInWorkbookExtension(BuiltInWorkbookExtensions.SlicerCaches);
            }
            if (key.Equals(WORKBOOK_COMPATIBILITY_VERSION))
            {
                return new BuiltInWorkbookExtension(BuiltInWorkbookExtensions.WorkbookCompatibilityVersion);
            }

            return new BuiltInWorkbookExtension(BuiltInWorkbookExtensions.General);
        }

        /// <summary>
        /// True only for the two slicer cache types.
        /// </summary>
        internal bool IsAttachable
        {
            get
            {
                switch (_extensionType)
                {
                    case BuiltInWorkbookExtensions.SlicerCaches:
                    case BuiltInWorkbookExtensions.SlicerCaches2010:
                        return true;
                    default:
                        return false;
                }
            }
        }

        internal BuiltInWorkbookExtensions Type => _extensionType;

        public Guid Key
        {
            get
            {
                switch (_extensionType)
                {
                    case BuiltInWorkbookExtensions.SlicerCaches:
                        return SLICER_CACHES_GUID;
                    case BuiltInWorkbookExtensions.SlicerCaches2010:
                        return SLICER_CACHES_2010_GUID;
                    case BuiltInWorkbookExtensions.CalcFeatures:
                        return CALC_FEATURES_GUID;
                    case BuiltInWorkbookExtensions.WorkbookCompatibilityVersion:
                        return WORKBOOK_COMPATIBILITY_VERSION;
                    default:
                        return BUILTIN_WORKBOOK_GUID;
                }
            }
        }

        /// <summary>
        /// First relationship number used by ExportSlicerCaches2010, which leaves it one past the
        /// last id it assigned.
        /// </summary>
        public int StartRelationshipId { get; internal set; }

        public void Attach(Workbook owner)
        {
        }

        public void Detach(Workbook owner)
        {
        }

        public void ExportExtensionData(XmlWriter writer, ExportContext context, IExtensibleObject<Workbook> extensibleObject, Guid key)
        {
        }

        /// <summary>
        /// SlicerCaches entries are skipped like unknown ones, and only the 2010 slicer entry
        /// builds slicer caches. The compatibility and 2010 slicer cases cast extensibleObject to
        /// Workbook.
        /// </summary>
        public void ImportExtensionData(XmlReader reader, PackagePart packagePart, ImportContext context, IExtensibleObject<Workbook> extensibleObject, Guid key)
        {
            switch (_extensionType)
            {
                case BuiltInWorkbookExtensions.SlicerCaches:
                    //Ignore
                    OpenXmlHelper.IgnoreReadingElement(reader);
                    break;
                case BuiltInWorkbookExtensions.SlicerCaches2010:
                    ReadSlicerCaches(reader, packagePart, context, (Workbook)extensibleObject);
                    break;
                case BuiltInWorkbookExtensions.CalcFeatures:
                    ReadCalcFeatures(reader, context);
                    break;
                case BuiltInWorkbookExtensions.WorkbookCompatibilityVersion:
                    ReadWorkbookCompatibilityVersion(reader, (Workbook)extensibleObject);
                    break;
                default:
                    //just ignore all
                    OpenXmlHelper.IgnoreReadingElement(reader);
                    break;
            }
        }

        private void ReadWorkbookCompatibilityVersion(XmlReader reader, Workbook workbook)
        {
            // Read before moving to the attributes, because after that the reader sits on an
            // attribute node rather than on the element.
            var isEmpty = reader.IsEmptyElement;

            if (reader.MoveToFirstAttribute())
            {
                do
                {
                    var localName = reader.LocalName;

                    if (localName == "setVersion")
                    {
                        // int.Parse throws on a non-integer value, and the number is cast straight
                        // to WorkbookCompatibility.
                        workbook.Compatibility = (WorkbookCompatibility)int.Parse(reader.Value);
                    }
                }
                while(reader.MoveToNextAttribute());
            }

            // Only a non-empty element has content left to skip; an empty one has nothing more to
            // consume.
            if (!isEmpty)
            {
                OpenXmlHelper.IgnoreReadingElement(reader);
            }
        }

        /// <summary>
        /// Maps each of the seven names that ExportCalcFeatures writes to its flag. Unknown or null
        /// names give None, which leaves a combined set unchanged when OR-ed in.
        /// </summary>
        internal static _CalcFeatures GetCalcFeature(string name)
        {
            switch (name)
            {
                case "microsoft.com:RD":
                    return _CalcFeatures.RichData;
                case "microsoft.com:Single":
                    return _CalcFeatures.Single;
                case "microsoft.com:FV":
                    return _CalcFeatures.FieldValue;
                case "microsoft.com:CNMTM":
                    return _CalcFeatures.CNMTM;
                case "microsoft.com:LET_WF":
                    return _CalcFeatures.LET_WF;
                case "microsoft.com:LAMBDA_WF":
                    return _CalcFeatures.LAMBDA_WF;
                case "microsoft.com:ARRAYTEXT_WF":
                    return _CalcFeatures.ARRAYTEXT_WF;
            }
            return _CalcFeatures.None;
        }

        private void ReadCalcFeatures(XmlReader reader, ImportContext context)
        {
            // Starts from the context's current flags so features accumulate, and writes the
            // result back once after the loop.
            var calcFeatures = context.CalcFeatures;
            // Walks the child elements; the loop ends at the first node that is not an element,
            // such as the closing calcFeatures tag.
            while (reader.Read() && reader.NodeType == XmlNodeType.Element)
            {
                var isEmpty = reader.IsEmptyElement;

                if (reader.LocalName == "feature")
                {
                    var name = reader.GetAttribute("name");
                    calcFeatures |= GetCalcFeature(name);
                }

                // Skips the content of a non-empty child so the next Read lands on its sibling.
                if (!isEmpty)
                {
                    OpenXmlHelper.IgnoreReadingElement(reader);
                }
            }
            context.CalcFeatures = calcFeatures;
        }

        /// <summary>
        /// Only three types write anything here; SlicerCaches and General produce no output.
        /// </summary>
        public void ExportExtensionData(XmlWriter writer, ExportContext context, PackagePart packagePart, Workbook workbook)
        {
            switch (_extensionType)
            {
                case BuiltInWorkbookExtensions.CalcFeatures:
                    ExportCalcFeatures(writer);
                    break;
                case BuiltInWorkbookExtensions.SlicerCaches:
                    break;
                case BuiltInWorkbookExtensions.SlicerCaches2010:
                    ExportSlicerCaches2010(writer, context, packagePart, workbook);
                    break;
                case BuiltInWorkbookExtensions.WorkbookCompatibilityVersion:
                    ExportWorkbookCompatibilityVersion(writer, workbook);
                    break;
            }
        }

        private void ExportWorkbookCompatibilityVersion(XmlWriter writer, Workbook workbook)
        {
            // Writes the version element inside an ext whose uri is a fixed literal rather than a
            // value taken from the GUID fields.
            writer.WriteStartElement("ext");
            writer.WriteAttributeString("xmlns", "xlwcv", null, "http://schemas.microsoft.com/office/spreadsheetml/2024/workbookCompatibilityVersion");
            writer.WriteAttributeString("uri", "{D14903EA-33C4-47F7-8F05-3474C54BE107}");
            writer.WriteStartElement("xlwcv", "version", null);
            // Written as the enum's integer value, the same form that
            // ReadWorkbookCompatibilityVersion parses back.
            writer.WriteAttributeString("setVersion", ((int)workbook.Compatibility).ToString());
            writer.WriteEndElement();
            writer.WriteEndElement();
        }

        private void ExportSlicerCaches2010(XmlWriter writer, ExportContext context, PackagePart packagePart, Workbook workbook)
        {
            // Writes nothing at all, not even the ext element, when the workbook has no slicer
            // cache collection or the collection is empty.
            SlicerCaches slicerCaches = workbook._slicerCaches;
            if (slicerCaches == null)
            {
                return;
            }
            int count = slicerCaches.Count;
            if (count == 0)
            {
                return;
            }
            var package = packagePart.Package;
            var slicerCacheWriter = new SlicerCacheWriter();
            var CultureInfo = SpreadsheetHelper.InvariantCultureInfo;
            // Each cache uses one relationship number. With StartRelationshipId 5 and two caches,
            // the references are rId5 and rId6, the parts are slicerCache1.xml and
            // slicerCache2.xml, and StartRelationshipId ends at 7.
            var relationshipId = StartRelationshipId;

            writer.WriteStartElement("ext");

            // Chooses the x15 wrapper with the 2010 GUID or the x14 wrapper with the older GUID.
            // The x14 namespace is declared in both cases so the slicerCache children can use that
            // prefix.
            if (_extensionType == BuiltInWorkbookExtensions.SlicerCaches2010)
            {
                writer.WriteAttributeString("uri", OpenXmlHelper.ToString(SLICER_CACHES_2010_GUID, false));
                writer.WriteAttributeString("xmlns", "x15", null, "http://schemas.microsoft.com/office/spreadsheetml/2010/11/main");
                writer.WriteStartElement("x15", "slicerCaches", null);
                writer.WriteAttributeString("xmlns", "x14", null, "http://schemas.microsoft.com/office/spreadsheetml/2009/9/main");
            }
            else
            {
                writer.WriteAttributeString("uri", OpenXmlHelper.ToString(SLICER_CACHES_GUID, false));
                writer.WriteAttributeString("xmlns", "x14", null, "http://schemas.microsoft.com/office/spreadsheetml/2009/9/main");
                writer.WriteStartElement("x14", "slicerCaches", null);
            }

            for (var i = 0; i != count; i++)
            {
                // Part names follow the 1-based position in the collection, independent of the
                // relationship numbers.
                var id = (i + 1).ToString(CultureInfo);
                var relId = "rId" + relationshipId.ToString(CultureInfo);
                relationshipId++;

                writer.WriteStartElement("x14", "slicerCache", null);
                writer.WriteAttributeString("r", "id", null, relId);
                writer.WriteEndElement();

                // The relationship is created on the workbook part before its target exists; the
                // part is then created and filled by SlicerCacheWriter.
                packagePart.CreateRelationship("slicerCaches/slicerCache" + id + ".xml", TargetMode.Internal, "http://schemas.microsoft.com/office/2007/relationships/slicerCache", relId);

                var part = package.CreatePart(new Uri("/xl/slicerCaches/slicerCache" + id + ".xml", UriKind.Relative), "application/vnd.ms-excel.slicerCache+xml", CompressionOption.Normal);
                slicerCacheWriter.Save(slicerCaches[i], part, context);
            }

            writer.WriteEndElement();  //slicerCaches
            writer.WriteEndElement();  //ext

            // Stored back so the next export that assigns relationship numbers continues after the
            // ones taken here.
            StartRelationshipId = relationshipId;
        }

        /// <summary>
        /// Always lists the same seven features, whatever was read on import.
        /// </summary>
        private void ExportCalcFeatures(XmlWriter writer)
        {
            writer.WriteStartElement("ext");
            writer.WriteAttributeString("xmlns", "xcalcf", null, "http://schemas.microsoft.com/office/spreadsheetml/2018/calcfeatures");
            writer.WriteAttributeString("uri", OpenXmlHelper.ToString(CALC_FEATURES_GUID, false));
            writer.WriteStartElement("xcalcf", "calcFeatures", null);
            writer.WriteStartElement("xcalcf", "feature", null);
            writer.WriteAttributeString("name", "microsoft.com:RD");
            writer.WriteEndElement();
            writer.WriteStartElement("xcalcf", "feature", null);
            writer.WriteAttributeString("name", "microsoft.com:Single");
            writer.WriteEndElement();
            writer.WriteStartElement("xcalcf", "feature", null);
            writer.WriteAttributeString("name", "microsoft.com:FV");
            writer.WriteEndElement();
            writer.WriteStartElement("xcalcf", "feature", null);
            writer.WriteAttributeString("name", "microsoft.com:CNMTM");
            writer.WriteEndElement();
            writer.WriteStartElement("xcalcf", "feature", null);
            writer.WriteAttributeString("name", "microsoft.com:LET_WF");
            writer.WriteEndElement();
            writer.WriteStartElement("xcalcf", "feature", null);
            writer.WriteAttributeString("name", "microsoft.com:LAMBDA_WF");
            writer.WriteEndElement();
            writer.WriteStartElement("xcalcf", "feature", null);
            writer.WriteAttributeString("name", "microsoft.com:ARRAYTEXT_WF");
            writer.WriteEndElement();
            writer.WriteEndElement();
            writer.WriteEndElement();
        }

        private void ReadSlicerCaches(XmlReader reader, PackagePart packagePart, ImportContext context, Workbook workbook)
        {
            /*
             * <x14:slicerCaches xmlns:x14="http://schemas.microsoft.com/office/spreadsheetml/2009/9/main">
             *  <x14:slicerCache r:id="rId2" />
             * </x14:slicerCaches>
             */
            var isEmpty = reader.IsEmptyElement;

            if (!isEmpty)
            {
                // A fresh collection is built for each non-empty slicerCaches element; an empty
                // element creates none.
                var slicerCaches = new SlicerCaches(workbook);
                var package = packagePart.Package;

                // Each child element is one slicerCache reference; the loop ends at the first node
                // that is not an element, the closing slicerCaches tag.
                while (reader.Read() && reader.NodeType == XmlNodeType.Element)
                {
                    //slicerCache
                    isEmpty = reader.IsEmptyElement;

                    // The r:id attribute selects the package part that holds the cache definition,
                    // and the new TabularSlicerCache imports from it before being added.
                    var idRelationshipAttribute = OpenXmlHelper.GetIdRelationshipAttribute(reader);
                    var relationship = PackagePartReaderBase.GetPackagePartFromRelationship(packagePart, idRelationshipAttribute);
                    var slicerCache = new TabularSlicerCache(slicerCaches);
                    slicerCache.Import(relationship, context, workbook);

                    slicerCaches.Add(slicerCache, false);

                    // A non-empty child takes one more Read to step past its end tag before the
                    // next sibling is checked.
                    if (!isEmpty)
                    {
                        reader.Read();
                    }
                }
            }
        }

        /// <summary>
        /// True for types whose underlying enum value is below 4, and for General only when the
        /// export options include Exchangeable.
        /// </summary>
        public bool IsRequiredExport(ExportContext context, Guid key)
        {
            return (int)_extensionType < 4 || (_extensionType == BuiltInWorkbookExtensions.General && (context.Options & ExportOptions.Exchangeable) != 0);
        }
    }
}

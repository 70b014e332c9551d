/*
 * Keeps a workbook's ordered list of rich value structures, each a typed list of named, typed
 * keys, and reads and writes it as the rvStructures XML part. A structure is referred to by its
 * position in the list. A key's position within a structure tells where its value sits in a rich
 * value's data. Load fills the list from the part, records the positions of the error and web
 * image shapes it recognizes, and pulls in web image supporting data once. The Get methods and
 * ErrorDynamicArrayStructureIndex return those recorded positions, or append the matching
 * structure on first use and record it, so repeated calls never append the same shape twice. Save
 * writes the structures back in list order, skipping unsupported ones.
 */
using GrapeCity.CalcEngine;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.IO;
using GrapeCity.Spreadsheet.IO.OpenXml;
using GrapeCity.Spreadsheet.IO.OpenXml.Readers;
using GrapeCity.Spreadsheet.IO.OpenXml.Writers;
using GrapeCity.IO;
using GrapeCity.IO.Packaging;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;

namespace GrapeCity.Spreadsheet.Metadata
{
    /// <summary>
    /// Pairs a key name with the kind of value stored under it; a structure holds these in data
    /// order.
    /// </summary>
    internal struct RichValueKey
    {
        internal string Name;
        internal RichValueValueType ValueType;

        internal RichValueKey(string name, RichValueValueType valueType)
        {
            Name = name;
            ValueType = valueType;
        }
    }

    /// <summary>
    /// Typed, ordered set of keys; the dictionary maps each name to its position in _keys, so the
    /// two are kept in step only by going through Add.
    /// </summary>
    internal struct RichValueStructure
    {
        public RichValueStructureType Type;
        private DynamicArray<RichValueKey> _keys;
        /// <summary>
        /// Ordinal comparison makes lookups case-sensitive: "ImageHeight" and "imageheight" are
        /// different keys.
        /// </summary>
        private Dictionary<string, int> _key2IndexLookup;

        internal RichValueStructure(RichValueStructureType type)
        {
            Type = type;
            _keys = new DynamicArray<RichValueKey>(0);
            _key2IndexLookup = new Dictionary<string, int>(StringComparer.Ordinal);
        }

        internal void Add(RichValueKey richValueKey)
        {
            // The key's index is the count before appending, so the first key gets 0, the second
            // 1, and so on. Dictionary.Add throws on a null or repeated name, and it runs before
            // the append, so a rejected key leaves _keys unchanged.
            _key2IndexLookup.Add(richValueKey.Name, _keys._size);
            _keys.Add(richValueKey);
        }

        internal int GetIndex(string key)
        {
            int index;
            if (_key2IndexLookup.TryGetValue(key, out index) == false)
            {
                // -1 marks an absent key; Load and callers of GetDataIndex test against it.
                return -1;
            }
            return index;
        }

        internal RichValueValueType GetValueType(int index)
        {
            // Reads the backing array without checking index against the key count, so index must
            // come from GetIndex or be below that count.
            return _keys._innerArray[index].ValueType;
        }

        internal RichValueKey[] DumpRichValueKeys(out int count)
        {
            // The returned array is the structure's own storage and can be longer than count; only
            // the first count entries are keys.
            count = _keys._size;
            return _keys._innerArray;
        }
    }

    /// <summary>
    /// Structures are only ever appended here, never removed or reordered, so an index once handed
    /// out keeps naming the same structure.
    /// </summary>
    internal sealed class RichValueStructures
    {
        internal DynamicArray<RichValueStructure> _items;
        /// <summary>
        /// Each cached position is -1 until a structure of that shape is appended by a Get method
        /// or recognized by Load.
        /// </summary>
        private int _errorStructureIndex;
        private int _errorWithSubTypeStructureIndex;
        private int _errorDynamicArrayStructureIndex;
        private int _webImageStructureIndex;
        private int _webImageCustomSizeStructureIndex;
        private int _localImageStructureIndex;
        private int _localImageCustomSizeStructureIndex;
        internal RichValueStructures()
        {
            _items = new DynamicArray<RichValueStructure>(0);
            _webImageStructureIndex = _webImageCustomSizeStructureIndex = _errorStructureIndex = _errorWithSubTypeStructureIndex = _errorDynamicArrayStructureIndex = -1;
            _localImageStructureIndex = _localImageCustomSizeStructureIndex = -1;
        }
        /// <summary>
        /// Position of key in the data of a rich value of the given structure, or -1 when the structure has no such key.
        /// </summary>
        internal int GetDataIndex(int structureIndex, string key)
        {
            // Reads the backing array directly, so structureIndex must be one returned by a Get
            // method or assigned by Load.
            return _items._innerArray[structureIndex].GetIndex(key);
        }

        internal int GetSpillErrorStructureIndex()
        {
            int errorDynamicArrayStructureIndex = _errorDynamicArrayStructureIndex;
            if (errorDynamicArrayStructureIndex == -1)
            {
                // The index is the list count taken before the append, so on an empty list the new
                // structure gets 0. The keys are added alphabetically, giving data indices
                // colOffset 0, errorType 1, rwOffset 2, subType 3.
                _errorDynamicArrayStructureIndex = errorDynamicArrayStructureIndex = _items._size;
                var richValueStructure = new RichValueStructure(RichValueStructureType.Error);
                richValueStructure.Add(new RichValueKey("colOffset", RichValueValueType.Integer));
                richValueStructure.Add(new RichValueKey("errorType", RichValueValueType.Integer));
                richValueStructure.Add(new RichValueKey("rwOffset", RichValueValueType.Integer));
                richValueStructure.Add(new RichValueKey("subType", RichValueValueType.Integer));
                // ErrorDynamicArrayStructureIndex builds the same four keys into the same cached
                // field, so whichever runs first creates the structure and the other reuses it.
                _items.Add(ref richValueStructure);
            }
            return errorDynamicArrayStructureIndex;
        }
        internal int GetWebImageStructureIndex(bool customSize)
        {
            // customSize picks between two separately cached structures that differ only by the
            // ImageHeight and ImageWidth keys.
            int index = customSize ? _webImageCustomSizeStructureIndex : _webImageStructureIndex;
            if (index == -1)
            {
                var richValueStructure = new RichValueStructure(RichValueStructureType.WebImage);
                richValueStructure.Add(new RichValueKey("WebImageIdentifier", RichValueValueType.Integer));
                richValueStructure.Add(new RichValueKey("CalcOrigin", RichValueValueType.Integer));
                richValueStructure.Add(new RichValueKey("ComputedImage", RichValueValueType.Boolean));
                richValueStructure.Add(new RichValueKey("ImageSizing", RichValueValueType.Integer));
                // The position is fixed before the append below; with two structures already in
                // the list it is 2.
                index = _items._size;
                if (customSize)
                {
                    richValueStructure.Add(new RichValueKey("ImageHeight", RichValueValueType.Number));
                    richValueStructure.Add(new RichValueKey("ImageWidth", RichValueValueType.Number));
                    _webImageCustomSizeStructureIndex = index;
                }
                else
                {
                    _webImageStructureIndex = index;
                }
                // Text is added last, so its data index is 4 in the plain shape and 6 in the
                // custom-size shape.
                richValueStructure.Add(new RichValueKey("Text", RichValueValueType.Text));
                _items.Add(ref richValueStructure);
            }
            return index;
        }
        internal int GetLocalImageStructureIndex(bool customSize)
        {
            int index = customSize ? _localImageCustomSizeStructureIndex : _localImageStructureIndex;
            if (index == -1)
            {
                var richValueStructure = new RichValueStructure(RichValueStructureType.LocalImage);
                // Unlike the web image shape this one has no ComputedImage or Text key, so a
                // custom-size local image has five keys with ImageWidth at index 4.
                richValueStructure.Add(new RichValueKey("_rvRel:LocalImageIdentifier", RichValueValueType.Integer));
                richValueStructure.Add(new RichValueKey("CalcOrigin", RichValueValueType.Integer));
                richValueStructure.Add(new RichValueKey("ImageSizing", RichValueValueType.Integer));
                index = _items._size;
                if (customSize)
                {
                    richValueStructure.Add(new RichValueKey("ImageHeight", RichValueValueType.Number));
                    richValueStructure.Add(new RichValueKey("ImageWidth", RichValueValueType.Number));
                    _localImageCustomSizeStructureIndex = index;
                }
                else
                {
                    _localImageStructureIndex = index;
                }
                _items.Add(ref richValueStructure);
            }
            return index;
        }
        internal int GetErrorStructureIndex(bool hasSubType)
        {
            int errorStructureIndex;
            // With a subtype the structure holds errorType at 0 and subType at 1; without one it
            // holds only errorType at 0. Each shape has its own cached field.
            if (hasSubType)
            {
                errorStructureIndex = _errorWithSubTypeStructureIndex;
                if (errorStructureIndex == -1)
                {
                    _errorWithSubTypeStructureIndex = errorStructureIndex = _items._size;
                    var richValueStructure = new RichValueStructure(RichValueStructureType.Error);
                    richValueStructure.Add(new RichValueKey("errorType", RichValueValueType.Integer));
                    richValueStructure.Add(new RichValueKey("subType", RichValueValueType.Integer));
                    _items.Add(ref richValueStructure);
                }
                return errorStructureIndex;
            }
            errorStructureIndex = _errorStructureIndex;
            if (errorStructureIndex == -1)
            {
                _errorStructureIndex = errorStructureIndex = _items._size;
                var richValueStructure = new RichValueStructure(RichValueStructureType.Error);
                richValueStructure.Add(new RichValueKey("errorType", RichValueValueType.Integer));
                _items.Add(ref richValueStructure);
            }
            return errorStructureIndex;
        }
        /// <summary>
        /// Same lazy creation as GetSpillErrorStructureIndex over the same field, so merely reading
        /// this property may append a structure.
        /// </summary>
        internal int ErrorDynamicArrayStructureIndex
        {
            get
            {
                int index = _errorDynamicArrayStructureIndex;
                if (index == -1)
                {
                    _errorDynamicArrayStructureIndex = index = _items._size;
                    var richValueStructure = new RichValueStructure(RichValueStructureType.Error);
                    richValueStructure.Add(new RichValueKey("colOffset", RichValueValueType.Integer));
                    richValueStructure.Add(new RichValueKey("errorType", RichValueValueType.Integer));
                    richValueStructure.Add(new RichValueKey("rwOffset", RichValueValueType.Integer));
                    richValueStructure.Add(new RichValueKey("subType", RichValueValueType.Integer));
                    _items.Add(ref richValueStructure);
                }
                return index;
            }
        }
        /// <summary>
        /// Each structure read is appended, and its index is the list count at that moment, so on a
        /// fresh object the indices equal the structures' positions in the part.
        /// </summary>
        internal void Load(PackagePart workbookPackagePart, PackagePart rvsPackagePart, ImportContext context)
        {
            CultureInfo invariantCultureInfo = SpreadsheetHelper.InvariantCultureInfo;
            bool webImagesSrdImported = false;
            using (XmlReader reader = PackagePartReaderBase.GetReader(rvsPackagePart, true, false))
            {
                if (!reader.IsEmptyElement)
                {
                    // Each pass handles one child element of the root; the loop ends at the first
                    // node that is not an element, normally the root's closing tag.
                    while (reader.Read() && reader.NodeType == System.Xml.XmlNodeType.Element)
                    {
                        RichValueStructureType type;
                        // A t value absent from the map gives Unsupported; the structure is still
                        // read and appended, so later structures keep their positions.
                        if (SwitchMapper.RichValueStructureTypeMap.TryGetValue(reader.GetAttribute("t"), out type) == false)
                        {
                            type = RichValueStructureType.Unsupported;
                        }
                        var richValueStructure = new RichValueStructure(type);
                        // Reads key elements until the parent's closing tag, which this Read
                        // consumes, so the outer Read moves on to the next structure.
                        while (reader.Read() && reader.NodeType == System.Xml.XmlNodeType.Element)
                        {
                            bool isEmptyElement = reader.IsEmptyElement;
                            string name = null;
                            // Number is the fallback when the key has no t attribute or its code
                            // starts with an unlisted letter.
                            RichValueValueType valueType = RichValueValueType.Number;
                            // Attributes are matched only by the first letter of their local name:
                            // n gives the key name, t its value type, and any other attribute is
                            // ignored.
                            reader.MoveToFirstAttribute();
                            do
                            {
                                switch (reader.LocalName[0])
                                {
                                    case 'n':
                                        name = reader.Value;
                                        break;
                                    case 't':
                                        string typeName = reader.Value;
                                        switch (typeName[0])
                                        {
                                            case 'd':
                                                valueType = RichValueValueType.Number;
                                                break;
                                            case 'i':
                                                valueType = RichValueValueType.Integer;
                                                break;
                                            case 'b':
                                                valueType = RichValueValueType.Boolean;
                                                break;
                                            case 'e':
                                                valueType = RichValueValueType.Error;
                                                break;
                                            case 's':
                                                // A one-letter "s" is text, while a longer code
                                                // starting with s, such as "spb", is a property bag.
                                                valueType = typeName.Length == 1 ? RichValueValueType.Text : RichValueValueType.PropertyBag;
                                                break;
                                            case 'r':
                                                valueType = RichValueValueType.RichValue;
                                                break;
                                            case 'a':
                                                valueType = RichValueValueType.RichArray;
                                                break;
                                        }
                                        break;
                                }
                            }
                            while (reader.MoveToNextAttribute());
                            if (!isEmptyElement)
                            {
                                // Content inside a key element is skipped, so the next Read lands
                                // on the following key or the closing tag.
                                OpenXmlHelper.IgnoreReadingElement(reader);
                            }
                            richValueStructure.Add(new RichValueKey(name, valueType));
                        }
                        // Position this structure takes once it is appended at the end of the loop
                        // body.
                        int index = _items._size;
                        // Only Error and WebImage structures are recorded; LocalImage structures
                        // read here leave their cached positions at -1, so
                        // GetLocalImageStructureIndex later appends its own.
                        switch (type)
                        {
                            case RichValueStructureType.Error:
                                int errorKeyCount;
                                richValueStructure.DumpRichValueKeys(out errorKeyCount);
                                // Error shapes are told apart by key count and one telling key:
                                // four keys with colOffset is the spill error, two with subType
                                // the subtyped error, one key the plain error. Other error shapes
                                // are kept but not cached, so a later Get call appends its own. A
                                // repeated shape overwrites the field, so the last one read wins.
                                if (errorKeyCount == 4 && richValueStructure.GetIndex("colOffset") != -1)
                                {
                                    _errorDynamicArrayStructureIndex = index;
                                }
                                else if (errorKeyCount == 2 && richValueStructure.GetIndex("subType") != -1)
                                {
                                    _errorWithSubTypeStructureIndex = index;
                                }
                                else if (errorKeyCount == 1)
                                {
                                    _errorStructureIndex = index;
                                }
                                break;
                            case RichValueStructureType.WebImage:
                                // ImageHeight appears only in the custom-size shape, as
                                // GetWebImageStructureIndex builds it, so its presence decides the
                                // slot.
                                if (richValueStructure.GetIndex("ImageHeight") != -1)
                                {
                                    _webImageCustomSizeStructureIndex = index;
                                }
                                else
                                {
                                    _webImageStructureIndex = index;
                                }
                                // The supporting data part is read only for the first WebImage
                                // structure, so richData._webImageSrds is filled once.
                                if (!webImagesSrdImported)
                                {
                                    webImagesSrdImported = true;
                                    ImportWebImagesSrd(workbookPackagePart, context);
                                }
                                break;
                        }
                        _items.Add(ref richValueStructure);
                    }
                }
            }
        }

        /// <summary>
        /// Looks up the web image supporting-data part through the workbook part's relationship of
        /// the given type and does nothing if there is none. Each child of that part's root becomes
        /// one WebImageSupportingRichData, appended to richData._webImageSrds in document order.
        /// </summary>
        private void ImportWebImagesSrd(PackagePart workbookPackagePart, ImportContext context)
        {
            var webImagePackagePart = PackagePartReaderBase.GetPackagePartFromRelationshipType(workbookPackagePart, "http://schemas.microsoft.com/office/2020/07/relationships/rdRichValueWebImage");
            if (webImagePackagePart != null)
            {
                var richData = context.Workbook.RichData;
                using (System.Xml.XmlReader reader = PackagePartReaderBase.GetReader(webImagePackagePart, true, false))
                {
                    if (!reader.IsEmptyElement)
                    {
                        while (reader.Read() && reader.NodeType == System.Xml.XmlNodeType.Element)
                        {
                            string address = null;
                            string moreImagesAddress = null;
                            ImageBrush backgroundImage = null;
                            // Each child is resolved through its relationship id before its name
                            // is checked, so every child is expected to carry one; children with
                            // other names are read and ignored.
                            while (reader.Read() && reader.NodeType == System.Xml.XmlNodeType.Element)
                            {
                                string relId = OpenXmlHelper.GetIdRelationshipAttribute(reader);
                                var webImageRelationship = webImagePackagePart.GetRelationship(relId);
                                switch (reader.LocalName)
                                {
                                    case "address":
                                        address = webImageRelationship.TargetUri;
                                        break;
                                    case "moreImagesAddress":
                                        moreImagesAddress = webImageRelationship.TargetUri;
                                        break;
                                    case "blip":
                                        backgroundImage = new ImageBrush();
                                        // The image is imported through the relationship id rather
                                        // than built from the address.
                                        backgroundImage._x.hyperlink.Import(webImagePackagePart, context, relId);
                                        break;
                                }
                            }
                            // Without a blip the brush is built from the address alone; with one,
                            // the address is stored on the imported brush in _x.fontName.
                            if (backgroundImage == null)
                            {
                                backgroundImage = new ImageBrush(address);
                            }
                            else
                            {
                                backgroundImage._x.fontName = address;
                            }
                            var srd = new WebImageSupportingRichData(backgroundImage, moreImagesAddress);
                            richData._webImageSrds.Add(srd);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Writes the root element and one s element per supported structure, with one k element
        /// per key, in list order.
        /// </summary>
        internal void Save(PackagePart rdPackagePart)
        {
            CultureInfo invariantCultureInfo = SpreadsheetHelper.InvariantCultureInfo;
            // Indexed by the integer value of RichValueValueType, so each code must sit at the
            // position of the enum member Load maps it to, such as "spb" for PropertyBag.
            string[] types = { "d", "i", "b", "e", "s", "r", "a", "spb" };
            using (XmlWriter writer = PackagePartWriterBase.GetWriter(rdPackagePart))
            {
                writer.WriteStartDocument(true);
                writer.WriteStartElement("rvStructures", "http://schemas.microsoft.com/office/spreadsheetml/2017/richdata");
                int count = _items._size;
                writer.WriteAttributeString("count", count.ToString(invariantCultureInfo));
                RichValueStructure[] array = _items._innerArray;
                // Indexed by the integer value of RichValueStructureType; Unsupported is skipped
                // before this lookup, so only Error, WebImage and LocalImage reach it.
                string[] types2 = { "_error", "_webimage", "_localImage" };
                for (int i = 0; i != count; i++)
                {
                    int type = (int)(array[i].Type);
                    if (array[i].Type == RichValueStructureType.Unsupported)
                    {
                        continue;
                    }
                    writer.WriteStartElement("s");
                    writer.WriteAttributeString("t", types2[type]);
                    int keyCount;
                    RichValueKey[] richValueKeys = array[i].DumpRichValueKeys(out keyCount);
                    for (int j = 0; j != keyCount; j++)
                    {
                        writer.WriteStartElement("k");
                        writer.WriteAttributeString("n", richValueKeys[j].Name);
                        // Keys are written in stored order, so each key keeps the data index it
                        // had in memory.
                        writer.WriteAttributeString("t", types[(int)richValueKeys[j].ValueType]);
                        writer.WriteEndElement();
                    }
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }
        }
    }
}

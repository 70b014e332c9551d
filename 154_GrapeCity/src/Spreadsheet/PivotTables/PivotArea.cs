/*
 * Holds one pivot area selection and moves it to and from a SpreadsheetML pivotArea element. The
 * selection is made of a field, a position, an axis, an area type, option flags, an offset, and a
 * list of field references that each carry item indexes. Import updates the object from an
 * XmlReader placed on the element. It tells attributes apart by first letter and then by name
 * length, and reads the references child into a new list. Export writes the attributes back,
 * leaving out values equal to the defaults the reader starts from, so option flags survive a round
 * trip. Callers reach references through GetReference and UpdateReference, and renumber their
 * fields with OnUpdateCacheFieldIndex.
 */
using System;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.IO.OpenXml;
using GrapeCity.Spreadsheet.IO.OpenXml.Readers;
using System.Globalization;
using System.Xml;

namespace GrapeCity.Spreadsheet.PivotTables;

internal class PivotArea : ICloneable<PivotArea>
{
    /// <summary>
    /// DataOnly and Outline are on unless the XML clears them. For that reason Export writes
    /// dataOnly and outline only when they are off, and writes every other flag only when it is on.
    /// </summary>
    internal const PivotAreaOptions DEFAULT_OPTIONS = PivotAreaOptions.DataOnly | PivotAreaOptions.Outline;

    internal static PivotArea Default;

    /// <summary>
    /// -1 means the area names no field; Export then leaves out the field attribute.
    /// </summary>
    internal int _field;
    internal int _fieldPosition;
    /// <summary>
    /// Filled from the A1-style offset attribute on import.
    /// </summary>
    internal RangeReference _offset;
    internal PivotFieldOrientation _axis;
    internal PivotAreaType _type;
    internal PivotAreaOptions _options;
    /// <summary>
    /// Each entry is one field reference with its item indexes; only indexes below ReferenceLength
    /// hold live references.
    /// </summary>
    internal DynamicArray<PivotAreaReference> _references;

    /// <summary>
    /// Starts with DataOnly and Outline set and no field; the reference list is not created here.
    /// </summary>
    public PivotArea()
    {
        _options = DEFAULT_OPTIONS;
        _field = -1;
    }

    /// <summary>
    /// Wraps the given array as the reference list; the field stays at -1.
    /// </summary>
    public PivotArea(PivotAreaOptions options, PivotAreaReference[] references)
    {
        _options = options;
        _references = new DynamicArray<PivotAreaReference>(references);
        _field = -1;
    }

    internal int ReferenceLength => _references.Length;

    /// <summary>
    /// Reads straight from the backing array, so the index must be below ReferenceLength to get a
    /// real reference.
    /// </summary>
    internal PivotAreaReference GetReference(int index)
    {
        PivotAreaReference[] array = _references._innerArray;
        return array[index];
    }

    /// <summary>
    /// Writes this area as a pivotArea element, with a references child when there are references.
    /// Numbers are formatted with the invariant culture, so the output does not depend on the
    /// current locale. Attributes come out in the order the code writes them: field, type, flags,
    /// axis, then fieldPosition.
    /// </summary>
    internal void Export(XmlWriter writer)
    {
        CultureInfo invariantCultureInfo = SpreadsheetHelper.InvariantCultureInfo;

        writer.WriteStartElement("pivotArea");
        if (_field >= 0)
        {
            writer.WriteAttributeString("field", _field.ToString(invariantCultureInfo));
        }
        // The type attribute is skipped when _type equals the enum's default value, so that value
        // is recovered only from the reader's default.
        if (_type != default(PivotAreaType))
        {
            switch (_type)
            {
                case PivotAreaType.None:
                    writer.WriteAttributeString("type", "none");
                    break;
                case PivotAreaType.Normal:
                    writer.WriteAttributeString("type", "normal");
                    break;
                case PivotAreaType.All:
                    writer.WriteAttributeString("type", "all");
                    break;
                case PivotAreaType.Origin:
                    writer.WriteAttributeString("type", "origin");
                    break;
                case PivotAreaType.Data:
                    writer.WriteAttributeString("type", "data");
                    break;
                case PivotAreaType.TopRight:
                    writer.WriteAttributeString("type", "topRight");
                    break;
                case PivotAreaType.FieldButton:
                    writer.WriteAttributeString("type", "button");
                    break;
            }
        }

        if (!_options.HasFlag(PivotAreaOptions.DataOnly))
        {
            writer.WriteAttributeString("dataOnly", "0");
        }
        if (_options.HasFlag(PivotAreaOptions.LabelOnly))
        {
            writer.WriteAttributeString("labelOnly", "1");
        }
        if (_options.HasFlag(PivotAreaOptions.GrandRow))
        {
            writer.WriteAttributeString("grandRow", "1");
        }
        if (_options.HasFlag(PivotAreaOptions.GrandCol))
        {
            writer.WriteAttributeString("grandCol", "1");
        }
        if (_options.HasFlag(PivotAreaOptions.CacheIndex))
        {
            writer.WriteAttributeString("cacheIndex", "1");
        }
        if (!_options.HasFlag(PivotAreaOptions.Outline))
        {
            writer.WriteAttributeString("outline", "0");
        }

        _offset.IsEmpty();
        if (_options.HasFlag(PivotAreaOptions.CollapsedLevelsAreSubtotals))
        {
            writer.WriteAttributeString("collapsedLevelsAreSubtotals", "1");
        }

        // Only the column, page, row and data axes produce an axis attribute; any other
        // orientation writes none.
        switch (_axis)
        {
            case PivotFieldOrientation.Column:
                writer.WriteAttributeString("axis", "axisCol");
                break;
            case PivotFieldOrientation.Page:
                writer.WriteAttributeString("axis", "axisPage");
                break;
            case PivotFieldOrientation.Row:
                writer.WriteAttributeString("axis", "axisRow");
                break;
            case PivotFieldOrientation.Data:
                writer.WriteAttributeString("axis", "axisValues");
                break;
        }
        // fieldPosition is written every time, even when it is zero.
        writer.WriteAttributeString("fieldPosition", _fieldPosition.ToString(SpreadsheetHelper.InvariantCultureInfo));

        int length = _references.Length;

        // An empty reference list writes no references element at all.
        if (length > 0)
        {
            writer.WriteStartElement("references");
            // count equals the number of reference elements written below it.
            writer.WriteAttributeString("count", length.ToString(invariantCultureInfo));
            for (int i = 0; i < length; i++)
            {
                PivotAreaReference pivotAreaReference = _references._innerArray[i];
                // The per-reference count is the item index list length, which is also the number
                // of x elements written for that reference.
                int numItemIndex = pivotAreaReference._itemIndexes.Length;
                writer.WriteStartElement("reference");
                // The field is written as unsigned, so a field of -2 appears as 4294967294. Import
                // parses it with ParseUInt32Fast and casts it back to -2.
                writer.WriteAttributeString("field", ((uint)pivotAreaReference._field).ToString(SpreadsheetHelper.InvariantCultureInfo));
                writer.WriteAttributeString("count", numItemIndex.ToString(invariantCultureInfo));
                // References default to Selected, so selected is written only when cleared; each
                // subtotal flag is written only when set.
                if (!pivotAreaReference._options.HasFlag(PivotAreaReferenceOptions.Selected))
                {
                    writer.WriteAttributeString("selected", "0");
                }
                if (pivotAreaReference._options.HasFlag(PivotAreaReferenceOptions.ByPosition))
                {
                    writer.WriteAttributeString("byPosition", "1");
                }
                if (pivotAreaReference._options.HasFlag(PivotAreaReferenceOptions.Relative))
                {
                    writer.WriteAttributeString("relative", "1");
                }
                if (pivotAreaReference._options.HasFlag(PivotAreaReferenceOptions.DefaultSubtotal))
                {
                    writer.WriteAttributeString("defaultSubtotal", "1");
                }
                if (pivotAreaReference._options.HasFlag(PivotAreaReferenceOptions.SumSubtotal))
                {
                    writer.WriteAttributeString("sumSubtotal", "1");
                }
                if (pivotAreaReference._options.HasFlag(PivotAreaReferenceOptions.CountASubtotal))
                {
                    writer.WriteAttributeString("countASubtotal", "1");
                }
                if (pivotAreaReference._options.HasFlag(PivotAreaReferenceOptions.AvgSubtotal))
                {
                    writer.WriteAttributeString("avgSubtotal", "1");
                }
                if (pivotAreaReference._options.HasFlag(PivotAreaReferenceOptions.MaxSubtotal))
                {
                    writer.WriteAttributeString("maxSubtotal", "1");
                }
                if (pivotAreaReference._options.HasFlag(PivotAreaReferenceOptions.MinSubtotal))
                {
                    writer.WriteAttributeString("minSubtotal", "1");
                }
                if (pivotAreaReference._options.HasFlag(PivotAreaReferenceOptions.ProductSubtotal))
                {
                    writer.WriteAttributeString("productSubtotal", "1");
                }
                if (pivotAreaReference._options.HasFlag(PivotAreaReferenceOptions.CountSubtotal))
                {
                    writer.WriteAttributeString("countSubtotal", "1");
                }
                if (pivotAreaReference._options.HasFlag(PivotAreaReferenceOptions.StdDevSubtotal))
                {
                    writer.WriteAttributeString("stdDevSubtotal", "1");
                }
                if (pivotAreaReference._options.HasFlag(PivotAreaReferenceOptions.StdDevPSubtotal))
                {
                    writer.WriteAttributeString("stdDevPSubtotal", "1");
                }
                if (pivotAreaReference._options.HasFlag(PivotAreaReferenceOptions.VarSubtotal))
                {
                    writer.WriteAttributeString("varSubtotal", "1");
                }
                if (pivotAreaReference._options.HasFlag(PivotAreaReferenceOptions.VarPSubtotal))
                {
                    writer.WriteAttributeString("varPSubtotal", "1");
                }

                int[] numAttributes = pivotAreaReference._itemIndexes._innerArray;
                // Each item index becomes one x element with a v attribute, in list order.
                for (int j = 0; j < numItemIndex; j++)
                {
                    writer.WriteStartElement("x");
                    writer.WriteAttributeString("v", numAttributes[j].ToString(invariantCultureInfo));
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }

        writer.WriteEndElement();
    }

    /// <summary>
    /// Reads a pivotArea element with the reader on its start tag and updates this object in place;
    /// absent attributes keep their current values. buffer must hold at least 32767 chars, the
    /// largest count passed to ReadValueChunk. characters must address that same buffer, because
    /// values are read into buffer and parsed through characters. On return the reader is on the
    /// first non-element node after the children, or on the last attribute if the element was
    /// empty.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    internal unsafe void Import(XmlReader reader, char[] buffer, char* characters)
    {
        string localName;
        int valueLength;
        // Taken before moving onto the attributes, since IsEmptyElement describes the element node
        // itself.
        bool isEmptyElement = reader.IsEmptyElement;
        if (reader.MoveToFirstAttribute())
        {
            do
            {
                // Attributes are matched by first letter, then by name length or by a later
                // character where letters collide. Names outside these cases are ignored.
                switch ((localName = reader.LocalName)[0])
                {
                    case 'f':
                        // field has 5 characters; the other f name handled here is fieldPosition.
                        if (localName.Length == 5)
                        {
                            _field = Converter.ParseUInt32AsInt32Fast(
                                characters, reader.ReadValueChunk(buffer, 0, 32767));
                        }
                        else
                        {
                            _fieldPosition = Converter.ParseUInt32AsInt32Fast(
                                characters, reader.ReadValueChunk(buffer, 0, 32767));
                        }
                        break;
                    case 't':
                        // Three characters are enough. none and normal differ at the third
                        // character (n versus r), and the other types differ at the first. Any
                        // unmatched first letter becomes TopRight.
                        reader.ReadValueChunk(buffer, 0, 3);
                        switch (buffer[0])
                        {
                            case 'n':
                                if (buffer[2] == 'n')
                                {
                                    _type = PivotAreaType.None;
                                }
                                else
                                {
                                    _type = PivotAreaType.Normal;
                                }
                                break;
                            case 'd':
                                _type = PivotAreaType.Data;
                                break;
                            case 'a':
                                _type = PivotAreaType.All;
                                break;
                            case 'o':
                                _type = PivotAreaType.Origin;
                                break;
                            case 'b':
                                _type = PivotAreaType.FieldButton;
                                break;
                            default:
                                _type = PivotAreaType.TopRight;
                                break;
                        }
                        break;
                    case 'd':
                        // A boolean counts as true when the value is "1", or when it has four
                        // characters and starts with t or T. OR-ing 0x20 lowercases an ASCII
                        // letter, which is how T matches. Any other value, such as "0" or "false",
                        // clears the flag. The same test is used for every flag below.
                        valueLength = reader.ReadValueChunk(buffer, 0, 5);
                        if ((valueLength == 1 && buffer[0] == '1') ||
                            (valueLength == 4 && (buffer[0] | 0b100000) == 't'))
                        {
                            _options |= PivotAreaOptions.DataOnly;
                        }
                        else
                        {
                            _options &= ~PivotAreaOptions.DataOnly;
                        }
                        break;
                    case 'l':
                        valueLength = reader.ReadValueChunk(buffer, 0, 5);
                        if ((valueLength == 1 && buffer[0] == '1') ||
                            (valueLength == 4 && (buffer[0] | 0b100000) == 't'))
                        {
                            _options |= PivotAreaOptions.LabelOnly;
                        }
                        else
                        {
                            _options &= ~PivotAreaOptions.LabelOnly;
                        }
                        break;
                    case 'g':
                        valueLength = reader.ReadValueChunk(buffer, 0, 5);
                        if ((valueLength == 1 && buffer[0] == '1') ||
                            (valueLength == 4 && (buffer[0] | 0b100000) == 't'))
                        {
                            // grandRow and grandCol differ at index 5, which is R or C.
                            _options |= localName[5] == 'R' ? PivotAreaOptions.GrandRow : PivotAreaOptions.GrandCol;
                        }
                        else
                        {
                            _options &= ~(localName[5] == 'R' ? PivotAreaOptions.GrandRow : PivotAreaOptions.GrandCol);
                        }
                        break;
                    case 'c':
                        valueLength = reader.ReadValueChunk(buffer, 0, 5);
                        if ((valueLength == 1 && buffer[0] == '1') ||
                            (valueLength == 4 && (buffer[0] | 0b100000) == 't'))
                        {
                            // cacheIndex is the 10-character c name; the other c name handled is
                            // collapsedLevelsAreSubtotals.
                            _options |= localName.Length == 10 ? PivotAreaOptions.CacheIndex : PivotAreaOptions.CollapsedLevelsAreSubtotals;
                        }
                        else
                        {
                            _options &= ~(localName.Length == 10 ? PivotAreaOptions.CacheIndex : PivotAreaOptions.CollapsedLevelsAreSubtotals);
                        }
                        break;
                    case 'o':
                        // outline has 7 characters; any other o name is read as the A1 offset.
                        if (localName.Length == 7)
                        {
                            valueLength = reader.ReadValueChunk(buffer, 0, 5);
                            if ((valueLength == 1 && buffer[0] == '1') ||
                                (valueLength == 4 && (buffer[0] | 0b100000) == 't'))
                            {
                                _options |= PivotAreaOptions.Outline;
                            }
                            else
                            {
                                _options &= ~PivotAreaOptions.Outline;
                            }
                        }
                        else
                        {
                            // The parsed range is written straight into _offset through the ref
                            // argument.
                            FormulaEngine.TryParseA1Reference(
                                characters, reader.ReadValueChunk(buffer, 0, 32767), 0, 0, ref _offset);
                        }
                        break;
                    case 'a':
                        _axis = PivotTableReader.ReadPivotTableAxis(reader, buffer);
                        break;
                }
            } while (reader.MoveToNextAttribute());
        }

        // Only a non-empty element has children. They are read one by one until the first node
        // that is not an element, normally the closing tag.
        if (isEmptyElement == false)
        {
            while (reader.Read() && reader.NodeType == XmlNodeType.Element)
            {
                // A child starting with r is taken as the references list; any other child is
                // skipped whole.
                if (reader.LocalName[0] == 'r')
                {
                    int numItemIndexes = 0;
                    int numReferences;
                    // count only sizes the new list, clamped to the range 1 to 256. For example,
                    // 1000 gives 256, and 0 or a missing count gives 1. The number of references
                    // actually read depends only on the child elements.
                    if (reader.MoveToAttribute("count"))
                    {
                        numReferences = Converter.ParseUInt32AsInt32Fast(
                            characters, reader.ReadValueChunk(buffer, 0, 32767));
                    }
                    else
                    {
                        numReferences = 1;
                    }
                    DynamicArray<PivotAreaReference> references = new DynamicArray<PivotAreaReference>(
                        Math.Min(Math.Max(numReferences, 1), 256));

                    // Every child element here is taken as one reference, whatever its name.
                    while (reader.Read() && reader.NodeType == XmlNodeType.Element)
                    {
                        // Each reference starts as a copy of Default, so Selected is on until a
                        // selected attribute clears it.
                        PivotAreaReference pivotRef = PivotAreaReference.Default;
                        isEmptyElement = reader.IsEmptyElement;
                        if (reader.MoveToFirstAttribute())
                        {
                            do
                            {
                                switch ((localName = reader.LocalName)[0])
                                {
                                    case 'f':
                                        // Parsed as unsigned and then cast, so values above
                                        // int.MaxValue come out negative, matching how Export
                                        // writes negative fields.
                                        uint fieldIndex = Converter.ParseUInt32Fast(
                                            characters, reader.ReadValueChunk(buffer, 0, 32767));
                                        pivotRef._field = (int)fieldIndex;
                                        break;
                                    case 'c':

                                        // Among c names, count has 5 characters, countSubtotal 13
                                        // and countASubtotal 14; other lengths are ignored.
                                        switch (localName.Length)
                                        {
                                            case 5:
                                                // numItemIndexes only sizes the item list below and
                                                // does not limit how many x elements are read.
                                                // Because it is declared outside this loop, it
                                                // carries over to later references in the same list
                                                // that have no count.
                                                numItemIndexes = Converter.ParseUInt32AsInt32Fast(
                                                    characters, reader.ReadValueChunk(buffer, 0, 32767));
                                                break;
                                            case 14:// countASubtotal
                                                valueLength = reader.ReadValueChunk(buffer, 0, 5);
                                                if ((valueLength == 1 && buffer[0] == '1') ||
                                                    (valueLength == 4 && (buffer[0] | 0b100000) == 't'))
                                                {
                                                    pivotRef._options |= PivotAreaReferenceOptions.CountASubtotal;
                                                }
                                                else
                                                {
                                                    pivotRef._options &= ~PivotAreaReferenceOptions.CountASubtotal;
                                                }
                                                break;
                                            case 13:// countSubtotal
                                                valueLength = reader.ReadValueChunk(buffer, 0, 5);
                                                if ((valueLength == 1 && buffer[0] == '1') ||
                                                    (valueLength == 4 && (buffer[0] | 0b100000) == 't'))
                                                {
                                                    pivotRef._options |= PivotAreaReferenceOptions.CountSubtotal;
                                                }
                                                else
                                                {
                                                    pivotRef._options &= ~PivotAreaReferenceOptions.CountSubtotal;
                                                }
                                                break;
                                        }
                                        break;
                                    case 's':
                                        valueLength = reader.ReadValueChunk(buffer, 0, 5);
                                        if ((valueLength == 1 && buffer[0] == '1') ||
                                            (valueLength == 4 && (buffer[0] | 0b100000) == 't'))
                                        {
                                            // selected, sumSubtotal and stdDevSubtotal are
                                            // recognised by length, and any other s name is
                                            // treated as stdDevPSubtotal. The same mapping is used
                                            // in the clearing branch.
                                            switch (localName.Length)
                                            {
                                                case 8:// selected
                                                    pivotRef._options |= PivotAreaReferenceOptions.Selected;
                                                    break;
                                                case 11:// sumSubtotal
                                                    pivotRef._options |= PivotAreaReferenceOptions.SumSubtotal;
                                                    break;
                                                case 14:// stdDevSubtotal
                                                    pivotRef._options |= PivotAreaReferenceOptions.StdDevSubtotal;
                                                    break;
                                                default:// stdDevPSubtotal
                                                    pivotRef._options |= PivotAreaReferenceOptions.StdDevPSubtotal;
                                                    break;
                                            }
                                        }
                                        else
                                        {
                                            switch (localName.Length)
                                            {
                                                case 8:// selected
                                                    pivotRef._options &= ~PivotAreaReferenceOptions.Selected;
                                                    break;
                                                case 11:// sumSubtotal
                                                    pivotRef._options &= ~PivotAreaReferenceOptions.SumSubtotal;
                                                    break;
                                                case 14:// stdDevSubtotal
                                                    pivotRef._options &= ~PivotAreaReferenceOptions.StdDevSubtotal;
                                                    break;
                                                default:// stdDevPSubtotal
                                                    pivotRef._options &= ~PivotAreaReferenceOptions.StdDevPSubtotal;
                                                    break;
                                            }
                                        }
                                        break;
                                    case 'b':// byPosition
                                        valueLength = reader.ReadValueChunk(buffer, 0, 5);
                                        if ((valueLength == 1 && buffer[0] == '1') ||
                                            (valueLength == 4 && (buffer[0] | 0b100000) == 't'))
                                        {
                                            pivotRef._options |= PivotAreaReferenceOptions.ByPosition;
                                        }
                                        else
                                        {
                                            pivotRef._options &= ~PivotAreaReferenceOptions.ByPosition;
                                        }
                                        break;
                                    case 'r':// relative
                                        valueLength = reader.ReadValueChunk(buffer, 0, 5);
                                        if ((valueLength == 1 && buffer[0] == '1') ||
                                            (valueLength == 4 && (buffer[0] | 0b100000) == 't'))
                                        {
                                            pivotRef._options |= PivotAreaReferenceOptions.Relative;
                                        }
                                        else
                                        {
                                            pivotRef._options &= ~PivotAreaReferenceOptions.Relative;
                                        }
                                        break;
                                    case 'd':// defaultSubtotal
                                        valueLength = reader.ReadValueChunk(buffer, 0, 5);
                                        if ((valueLength == 1 && buffer[0] == '1') ||
                                            (valueLength == 4 && (buffer[0] | 0b100000) == 't'))
                                        {
                                            pivotRef._options |= PivotAreaReferenceOptions.DefaultSubtotal;
                                        }
                                        else
                                        {
                                            pivotRef._options &= ~PivotAreaReferenceOptions.DefaultSubtotal;
                                        }
                                        break;
                                    case 'a':// avgSubtotal
                                        valueLength = reader.ReadValueChunk(buffer, 0, 5);
                                        if ((valueLength == 1 && buffer[0] == '1') ||
                                            (valueLength == 4 && (buffer[0] | 0b100000) == 't'))
                                        {
                                            pivotRef._options |= PivotAreaReferenceOptions.AvgSubtotal;
                                        }
                                        else
                                        {
                                            pivotRef._options &= ~PivotAreaReferenceOptions.AvgSubtotal;
                                        }
                                        break;
                                    case 'm':// maxSubtotal, minSubtotal
                                        valueLength = reader.ReadValueChunk(buffer, 0, 5);
                                        if ((valueLength == 1 && buffer[0] == '1') ||
                                            (valueLength == 4 && (buffer[0] | 0b100000) == 't'))
                                        {
                                            // maxSubtotal has a at index 1, while minSubtotal has
                                            // i there.
                                            pivotRef._options |= (localName[1] == 'a'
                                                ? PivotAreaReferenceOptions.MaxSubtotal
                                                : PivotAreaReferenceOptions.MinSubtotal);
                                        }
                                        else
                                        {
                                            pivotRef._options &= ~(localName[1] == 'a'
                                                ? PivotAreaReferenceOptions.MaxSubtotal
                                                : PivotAreaReferenceOptions.MinSubtotal);
                                        }
                                        break;
                                    case 'p':// productSubtotal
                                        valueLength = reader.ReadValueChunk(buffer, 0, 5);
                                        if ((valueLength == 1 && buffer[0] == '1') ||
                                            (valueLength == 4 && (buffer[0] | 0b100000) == 't'))
                                        {
                                            pivotRef._options |= PivotAreaReferenceOptions.ProductSubtotal;
                                        }
                                        else
                                        {
                                            pivotRef._options &= ~PivotAreaReferenceOptions.ProductSubtotal;
                                        }
                                        break;
                                    case 'v':// varSubtotal, varPSubtotal
                                        valueLength = reader.ReadValueChunk(buffer, 0, 5);
                                        if ((valueLength == 1 && buffer[0] == '1') ||
                                            (valueLength == 4 && (buffer[0] | 0b100000) == 't'))
                                        {
                                            // varSubtotal has 11 characters and varPSubtotal has
                                            // 12.
                                            pivotRef._options |= (localName.Length == 11
                                                ? PivotAreaReferenceOptions.VarSubtotal
                                                : PivotAreaReferenceOptions.VarPSubtotal);
                                        }
                                        else
                                        {
                                            pivotRef._options &= ~(localName.Length == 11
                                                ? PivotAreaReferenceOptions.VarSubtotal
                                                : PivotAreaReferenceOptions.VarPSubtotal);
                                        }
                                        break;
                                }
                            } while (reader.MoveToNextAttribute());
                        }

                        if (isEmptyElement == false)
                        {
                            // Uses the same 1-to-256 capacity clamp as the reference list.
                            int arrayCapacity = Math.Min(Math.Max(numItemIndexes, 1), 256);
                            DynamicArray<int> itemIndexes = new DynamicArray<int>(arrayCapacity);

                            while (reader.Read() && reader.NodeType == XmlNodeType.Element)
                            {
                                if (reader.LocalName[0] == 'x')
                                {
                                    isEmptyElement = reader.IsEmptyElement;
                                    // The index comes from the x element's first attribute,
                                    // whatever that attribute is named.
                                    reader.MoveToFirstAttribute();
                                    itemIndexes.Add(Converter.ParseUInt32AsInt32Fast(
                                        characters, reader.ReadValueChunk(buffer, 0, 32767)));
                                    // A non-empty x gets one extra Read. That reaches its closing
                                    // tag when x has no inner content, so the loop's next Read
                                    // lands on the following sibling.
                                    if (isEmptyElement == false)
                                    {
                                        reader.Read();
                                    }
                                }
                                else
                                {
                                    OpenXmlHelper.IgnoreReadingElement(reader);
                                }
                            }

                            // A reference element that is empty keeps the item list it copied from
                            // Default.
                            pivotRef._itemIndexes = itemIndexes;
                        }

                        references.Add(pivotRef);
                    }
                    

                    // If a second references element is present, it replaces the list read from
                    // the first.
                    _references = references;
                }
                else
                {
                    OpenXmlHelper.IgnoreReadingElement(reader);
                }
            }
        }
    }

    /// <summary>
    /// Overwrites a slot of the backing array in place; as with GetReference, the index must be
    /// below ReferenceLength.
    /// </summary>
    internal void UpdateReference(int index, PivotAreaReference pivotAreaRef)
    {
        PivotAreaReference[] array = _references._innerArray;
        array[index] = pivotAreaRef;
    }

    /// <summary>
    /// Copies every scalar setting and gives the clone its own reference list holding the same
    /// entries. An area with no references yields a clone with an empty list.
    /// </summary>
    public PivotArea Clone()
    {
        PivotArea pivotArea = new PivotArea();
        pivotArea._axis = _axis;
        pivotArea._field = _field;
        pivotArea._fieldPosition = _fieldPosition;
        pivotArea._offset = _offset;
        pivotArea._options = _options;
        pivotArea._type = _type;
        pivotArea._references = new DynamicArray<PivotAreaReference>(_references._size);
        for (int i = 0; i < _references._size; i++)
        {
            PivotAreaReference _reference = _references._innerArray[i];
            pivotArea._references.Add(_reference);
        }
        return pivotArea;
    }

    /// <summary>
    /// Remaps each reference's field through the new index table. newFieldIndexes must cover every
    /// current non-negative field index, or the lookup throws.
    /// </summary>
    internal void OnUpdateCacheFieldIndex(int[] newFieldIndexes)
    {
        int length = _references.Length;
        for (int i = 0, length2 = length; i < length2; i++)
        {
            PivotAreaReference[] array = _references._innerArray;
            // Negative fields are left alone. For example, with newFieldIndexes {2, 0, 1}, a field
            // of 0 becomes 2 and a field of -2 stays -2.
            if (array[i]._field >= 0)
            {
                array[i]._field = newFieldIndexes[array[i]._field];
            }
        }
    }
}

/// <summary>
/// One field reference inside a pivot area, made of a field number, option flags and a list of item
/// indexes.
/// </summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto)]
internal struct PivotAreaReference
{
    internal const PivotAreaReferenceOptions DEFAULT_OPTIONS = PivotAreaReferenceOptions.Selected;

    internal static PivotAreaReference Default;

    internal int _field;
    internal PivotAreaReferenceOptions _options;
    internal DynamicArray<int> _itemIndexes;

    /// <summary>
    /// Gives Default the Selected flag, so references that Import starts from Default begin
    /// selected. A plain default(PivotAreaReference) has no flags.
    /// </summary>
    static PivotAreaReference()
    {
        Default._options = DEFAULT_OPTIONS;
    }
}

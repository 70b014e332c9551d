/*
 * Converts PDF names, object IDs and content-stream operator descriptions to and from short
 * strings. It also builds a serialization context that applies these converters and gives log and
 * parser types fixed names. Each ValueConverter delegates to a pair of static PdfSerializer
 * methods, one that formats and one that parses. PdfSerializer's constructor registers the
 * converters by type first, then maps each log entry and operation type to its name.
 */
using System;
using System.Globalization;
using GrapeCity.Documents.Pdf.Log;
using GrapeCity.Documents.Pdf.Operators;
using GrapeCity.Documents.Pdf.Parser;
using GrapeCity.Documents.Pdf.Serialization;
using GrapeCity.Documents.Pdf.Spec;

namespace GrapeCity.Documents.OpenType
{
    internal class PdfNameConverter : ValueConverter
    {
        public override bool TryDeserialize(
            SerializationContext context, string s, out object value)
        {
            // TryParseName returns true for every input, so deserialization here never reports
            // failure.
            if (PdfSerializer.TryParseName(s, out PdfName pn))
            {
                value = pn;
                return true;
            }

            value = null;
            return false;
        }

        /// <summary>
        /// value is cast directly to PdfName, so a value of another type throws an invalid cast
        /// exception.
        /// </summary>
        public override string Serialize(SerializationContext context, object value)
        {
            return PdfSerializer.NameToString((PdfName)value);
        }
    }

    internal class PdfObjIDConverter : ValueConverter
    {
        public override bool TryDeserialize(SerializationContext context, string s, out object value)
        {
            if (PdfSerializer.TryParseObjID(s, out PdfObjID po))
            {
                value = po;
                return true;
            }

            value = null;
            return false;
        }

        public override string Serialize(SerializationContext context, object value)
        {
            PdfObjID po = (PdfObjID)value;
            return PdfSerializer.ObjIDToString(po);
        }
    }

    internal class OperatorInfoConverter : ValueConverter
    {
        public override bool TryDeserialize(SerializationContext context, string s, out object value)
        {
            if (PdfSerializer.TryParseOperator(s, out OperatorInfo po))
            {
                value = po;
                return true;
            }

            value = null;
            return false;
        }

        public override string Serialize(SerializationContext context, object value)
        {
            return PdfSerializer.OperatorToString((OperatorInfo)value);
        }
    }

    internal class PdfSerializer : SerializationContext
    {
        public PdfSerializer()
        {
            AddObjectConverter(
                typeof(PdfObjID), new PdfObjIDConverter());

            AddObjectConverter(
                typeof(PdfName), new PdfNameConverter());

            // Predefined names
            AddObjectConverter(
                typeof(PdfName.StdPdfName), new PdfNameConverter());

            AddObjectConverter(
                typeof(OperatorInfo), new OperatorInfoConverter());

            AddType(typeof(GrapeCity.Documents.Pdf.Log.Log), "Log");
            AddType(typeof(LogEntry), "LogEntry");
            AddType(typeof(LogEntryException), "LogEntryException");
            AddType(typeof(LogEntryOperation), "LogEntryOperation");
            AddType(typeof(LogEntryOperationBegin), "LogEntryOperationBegin");
            AddType(typeof(LogEntryOperationEnd), "LogEntryOperationEnd");
            AddType(typeof(LogEntryInvalidPdfObject), "LogEntryInvalidPdfObject");
            AddType(typeof(LogEntryInvalidDictProp), "LogEntryInvalidDictProp");
            AddType(typeof(LogEntryInvalidArrayItem), "LogEntryInvalidArrayItem");
            AddType(typeof(LogEntryContentStreamProcessor), "LogEntryContentStreamProcessor");
            AddType(typeof(LogEntryInvalidObjectContent), "LogEntryInvalidObjectContent");
            AddType(typeof(LogEntryObjectNotImplemented), "LogEntryObjectNotImplemented");
            AddType(typeof(LogEntryOperatorException), "LogEntryOperatorException");
            AddType(typeof(LogEntryParser), "LogEntryParser");
            AddType(typeof(PdfObjectInfo), "PdfObjectInfo");
            // OperationParsePdfObject is registered under the name OperationParseValue, not under
            // its type name.
            AddType(typeof(OperationParsePdfObject), "OperationParseValue");
            AddType(typeof(OperationProcessOperator), "OperationProcessOperator");
        }

        public static string NameToString(PdfName pn)
        {
            return pn.AsString();
        }

        public static bool TryParseName(string s, out PdfName v)
        {
            // Any string becomes a PdfName, with no validation at this point.
            v = new PdfName(s);
            return true;
        }

        public static string ObjIDToString(PdfObjID id)
        {
            // Generation 0 is left out: ID 12 with Gen 0 gives "12", and with Gen 3 gives "12.3".
            // Invariant culture keeps the text independent of the current locale.
            if (id.Gen == 0)
                return id.ID.ToString(CultureInfo.InvariantCulture);

            return id.ID.ToString(CultureInfo.InvariantCulture) + "." + id.Gen.ToString(CultureInfo.InvariantCulture);
        }

        public static bool TryParseObjID(string s, out PdfObjID v)
        {
            // Splitting on '.' gives one part for "12", read as Gen 0, and two parts for "12.3".
            // Three or more parts, as in "1.2.3", fail. Both parts are trimmed; the ID is parsed
            // with NumberStyles.Integer and Gen with NumberStyles.Any.
            string[] ss = s.Split('.');
            if (ss.Length == 1)
            {
                if (int.TryParse(ss[0].Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out int id))
                {
                    v = new PdfObjID(id, 0);
                    return true;
                }
            }
            else if (ss.Length == 2)
            {
                if (int.TryParse(ss[0].Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out int id) &&
                    int.TryParse(ss[1].Trim(), NumberStyles.Any, CultureInfo.InvariantCulture, out int gen))
                {
                    v = new PdfObjID(id, gen);
                    return true;
                }
            }

            // On failure v is the default PdfObjID.
            v = default;
            return false;
        }

        public static string OperatorToString(OperatorInfo po)
        {
            // The format is position, a backslash and the name, plus a backslash and the count
            // when the count is not 0. For example, a name "Tj" with one operand gives the
            // position text followed by \Tj\1.
            if (po.OperandCount == 0)
                return po.Position + @"\" + po.Name;

            return
                po.Position + @"\" + po.Name + @"\" + po.OperandCount.ToString(CultureInfo.InvariantCulture);
        }

        public static bool TryParseOperator(string s, out OperatorInfo v)
        {
            // Two parts mean an operand count of 0, matching what OperatorToString writes for that
            // case. A name that contains a backslash produces extra parts, so parsing fails. The
            // position and the count are trimmed, but the name is kept as is.
            string[] ss = s.Split('\\');
            if (ss.Length == 2)
            {
                if (PdfOperatorPosition.TryParse(ss[0].Trim(), out PdfOperatorPosition positionEnum))
                {
                    v = new OperatorInfo(ss[1], positionEnum, 0);
                    return true;
                }
            }
            else if (ss.Length == 3)
            {
                if (PdfOperatorPosition.TryParse(ss[0].Trim(), out PdfOperatorPosition positionEnum) &&
                    int.TryParse(ss[2].Trim(),
                    NumberStyles.Any, CultureInfo.InvariantCulture,
                    out int operandCount))
                {
                    v = new OperatorInfo(ss[1], positionEnum, operandCount);
                    return true;
                }
            }

            v = default;
            return false;
        }
    }
}

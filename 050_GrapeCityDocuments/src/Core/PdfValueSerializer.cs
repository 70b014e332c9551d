/*
 * Sets up a definition reader for PDF log data: it registers tidy converters for object ids, names
 * and operator infos, and maps each log entry and operation class to a short type name. It also
 * holds the static text formats those converters use. Object ids read as ID or ID.Gen, and
 * operators as position, name and an optional operand count separated by backslashes. Each parser
 * reports malformed text by returning false instead of throwing.
 */
using System;
using System.Linq;
using System.Globalization;
using GrapeCity.Documents.Pdf.Spec;

using GrapeCity.Documents.OpenType;
#pragma warning disable CS1591
namespace GrapeCity.Documents.Core
{
	class PdfValueSerializer : BaseDefReader
	{
		public PdfValueSerializer()
		{
			AddTidy(typeof(PdfObjID), new PdfObjIdConverter());
			AddTidy(typeof(PdfName), new PdfNameConverter());
			// StdPdfName is registered on its own so that standard names use the same converter as
			// ordinary ones.
			AddTidy(typeof(PdfName.StdPdfName), new PdfNameConverter());

			AddTidy(typeof(Pdf.Parser.OperatorInfo), new OperatorInfoConverter());

			AddType(typeof(Pdf.Log.Log), "Log");
			AddType(typeof(Pdf.Log.LogEntry), "LogEntry");
			AddType(typeof(Pdf.Log.LogEntryException), "LogEntryException");
			AddType(typeof(Pdf.Log.LogEntryOperation), "LogEntryOperation");
			AddType(typeof(Pdf.Log.LogEntryOperationBegin), "LogEntryOperationBegin");
			AddType(typeof(Pdf.Log.LogEntryOperationEnd), "LogEntryOperationEnd");
			AddType(typeof(Pdf.Log.LogEntryInvalidPdfObject), "LogEntryInvalidPdfObject");
			AddType(typeof(Pdf.Log.LogEntryInvalidDictProp), "LogEntryInvalidDictProp");
			AddType(typeof(Pdf.Log.LogEntryInvalidArrayItem), "LogEntryInvalidArrayItem");
			AddType(typeof(Pdf.Parser.LogEntryContentStreamProcessor), "LogEntryContentStreamProcessor");
			AddType(typeof(Pdf.Parser.LogEntryInvalidObjectContent), "LogEntryInvalidObjectContent");
			AddType(typeof(Pdf.Parser.LogEntryObjectNotImplemented), "LogEntryObjectNotImplemented");
			AddType(typeof(Pdf.Parser.LogEntryOperatorException), "LogEntryOperatorException");
			AddType(typeof(Pdf.Log.LogEntryParser), "LogEntryParser");
			AddType(typeof(Pdf.Serialization.PdfObjectInfo), "PdfObjectInfo");
			// OperationParsePdfObject is registered as OperationParseValue, so serialised data
			// uses that name and not the class name.
			AddType(typeof(Pdf.Log.OperationParsePdfObject), "OperationParseValue");
			AddType(typeof(Pdf.Parser.OperationProcessOperator), "OperationProcessOperator");
		}

		public static string NameToString( PdfName name )
		{
			return name.AsString();
		}

		public static bool StringToName( string s, out PdfName name )
		{
			// Any string is accepted as a name, so this never fails.
			name = new PdfName(s);
			return true;
		}

		public static string ObjIdToString( PdfObjID id )
		{
			// A generation of 0 is left out: id 12 with gen 0 gives "12", and id 12 with gen 3
			// gives "12.3".
			if (id.Gen == 0)
				return id.ID.ToString(CultureInfo.InvariantCulture);
			return id.ID.ToString(CultureInfo.InvariantCulture) + "." + id.Gen.ToString(CultureInfo.InvariantCulture);
		}

		public static bool StringToObjId( string s, out PdfObjID id )
		{
			// "12.3" parses to id 12 gen 3 and "7" to id 7 gen 0, while a string with two or more
			// dots splits into three or more parts and fails.
			var parts = s.Split(new char[] { '.' });
			if( parts.Length == 1 )
			{
				int iID;
				if (int.TryParse(parts[0].Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out iID))
				{
					id = new PdfObjID(iID, 0);
					return true;
				}
			}
			else if( parts.Length == 2 )
			{
				int iID, iGen;
				if( int.TryParse(parts[0].Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out iID) &&
					int.TryParse(parts[1].Trim(), NumberStyles.Any, CultureInfo.InvariantCulture, out iGen) )
				{
					id = new PdfObjID(iID, iGen);
					return true;
				}
			}
			id = default(PdfObjID);
			return false;
		}

		public static string OperatorToString( Documents.Pdf.Parser.OperatorInfo info )
		{
			// With zero operands the count part is dropped, and a two-part string reads back with
			// a count of 0.
			if( info.OperandCount == 0 )
				return info.Position.ToString() + "\\" + info.Name;
			return info.Position.ToString() + "\\" + info.Name + "\\" + info.OperandCount.ToString(CultureInfo.InvariantCulture);
		}

		public static bool StringToOperator( string s, out Documents.Pdf.Parser.OperatorInfo info )
		{
			var parts = s.Split(new char[] { '\\' });
			// The name part is kept untrimmed, while the position and count are trimmed before
			// parsing.
			if (parts.Length == 2)
			{
				Pdf.Operators.PdfOperatorPosition position;
				if (Pdf.Operators.PdfOperatorPosition.TryParse(parts[0].Trim(), out position))
				{
					info = new Documents.Pdf.Parser.OperatorInfo(parts[1], position, 0);
					return true;
				}
			}
			else if (parts.Length == 3)
			{
				Pdf.Operators.PdfOperatorPosition position;
				int opCount;
				if (Pdf.Operators.PdfOperatorPosition.TryParse(parts[0].Trim(), out position) &&
					int.TryParse(parts[2].Trim(), NumberStyles.Any, CultureInfo.InvariantCulture, out opCount))
				{
					info = new Documents.Pdf.Parser.OperatorInfo(parts[1], position, opCount);
					return true;
				}
			}
			info = default(Documents.Pdf.Parser.OperatorInfo);
			return false;
		}
	}
}

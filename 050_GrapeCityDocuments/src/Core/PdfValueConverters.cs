/*
 * Adapts the static conversions in PdfValueSerializer to ValueConverterBase, with one converter
 * each for PDF names, object ids and operator infos. On a parse failure, deserialising returns
 * false and a null value. Serialising casts the value to the expected type, so a value of another
 * type throws.
 */
using GrapeCity.Documents.Pdf.Spec;

using GrapeCity.Documents.OpenType;
#pragma warning disable CS1591
namespace GrapeCity.Documents.Core
{
	class PdfNameConverter : ValueConverterBase
	{
		public override bool TryDeserialize( BaseDefReader reader, string s, out object value )
		{
			// This branch is always taken, because StringToName accepts any string.
			if (PdfValueSerializer.StringToName(s, out PdfName name))
			{
				value = name;
				return true;
			}
			value = null;
			return false;
		}

		public override string Serialize( BaseDefReader reader, object value )
		{
			return PdfValueSerializer.NameToString((PdfName)value);
		}
	}

	class PdfObjIdConverter : ValueConverterBase
	{
		public override bool TryDeserialize( BaseDefReader reader, string s, out object value )
		{
			if (PdfValueSerializer.StringToObjId(s, out PdfObjID id))
			{
				value = id;
				return true;
			}
			value = null;
			return false;
		}

		public override string Serialize( BaseDefReader reader, object value )
		{
			return PdfValueSerializer.ObjIdToString((PdfObjID)value);
		}
	}

	class OperatorInfoConverter : ValueConverterBase
	{
		public override bool TryDeserialize( BaseDefReader reader, string s, out object value )
		{
			if (PdfValueSerializer.StringToOperator(s, out Pdf.Parser.OperatorInfo info))
			{
				value = info;
				return true;
			}
			value = null;
			return false;
		}

		public override string Serialize( BaseDefReader reader, object value )
		{
			return PdfValueSerializer.OperatorToString((Pdf.Parser.OperatorInfo)value);
		}
	}
}

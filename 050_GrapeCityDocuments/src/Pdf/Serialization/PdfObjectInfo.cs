/*
 * Describes a PDF object in serialised logs by its type name, its text and its object id. The id
 * attribute is emitted only when it is not empty. A null object maps to the shared Null instance,
 * and two infos count as the same only when the base values agree and the ids are equal.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;

using GrapeCity.Documents.Common;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Xmp;

namespace GrapeCity.Documents.Pdf.Serialization
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class PdfObjectInfo : ValueInfo
	{
		[XmlAttribute("ObjID")]
		public readonly PdfObjID ObjID;

		internal PdfObjectInfo() { }

		protected PdfObjectInfo( string type, string value, PdfObjID objID ) : base(type, value)
		{
			ObjID = objID;
		}

		protected bool ShouldSerializeObjID()
		{
			return !ObjID.IsEmpty();
		}

		static public PdfObjectInfo Create( IPdfObject ipo )
		{
			if( ipo == null )
				return Null;
			return new PdfObjectInfo(ipo.GetType().Name, ipo.ToString(), ipo.ObjID);
        }

		public static PdfObjectInfo Null = new PdfObjectInfo(null, null, PdfObjID.Empty);

		public override string ToString()
		{
			// Without a type or an id the base format is used; otherwise the text reads as value,
			// then type and id in parentheses, like "Value (Type, ID:...)".
			if (string.IsNullOrEmpty(Type) || ObjID.IsEmpty())
				return base.ToString();
			return Value + " (" + Type + ", ID:" + ObjID.ToString() + ")";
		}

		public override bool IsSame( ValueInfo other )
		{
			var info = other as PdfObjectInfo;
			if (info == null)
				return false;
			return base.IsSame(other) && (ObjID == info.ObjID);
		}
	}
}

/*
 * Records a PDF object for XML output: its runtime type name, its string form and its object ID,
 * with the ObjID attribute written only when the ID is not empty.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;
using GrapeCity.Documents.Common;
using GrapeCity.Documents.Pdf.Spec;

namespace GrapeCity.Documents.Pdf.Serialization
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    internal class PdfObjectInfo : ValueInfo
    {
        [XmlAttribute("ObjID")] 
        public readonly PdfObjID ObjID;

        internal PdfObjectInfo()
        {
        }
            
        protected PdfObjectInfo(string type, string value, PdfObjID objID) : base(type, value)
        {
            ObjID = objID;
        }

        // ShouldSerializeXxx is the XML serialization mechanism based on naming convention
        // See https://learn.microsoft.com/en-us/previous-versions/dotnet/netframework-4.0/53b8022e(v=vs.100)#conditional-serialization
        protected bool ShouldSerializeObjID()
        {
            return !ObjID.IsEmpty();
        }

        /// <summary>
        /// A null object maps to the shared Null instance instead of a null reference.
        /// </summary>
        public static PdfObjectInfo Create(IPdfObject ipo)
        {
            if (ipo == null)
                return Null;
            return new PdfObjectInfo(ipo.GetType().Name, ipo.ToString(), ipo.ObjID);
        }

        public override string ToString()
        {
            // Falls back to the base text when the type or ID is missing; otherwise the type and
            // ID follow the value in parentheses.
            if (String.IsNullOrEmpty(Type) || ObjID.IsEmpty())
                return base.ToString();
            return Value + " (" + Type + ", ID:" + ObjID.ToString() + ")";
        }

        public override bool IsSame(ValueInfo other)
        {
            // Equal only when the other value is also a PdfObjectInfo, the base fields match and
            // the object IDs are equal.
            return other is PdfObjectInfo poi && base.IsSame(other) && ObjID == poi.ObjID;
        }

        /// <summary>
        /// Hides the base Null so callers get a PdfObjectInfo that has an empty ID.
        /// </summary>
        public new static PdfObjectInfo Null = new PdfObjectInfo(null, null, PdfObjID.Empty);
    }
}

/*
 * Identifies an indirect PDF object by object number and generation, with value equality, an "ID
 * Gen" text form and parsing of that form.
 */
using System;
using System.Runtime.CompilerServices;

namespace GrapeCity.Documents.Pdf.Spec
{
    public struct PdfObjID : IEquatable<PdfObjID>
    {
        /// <summary>
        /// Default value with ID 0 and Gen 0, which IsEmpty reports as empty.
        /// </summary>
        public static readonly PdfObjID Empty;

        public int ID;
        public int Gen;

        public PdfObjID(int objID, int gen)
        {
            this.ID = objID;
            this.Gen = gen;
        }

        /// <summary>
        /// Any non-positive ID counts as empty whatever Gen is, so ID -1 is empty too.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public bool IsEmpty()
        {
            return this.ID <= 0;
        }

        public bool Equals(PdfObjID other)
        {
            return this.ID == other.ID && this.Gen == other.Gen;
        }

        public override bool Equals(object? obj)
        {
            if (obj is PdfObjID)
                return this == (PdfObjID)obj;
            return false;
        }

        public override int GetHashCode()
        {
            // ID goes into the upper bits and the low byte of Gen into the bottom byte; e.g. ID
            // 12, Gen 3 gives 12*256 + 3 = 3075. Gens that differ only above 255 share a hash, and
            // Equals still tells them apart.
            return (this.ID << 8) | (this.Gen & 0xFF);
        }

        public override string ToString()
        {
            return this.ID.ToString() + " " + this.Gen.ToString();
        }

        public static bool TryParse(string s, out PdfObjID value)
        {
            value = Empty;
            if (string.IsNullOrEmpty(s))
                return false;
            // Needs exactly one space: "12 0" gives ID 12, Gen 0, while "12  0" splits into three
            // parts and fails.
            string[] parts = s.Split(new char[] { ' ' });
            if (parts.Length != 2)
                return false;
            return int.TryParse(parts[0].Trim(), out value.ID) && int.TryParse(parts[1].Trim(), out value.Gen);
        }

        public static bool operator ==(PdfObjID v1, PdfObjID v2)
        {
            return v1.ID == v2.ID && v1.Gen == v2.Gen;
        }

        public static bool operator !=(PdfObjID v1, PdfObjID v2)
        {
            return !(v1 == v2);
        }
    }
}

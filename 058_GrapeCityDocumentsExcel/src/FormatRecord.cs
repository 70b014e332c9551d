/*
 * A style record that pairs an optional CellFormat3 with a name, hidden and locked values,
 * per-part apply switches (all on by default) and resource ids that default to -1.
 */
namespace GrapeCity.Documents.Excel
{
    internal class FormatRecord
    {
        public CellFormat3 Format;
        public bool IsHidden;
        public bool IsLocked;
        public string Name;

        public bool ApplyNumberFormat = true;
        public bool ApplyFont = true;
        public bool ApplyFill = true;
        public bool ApplyBorder = true;
        public bool ApplyAlignment = true;
        public bool ApplyProtection = true;
        public int NumberFormatId = -1;
        public int BorderId = -1;
        public int FillId = -1;

        public FormatRecord()
        {

        }

        /// <summary>
        /// Deep-copies Format through Clone when present; every other field is copied by value.
        /// </summary>
        public FormatRecord Copy()
        {
            FormatRecord ret = new FormatRecord();
            if (Format != null)
                ret.Format = Format.Clone();
            ret.ApplyNumberFormat = ApplyNumberFormat;
            ret.ApplyFont = ApplyFont;
            ret.ApplyFill = ApplyFill;
            ret.ApplyBorder = ApplyBorder;
            ret.ApplyAlignment = ApplyAlignment;
            ret.ApplyProtection = ApplyProtection;
            ret.NumberFormatId = NumberFormatId;
            ret.IsHidden = IsHidden;
            ret.IsLocked = IsLocked;
            ret.Name = Name;
            ret.BorderId = BorderId;
            ret.FillId = FillId;
            return ret;
        }
    }
}

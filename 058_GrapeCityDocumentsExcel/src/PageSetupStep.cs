/*
 * Writes the sheetProtection element from the sheet's ProtectionOptions; when IsDefault is true
 * the element gets no attributes at all. When hashing is in use, the stored Password is written if
 * it is present; otherwise the algorithm, hash, salt and spin count are written. Each of the
 * remaining attributes is driven by one boolean, and the attributes appear in a fixed order.
 */
namespace GrapeCity.Documents.Excel
{
    internal class PageSetupStep : XmlPart
    {
        private readonly ProtectionOptions protection;
        private readonly bool usePivotSheetProtection;

        /// <summary>
        /// The sheet and its Protection must be non-null, since both are read here without checks.
        /// </summary>
        public PageSetupStep(Worksheet3 sheet) : base("sheetProtection")
        {
            this.protection = sheet.Protection;
            this.usePivotSheetProtection = sheet.Protection.PasswordHashed; // "UsePivotSheetProtection": the flag SheetProtectionReader sets from this same sheet="1" (and for chart sheets)
        }

        public override void WriteAttributes(XmlWriterBase writer)
        {
            if (!this.protection.IsDefault)
            {
                // sheet="1" is written when either condition holds; neither alone is required.
                if (this.protection.AllowSelectLockedCells || this.usePivotSheetProtection)
                {
                    writer.WriteAttribute("sheet", "1");
                }
                // When UsePasswordHash is false, neither branch runs and no password data is
                // written.
                if (this.protection.UsePasswordHash)
                {
                    // A non-empty Password takes precedence, and the four hash attributes are
                    // written only when it is empty.
                    if (!string.IsNullOrEmpty(this.protection.Password))
                    {
                        writer.WriteAttribute("password", this.protection.Password);
                    }
                    else
                    {
                        writer.WriteAttribute("algorithmName", this.protection.HashAlgorithm);
                        writer.WriteAttribute("hashValue", this.protection.PasswordHash);
                        writer.WriteAttribute("saltValue", this.protection.Salt);
                        writer.WriteAttribute("spinCount", this.protection.Iterations.ToString());
                    }
                }
                // The four checks from here write "1" when their flag is false.
                if (!this.protection.LockCells)
                {
                    writer.WriteAttribute("selectLockedCells", "1");
                }
                if (!this.protection.LockWindows)
                {
                    writer.WriteAttribute("selectUnlockedCells", "1");
                }
                if (!this.protection.AllowSelectUnlockedCells)
                {
                    writer.WriteAttribute("objects", "1");
                }
                if (!this.protection.AllowFormatCells)
                {
                    writer.WriteAttribute("scenarios", "1");
                }
                // From here on, each flag writes its attribute as "0" when the flag is true and
                // nothing when it is false.
                if (this.protection.AllowFormatColumns)
                {
                    writer.WriteAttribute("formatCells", "0");
                }
                if (this.protection.AllowFormatRows)
                {
                    writer.WriteAttribute("formatColumns", "0");
                }
                if (this.protection.AllowInsertColumns)
                {
                    writer.WriteAttribute("formatRows", "0");
                }
                if (this.protection.AllowInsertRows)
                {
                    writer.WriteAttribute("insertColumns", "0");
                }
                if (this.protection.AllowInsertHyperlinks)
                {
                    writer.WriteAttribute("insertRows", "0");
                }
                if (this.protection.AllowDeleteColumns)
                {
                    writer.WriteAttribute("insertHyperlinks", "0");
                }
                if (this.protection.AllowDeleteRows)
                {
                    writer.WriteAttribute("deleteColumns", "0");
                }
                if (this.protection.AllowSort)
                {
                    writer.WriteAttribute("deleteRows", "0");
                }
                if (this.protection.AllowFilter)
                {
                    writer.WriteAttribute("sort", "0");
                }
                if (this.protection.AllowPivotTables)
                {
                    writer.WriteAttribute("autoFilter", "0");
                }
                if (this.protection.AllowEditObjects)
                {
                    writer.WriteAttribute("pivotTables", "0");
                }
                if (this.protection.AllowEditRanges)
                {
                    writer.WriteAttribute("allowDragInsertColumns", "0");
                }
                if (this.protection.AllowEditScenarios)
                {
                    writer.WriteAttribute("allowDragInsertRows", "0");
                }
                if (this.protection.AllowAutoFilter)
                {
                    writer.WriteAttribute("allowResizeRows", "0");
                }
                if (this.protection.AllowPasswordChange)
                {
                    writer.WriteAttribute("allowResizeColumns", "0");
                }
                if (this.protection.AllowSelectObjects)
                {
                    writer.WriteAttribute("allowOutlineRows", "0");
                }
                if (this.protection.AllowFormatting)
                {
                    writer.WriteAttribute("allowOutlineColumns", "0");
                }
            }
        }
    }
}

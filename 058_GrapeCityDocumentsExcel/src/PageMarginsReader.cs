/*
 * Reads the pageMargins part: the six margin values go into a new PageMargins, and some extra
 * flags go into the worksheet's PageSetup.Setup object. The constructor creates Setup when it is
 * missing, so that object is shared with PageSetupReader whichever of the two runs first.
 * OnAfterLoad assigns the margins to PageSetup.HeaderFooter2.
 */
namespace GrapeCity.Documents.Excel
{
    using GrapeCity.Documents.Excel.Reader;
    using System;

    internal class PageMarginsReader : JsonPartReader
    {
        private readonly Worksheet3 worksheet;
        private PageMargins margins;
        private PageSetup pageSetup;

        public PageMarginsReader(Worksheet3 data)
        {
            // Setup is ensured in the constructor, not in OnBeforeLoad, and an existing instance
            // made by another reader is reused.
            if (data.PageSetup.Setup == null)
            {
                data.PageSetup.Setup = new PageSetup();
            }
            this.pageSetup = data.PageSetup.Setup;
            this.worksheet = data;
            this.PartName = "pageMargins";
            this.Index = 2;
        }

        public override void OnBeforeLoad()
        {
            // A new margins object is made per load, so values from an earlier load do not carry
            // over.
            this.margins = new PageMargins();
        }

        public override void ReadUnknownProperty(JsonReaderBase reader)
        {
            // Names are matched exactly, and each reads a double.
            string name = reader.ReadRaw() as string;
            if (name == "left")
            {
                this.margins.Left = reader.ReadDouble();
            }
            else if (name == "right")
            {
                this.margins.Right = reader.ReadDouble();
            }
            else if (name == "top")
            {
                this.margins.Top = reader.ReadDouble();
            }
            else if (name == "bottom")
            {
                this.margins.Bottom = reader.ReadDouble();
            }
            else if (name == "header")
            {
                this.margins.Header = reader.ReadDouble();
            }
            else if (name == "footer")
            {
                this.margins.Footer = reader.ReadDouble();
            }
        }

        public override void ReadUnmatchedProperty(JsonReaderBase reader)
        {
            // Names are matched by substring with Contains, so a prefixed name such as "x:useMax"
            // still matches; the checks run in order and the first match wins.
            string str = reader.ReadRaw() as string;
            if (str.Contains("bestFitRows"))
            {
                this.pageSetup.useFirstPageNumber = reader.ReadBool();
            }
            else if (str.Contains("bestFitColumns"))
            {
                this.pageSetup.fitToPage = reader.ReadBool();
            }
            else if (str.Contains("showBorder"))
            {
                this.pageSetup.printGridlines = reader.ReadBool();
            }
            else if (str.Contains("useMax"))
            {
                this.pageSetup.printHeadings = reader.ReadBool();
            }
            else if (str.Contains("pageRange"))
            {
                this.pageSetup.printArea = reader.ReadString();
            }
            else if (str.Contains("qualityFactor"))
            {
                this.pageSetup.spacing = reader.ReadInt();
            }
        }

        public override void OnAfterLoad()
        {
            this.worksheet.PageSetup.HeaderFooter2 = this.margins;
        }
    }
}

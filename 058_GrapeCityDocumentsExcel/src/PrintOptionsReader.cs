/*
 * Reads the printOptions part into a new PrintFlags and hands it to the worksheet's
 * PageSetup.Margins. Boolean attributes arrive through ReadUnknownProperty, while showRowHeader
 * and showColumnHeader can also come through ReadUnmatchedProperty as integer codes. The two
 * header flags are kept in fields and written onto the PrintFlags only in OnAfterLoad, so
 * whichever source was read last decides them.
 */
namespace GrapeCity.Documents.Excel
{
    using GrapeCity.Documents.Excel.Reader;
    using System;

    internal class PrintOptionsReader : JsonPartReader
    {
        private readonly Worksheet3 worksheet;
        private PrintFlags printFlags;
        /// <summary>
        /// The header settings are held apart from printFlags until OnAfterLoad; they start false
        /// and are not reset in OnBeforeLoad.
        /// </summary>
        private bool showRowHeader;
        private bool showColumnHeader;

        public PrintOptionsReader(Worksheet3 data)
        {
            this.worksheet = data;
            this.PartName = "printOptions";
            this.Index = 2;
        }

        public override void OnBeforeLoad()
        {
            this.printFlags = new PrintFlags();
        }

        public override void ReadUnknownProperty(JsonReaderBase reader)
        {
            string name = reader.ReadRaw() as string;
            if (name == "gridLines")
            {
                this.printFlags.isHidden = reader.ReadBool();
            }
            else if (name == "gridLinesSet")
            {
                this.printFlags.isVisible = reader.ReadBool();
            }
            else if (name == "headings")
            {
                // headings sets both header flags at once; a later showRowHeader or
                // showColumnHeader can override either one.
                bool flag = reader.ReadBool();
                this.showRowHeader = flag;
                this.showColumnHeader = flag;
            }
            else if (name == "horizontalCentered")
            {
                this.printFlags.isDraft = reader.ReadBool();
            }
            else if (name == "verticalCentered")
            {
                this.printFlags.isCentered = reader.ReadBool();
            }
        }

        public override void ReadUnmatchedProperty(JsonReaderBase reader)
        {
            string name = reader.ReadRaw() as string;
            if (name == "showRowHeader")
            {
                // Moves to the value token; only an integer is used and only 2 counts as shown, so
                // 2 gives true while 1 or 0 give false. Any other token type leaves the flag
                // unchanged.
                reader.Read();
                if (reader.GetTokenType() == Newtonsoft.Json.JsonToken.Integer)
                {
                    this.showRowHeader = Convert.ToInt32(reader.ReadRaw()) == 2;
                }
            }
            else if (name == "showColumnHeader")
            {
                reader.Read();
                if (reader.GetTokenType() == Newtonsoft.Json.JsonToken.Integer)
                {
                    this.showColumnHeader = Convert.ToInt32(reader.ReadRaw()) == 2;
                }
            }
        }

        public override void OnAfterLoad()
        {
            this.worksheet.PageSetup.Margins = this.printFlags;
            this.printFlags.Gridlines = this.showRowHeader;
            this.printFlags.Headings = this.showColumnHeader;
        }
    }
}

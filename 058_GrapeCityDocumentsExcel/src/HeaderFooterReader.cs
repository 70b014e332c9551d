/*
 * Reads a headerFooter part into a fresh HeaderFooterText and assigns it to the worksheet's page
 * setup. OnBeforeLoad must run first, because it creates the object that ReadUnknownProperty and
 * ReadChildren fill. The flag attributes arrive through ReadUnknownProperty and the six header and
 * footer texts through ReadChildren. OnAfterLoad hands the finished object to
 * PageSetup.HeaderFooter.
 */
namespace GrapeCity.Documents.Excel
{
    using GrapeCity.Documents.Excel.Reader;
    using System;

    internal class HeaderFooterReader : JsonPartReader
    {
        private readonly Worksheet3 worksheet;
        /// <summary>
        /// Created anew in OnBeforeLoad, so each load produces its own object and no text carries
        /// over.
        /// </summary>
        private HeaderFooterText headerFooter;

        public HeaderFooterReader(Worksheet3 data)
        {
            this.worksheet = data;
            this.PartName = "headerFooter";
            this.Index = 2;
        }

        public override void OnBeforeLoad()
        {
            this.headerFooter = new HeaderFooterText();
        }

        public override void ReadUnknownProperty(JsonReaderBase reader)
        {
            // Each recognised name reads its bool into a HeaderFooterText field; for any other
            // name no value is read here.
            string name = reader.ReadRaw() as string;
            if (name == "differentOddEven")
            {
                this.headerFooter.isDifferentFirst = reader.ReadBool();
            }
            else if (name == "differentFirst")
            {
                this.headerFooter.isDifferentOddEven = reader.ReadBool();
            }
            else if (name == "scaleWithDoc")
            {
                this.headerFooter.withDocument = reader.ReadBool();
            }
            else if (name == "alignWithMargins")
            {
                this.headerFooter.alignWithMargins = reader.ReadBool();
            }
        }

        public override void ReadChildren(JsonReaderBase reader)
        {
            // depth is the array's level: the loop ends at the EndArray back at that level, and
            // each child object closes at depth + 1.
            int depth = reader.GetDepth();
            while (reader.Read())
            {
                if ((reader.GetTokenType() == Newtonsoft.Json.JsonToken.EndArray) && (depth == reader.GetDepth()))
                {
                    return;
                }
                // name and content are reset for each child; a token that is not an object, or an
                // object without n_, leaves name null, and null matches no case below.
                string name = null;
                string content = null;
                if (reader.GetTokenType() == Newtonsoft.Json.JsonToken.StartObject)
                {
                    while (reader.Read())
                    {
                        if ((reader.GetTokenType() == Newtonsoft.Json.JsonToken.EndObject) && (reader.GetDepth() == (depth + 1)))
                        {
                            break;
                        }
                        if (reader.GetTokenType() != Newtonsoft.Json.JsonToken.PropertyName)
                        {
                            continue;
                        }
                        string propertyName = reader.ReadRaw() as string;
                        if (propertyName == "n_")
                        {
                            name = reader.ReadString();
                        }
                        else if (propertyName == "c_")
                        {
                            // Only the first string of c_ is kept, through ReadFirstString.
                            content = JsonModelHelper.ReadFirstString(reader);
                        }
                    }
                }
                // An unknown n_ discards its content, and a repeated n_ overwrites the earlier
                // text.
                switch (name)
                {
                    case "oddHeader":
                        this.headerFooter.leftHeader = content;
                        break;

                    case "oddFooter":
                        this.headerFooter.centerHeader = content;
                        break;

                    case "evenHeader":
                        this.headerFooter.rightHeader = content;
                        break;

                    case "evenFooter":
                        this.headerFooter.leftFooter = content;
                        break;

                    case "firstHeader":
                        this.headerFooter.centerFooter = content;
                        break;

                    case "firstFooter":
                        this.headerFooter.rightFooter = content;
                        break;
                }
            }
        }

        public override void OnAfterLoad()
        {
            this.worksheet.PageSetup.HeaderFooter = this.headerFooter;
        }
    }
}
